using UnityEngine;

/// <summary>
/// Only holds three particle system references; Start and Update do nothing.
/// </summary>
public class ElfControl : MonoBehaviour {
    public ParticleSystem ElfFX1;
    public ParticleSystem ElfFX2;
    public ParticleSystem ElfFX3;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
