/*
 * Deforms this object's mesh every frame by pushing vertices along their normals by audio-driven
 * amounts, measured from the vertex positions captured in Start so that offsets never pile up.
 * While GameDate.Pause is false it can also scroll the material's texture offset. On iPhone, when
 * AudioBG's AudioSource is disabled, TerrainFX_IOS draws a procedural wave scaled by
 * AudioBG_IOS.CurrentEnergy. Otherwise TerrainFX maps AudioBG.spectrum bins outward from the
 * middle vertex. Start must run before Update, because both paths read Mymesh and
 * Originalvertices.
 */
using UnityEngine;

public class TerrainSpectrum : MonoBehaviour
{
	public float AmplitudePower = 5;
	public float AmplitudePowerIOS = 0.01f;
	public int PlaneLength = 10;
	public Spectrum AudioBG;
	public IOSSpectrum AudioBG_IOS;
	Vector3[] Originalvertices;
	Mesh Mymesh;
	/// <summary>
	/// SPH bounces between 0.2 and 0.4 in steps of 0.005 per frame, SPH_D holds its direction, and
	/// SRound random-walks within 0 to 5 every 120 frames. These seed each frame's wave, so the
	/// shape drifts over time.
	/// </summary>
	float SPH = 0.2f;
	int SPH_D = 1;
	int SRound = 3;
	
	Vector3[] vertices; 
	Vector3[] normals;
	
	float CurrentEnergy;

	public bool TextureLoopMove;
	public Vector2 LoopSpeed = new Vector2 (0.001f, 0.0f);
	private Vector2 offsetValue;
	private Vector2 OrgTextureOffset;

