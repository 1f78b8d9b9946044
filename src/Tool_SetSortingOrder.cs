/*
 * In Awake, applies RendererSortingOrder to the attached MeshRenderer, or failing that to a
 * ParticleSystemRenderer; with neither present nothing changes.
 */
using UnityEngine;

public class Tool_SetSortingOrder : MonoBehaviour {

    public int RendererSortingOrder;

    void Awake () {
        if (GetComponent<MeshRenderer>())
        {
            GetComponent<MeshRenderer>().sortingOrder = RendererSortingOrder;
        }
        else if (GetComponent<ParticleSystemRenderer>())
        {
            GetComponent<ParticleSystemRenderer>().sortingOrder = RendererSortingOrder;
        }
    }
}
