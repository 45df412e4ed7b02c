/*
 * Only while a boss is on the scene, this turns the mesh on when the bomb is at or below height
 * 0.3 and off when it is above; otherwise the renderer keeps its last state.
 */
using UnityEngine;

public class ShadowActivate : MonoBehaviour
{

    public GameObject bomb;
    private MeshRenderer meshRenderer;

    void Start()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    void Update()
    {
        if(BossManager.Instance.BossIsOnScene)
        {
            if(bomb.transform.position.y <= 0.3 &&  !meshRenderer.enabled)
            {
                meshRenderer.enabled = true;
            }
            else if(bomb.transform.position.y > 0.3 && meshRenderer.enabled)
            {
                meshRenderer.enabled = false;
            }
        }
    }
}