	void Start()
	{
		// Taken once, these rest positions are the base for every later displacement.
		Originalvertices = GetComponent<MeshFilter>().mesh.vertices;
		Mymesh = GetComponent<MeshFilter> ().mesh;
		OrgTextureOffset = GetComponent<Renderer>().material.mainTextureOffset;
	}
	void Update()
	{
		if (!GameDate.Pause) {
			if(TextureLoopMove)
			{
				offsetValue += LoopSpeed;
				// The offset is rebuilt from the stored original plus the accumulated scroll
				// rather than read back from the material.
				GetComponent<Renderer>().material.mainTextureOffset = OrgTextureOffset + offsetValue;
			}
			
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				if (AudioBG.GetComponent<AudioSource>().enabled == false)
					TerrainFX_IOS ();
				else
					TerrainFX ();
				
			}
			else
				TerrainFX ();
		}
	}

	void TerrainFX_IOS()
	{
		vertices = Mymesh.vertices;
		normals = Mymesh.normals;
		
		// For example, at 0.4 the direction flips, so the next frames give 0.395, 0.39 and so on,
		// back down to 0.2.
		if (SPH >= 0.4f)
			SPH_D = -1;
		else if (SPH <= 0.2f)
			SPH_D = 1;
		SPH += 0.005f * SPH_D;
		
		if (Time.frameCount % 120 == 0) {
			SRound += Random.Range (-1,2);
			SRound = Mathf.Clamp (SRound, 0, 5);
		}
		
		CurrentEnergy = AudioBG_IOS.CurrentEnergy;
		
		float g = 0;
		float f = 0;
		float SP = SPH;
		int Step = 1;
		int round = SRound;
		int InitRound = SRound;
		
		// While Line is positive, the vertex sits on a flat strip with f set to 0.1 times a random
		// factor between 0.8 and 1.2.
		int Line = -1;
		for (int i = PlaneLength; i < vertices.Length - PlaneLength; i ++)
		{
			if (Line > 0)
			{
				Line--;
				g = 0.1f;
				f = g * Random.Range (0.8f,1.2f);
			}
			else
			{
				round--;
				// g climbs by SP per vertex while Step is 1 and falls while Step is -1. A climb
				// that runs out of rounds turns into a descent, and finishing a descent adds a
				// 3-vertex flat strip, raises SP by 0.1 (wrapping above 0.4 to 0.2) and cycles
				// InitRound through 3, 2, 1.
				g += SP * Step;
				if (f < 0f)
				{
					f = 0.05f;
					Step = 1 ;
					Line = 3;
					SP += 0.1f;
					if (SP > 0.4f)
					{
						SP = 0.2f;
					}
					InitRound--;
					if (InitRound <= 0)
						InitRound = 3;
					round = InitRound;
				}
				else if (round < 0)
				{
					if (Step == -1)
					{
						Step = 1 ;
						Line = 3;
						SP += 0.1f;
						if (SP > 0.4f)
						{
							SP = 0.2f;
						}
						InitRound--;
						if (InitRound <= 0)
							InitRound = 3;
						round = InitRound;
					}
					else
					{
						Step = -1 ;
						// For example, with InitRound 3 the descent gets 2 rounds.
						round = Mathf.Clamp (InitRound - 1,0,3);
					
					}
				}

				// This caps the wave height factor at 2 and keeps it from going below 0.
				f = Mathf.Clamp (g, 0f,2f);
			}
			// For example, with energy 10, f 1 and AmplitudePowerIOS 0.01, the vertex rises 0.1
			// along its normal.
			vertices[i] = Originalvertices[i] + normals[i] * CurrentEnergy * f * AmplitudePowerIOS;
		}
		Mymesh.vertices = vertices; 
	}


	
	void TerrainFX()
	{
			vertices = Mymesh.vertices; 
			normals = Mymesh.normals;
			
			int index = 0;
			// With 100 vertices and PlaneLength 10, this loop sets vertices 50 to 89 from bins 0
			// to 39, and the next loop sets vertices 49 down to 11 from bins 0 to 38. The terrain
			// mirrors the spectrum about its middle, and spectrum needs about half as many entries
			// as there are vertices.
			for (int i = Mathf.Abs(vertices.Length / 2); i < vertices.Length - PlaneLength; i++)
			{
				vertices[i] = Originalvertices[i] + normals[i] * AudioBG.spectrum[Mathf.Abs(index)] * AmplitudePower;
				index++;
			}
			
			index = 0;
			for (int i = Mathf.Abs(vertices.Length / 2)-1; i > PlaneLength; i--)
			{
				vertices[i] = Originalvertices[i] + normals[i] * AudioBG.spectrum[Mathf.Abs(index)] * AmplitudePower;
				index++;
			}
			
			Mymesh.vertices = vertices;
	}
	
	void TerrainFX2()
	{ 
		vertices = Mymesh.vertices; 
		normals = Mymesh.normals;
		
		int index = 0;
		int GetIndex = 0;
		int i = PlaneLength/2;
		int j =PlaneLength/2;
		
		
		while(true)
		{
			GetIndex = i + j*(PlaneLength+1);
			if(GetIndex >= vertices.Length)break;
			
			if(j < PlaneLength)//掃 XZ Plane
			{
				vertices[GetIndex] = Originalvertices[GetIndex] + normals[GetIndex] * AudioBG.spectrum[Mathf.Abs(index)] * AmplitudePower;
				index++;
				j++;
			}
			else//當Finish Plane時候
			{ 
				if(i>=PlaneLength && j>=PlaneLength)
					break;
				i++;
				j=1;
			}
		}
		
		index = 0;
		i = PlaneLength/2;
		j = PlaneLength/2-1;
		while(true)
		{
			GetIndex = i + j*(PlaneLength+1);
			if(GetIndex <=0)break;
			
			if(j > 0)//掃 XZ Plane
			{
				vertices[GetIndex] = Originalvertices[GetIndex] + normals[GetIndex] * AudioBG.spectrum[Mathf.Abs(index)] * AmplitudePower;
				index++;
				j--;
			}
			else//當Finish Plane時候
			{
				if(i<=0 && j<=0)break;
				i--;
				j=PlaneLength-1;
			}
		}
		
		Mymesh.vertices = vertices;
	}
} 
