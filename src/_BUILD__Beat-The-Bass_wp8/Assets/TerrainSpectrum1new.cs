/*
 * Produces the same mirrored spectrum displacement outward from the mesh middle, but stretches
 * each spectrum bin across 10 vertices. It does this by interpolating linearly between
 * neighbouring bins, which gives a smoother surface. The mesh and its normals are fetched again
 * each frame.
 */
using UnityEngine;

public class TerrainSpectrum1new : MonoBehaviour
{
    public float AmplitudePower = 100;
	public int PlaneLength = 20;
	public GameObject AudioBG;
	
	private Vector3[] Originalvertices;
	
	void Start()
	{
		Originalvertices = GetComponent<MeshFilter>().mesh.vertices;
	}
	void Update()
	{
		Mesh Mymesh = GetComponent<MeshFilter> ().mesh; 
		Vector3[] vertices = Mymesh.vertices; 
		Vector3[] normals = Mymesh.normals;
		
		
		
		int index = 0;
        int iMicFrt = 0;
        int slow = 10;
        float s = 0;
		for (int i = Mathf.Abs(vertices.Length / 2); i < vertices.Length - PlaneLength; i++)
        {
            // Vertices 0 to 9 blend bins 0 and 1 with weights 0 to 0.9, and vertex 10 starts
            // blending bins 1 and 2 at weight 0. Vertex k therefore reads up to bin k/10+1.
            if (index != 0 && index%slow == 0)
            { 
                iMicFrt++;
            }
            s = Mathf.Lerp(AudioBG.GetComponent<Spectrum>().spectrum[Mathf.Abs(iMicFrt)],
                AudioBG.GetComponent<Spectrum>().spectrum[Mathf.Abs(iMicFrt + 1)], (index % (float)slow) / slow);
			vertices[i] = Originalvertices[i] + normals[i] * s * AmplitudePower;
            
			index++;
		} 
		
		index = 0;
        iMicFrt = 0;
		for (int i = Mathf.Abs(vertices.Length / 2)-1; i > PlaneLength; i--)
        {
            if (index != 0 && index % slow == 0)
            {
                iMicFrt++;
            }
            
            s = Mathf.Lerp(AudioBG.GetComponent<Spectrum>().spectrum[Mathf.Abs(iMicFrt)],
                AudioBG.GetComponent<Spectrum>().spectrum[Mathf.Abs(iMicFrt + 1)], (index % (float)slow) / slow);
			vertices[i] = Originalvertices[i] + normals[i] * s * AmplitudePower;
			index++;
		} 
		
		Mymesh.vertices = vertices;
	}

    private float Calspectrum(float p)
    {
        return p;
    }
} 
