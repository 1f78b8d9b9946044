/*
 * Flies an elf object in to its placed position over six seconds, then lets callers move it by an
 * offset with a scale pulse through its Tool_iTweenSet.
 */
using UnityEngine;
using System.Collections;

public class Elf_PuzzleTip : MonoBehaviour {

    private Tool_iTweenSet Elf;
    private Vector3 StartPos;
    public bool Moving;

    void Start () {
        Elf = transform.GetComponent<Tool_iTweenSet>();
        StartPos = transform.position;
        iTween.MoveFrom(gameObject, new Vector3(-100, -100, -100), 6f);
    }
	
	void Update () {}

    public void ElfStartMove() {
        iTween.MoveTo(gameObject, StartPos, 6f);
    }

    public void MoveTo(Vector3 MoveTarget, float MoveTime) {
        Elf.MoveValue = MoveTarget - Elf.transform.position;
        // Long moves end 0.2 s early and pulse over 0.1 s. Short ones give the pulse a third of
        // the time, at most 0.1: 0.2 s becomes a 0.067 pulse and a 0.133 move.
        if (MoveTime >= 0.5f) {
            Elf.MoveTime = MoveTime - 0.2f;
            Elf.ScaleTime = 0.1f;
            Elf.ScaleTo(true, new Vector3(1.2f, 1.2f, 1.2f), MoveTime - 0.3f);
        }
        else {
            Elf.ScaleTime = Mathf.Clamp(MoveTime / 3f, 0, 0.1f);
            Elf.MoveTime = MoveTime - Elf.ScaleTime;
            if (Elf.MoveTime > 0.2f) {
                Elf.ScaleTo(true, new Vector3(1.2f, 1.2f, 1.2f), Elf.MoveTime * 2 / 3f);
            }
        }
        Elf.MoveSet();
        StartCoroutine(ElfHit(Elf.MoveTime, Elf.ScaleTime));
        
    }
    IEnumerator ElfHit(float MoveTime, float HitTime) {
        yield return new WaitForSeconds(MoveTime);
        // Only moves of at least 0.6 s play the hit scale: a 1 s request moves for 0.8 s and hits.
        if (MoveTime >= 0.6f) {
            Elf.ScaleSet();
            yield return new WaitForSeconds(HitTime);
        }
        Moving = false;
    }
}
