/*
 * A puzzle grid cell whose HP stays within 0..100. Its material shows the HP band and comes from
 * HPStatus, which needs at least six entries.
 */
using UnityEngine;

public class PuzzleGrid : MonoBehaviour {
	public enum Status{Normal,Lock,Cleared}
	public Vector2 GridID;
	public Material[] HPStatus;
	public MeshRenderer GridRenderer;
	public TextMesh DeBugID;
	public Status MyStatus;
	public float HP=100f;
	
	public void RestGrid(){
		HP=100f;
		GridTextureSet();
		MyStatus=Status.Normal;
	}
	void GridTextureSet(){
		// Bands are 100, 75 and up, 50 and up, 25 and up, above 0, and exactly 0. GridTextureSet
		// and HPSet must keep the same thresholds.
		if(HP>=100f){
			GridRenderer.material=HPStatus[0];
		}else if(HP>=75f){
			GridRenderer.material=HPStatus[1];
		}else if(HP>=50f){
			GridRenderer.material=HPStatus[2];
		}else if(HP>=25f){
			GridRenderer.material=HPStatus[3];
		}else if(HP>0f){
			GridRenderer.material=HPStatus[4];
		}else{
			GridRenderer.material=HPStatus[5];
		}
	}
	public void HPSet(float HPAddValue){
		// HP 80 with -30 gives 50, which is material 2. HP 10 with -20 is clamped to 0, which is
		// material 5.
		HP=Mathf.Clamp(HP+HPAddValue,0f,100f);
		if(HP>=100f){
			GridRenderer.material=HPStatus[0];
		}else if(HP>=75f){
			GridRenderer.material=HPStatus[1];
		}else if(HP>=50f){
			GridRenderer.material=HPStatus[2];
		}else if(HP>=25f){
			GridRenderer.material=HPStatus[3];
		}else if(HP>0f){
			GridRenderer.material=HPStatus[4];
		}else{
			GridRenderer.material=HPStatus[5];
		}
	}
}
