/*
 * Places an object from the Pull on this GameObject at launchPosition, unparented, and activates
 * it each time LaunchBomb is called, with no arming or delay. bombsPull is fetched in Start, so
 * LaunchBomb needs Start to have run.
 */
using UnityEngine;

[RequireComponent( typeof( Pull ) )]
public class BombThrower : MonoBehaviour
{
    [SerializeField] private Transform launchPosition;
    private Pull bombsPull;

//  ------------------------------------METHODS EXECUTED BY THIS CLASS------------------------------------

    void Start()
    {
        bombsPull = GetComponent<Pull>();
    }

    public void LaunchBomb()
    {
        GameObject bomb = bombsPull.GetAvailableObject();
        bomb.transform.position = launchPosition.position;
        bomb.transform.parent = null;
        bomb.SetActive( true );
    }
}
