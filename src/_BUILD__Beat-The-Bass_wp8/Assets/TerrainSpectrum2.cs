/*
 * Finds the camera and the audio object by tag in Start, then each frame displaces both halves of
 * the mesh by spectrum bins with scale factors chosen by GameDate.Phase. It also jumps the terrain
 * forward in z once the camera passes it.
 */
using UnityEngine;

public class TerrainSpectrum2 : MonoBehaviour
{
	public float AmplitudePower = 300;
	private GameObject AudioBG;
	private Vector3[] Originalvertices;
	private GameObject MainCamera;
	private Vector3 TerrainOriginalPosition;
	private int MoveCount;

	void Start()
	{
		MainCamera = GameObject.FindGameObjectWithTag ("MainCamera");
		TerrainOriginalPosition = transform.position;
		AudioBG = GameObject.FindGameObjectWithTag ("AudioBG");
		Originalvertices = GetComponent<MeshFilter>().mesh.vertices;
	}
	void Update()
	{
		Mesh Mymesh = GetComponent<MeshFilter> ().mesh; 
		Vector3[] vertices = Mymesh.vertices; 
		Vector3[] normals = Mymesh.normals;
		
		float index = 0; 
		// The upper half runs from the middle to the second-to-last vertex. With AmplitudePower
		// 300 its scale is 150 in phases 0 and 1 and 200 afterwards.
		for (int i = Mathf.Abs(vertices.Length / 2); i < vertices.Length-1; i++) {
				switch(GameDate.Phase)
				{
				case 0:			
				case 1:
					vertices[i] = Originalvertices[i] + normals[i] * AudioBG.GetComponent<Spectrum>().spectrum[(int)Mathf.Abs(index)] * AmplitudePower/2;
					break;
				case 2:
					vertices[i] = Originalvertices[i] + normals[i] * AudioBG.GetComponent<Spectrum>().spectrum[(int)Mathf.Abs(index)] * AmplitudePower*2/3;
					break;
				case 3:
				default:
					vertices[i] = Originalvertices[i] + normals[i] * AudioBG.GetComponent<Spectrum>().spectrum[(int)Mathf.Abs(index)] * AmplitudePower*2/3;
					break;
				}
				index++;
		} 
		
		index = 0; 
		// The lower half runs from middle-1 down to vertex 1, so vertex 0 and the last vertex keep
		// their mesh positions. With 300 its scale is 100, 150 or 300 by phase.
		for (int i = Mathf.Abs(vertices.Length / 2)-1; i > 0; i--) {
				switch(GameDate.Phase)
				{
				case 0:
				case 1:
					vertices[i] = Originalvertices[i] + normals[i] * AudioBG.GetComponent<Spectrum>().spectrum[(int)Mathf.Abs(index)] * AmplitudePower/3;
					break;
				case 2:
					vertices[i] = Originalvertices[i] + normals[i] * AudioBG.GetComponent<Spectrum>().spectrum[(int)Mathf.Abs(index)] * AmplitudePower/2;
					break;
				case 3:
				default:
					vertices[i] = Originalvertices[i] + normals[i] * AudioBG.GetComponent<Spectrum>().spectrum[(int)Mathf.Abs(index)] * AmplitudePower;
					break;
				}
				index++;
		} 
		
		Mymesh.vertices = vertices;
		
		// For example, with scale.z 1 the first jump puts the terrain 20 ahead of its start and
		// the second puts it 40 ahead. Each jump is computed from the stored start position, not
		// the current one.
		if (transform.position.z + transform.localScale.z*5 < MainCamera.transform.position.z) {
			MoveCount++;
			transform.position = TerrainOriginalPosition + new Vector3(0, 0, MoveCount*transform.localScale.z*20);
		}
	}
} 
