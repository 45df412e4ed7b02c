/*
 * Keeps a reusable set of objects cloned from one prefab and treats an object as free when its
 * GameObject is inactive. GetAvailableObject returns the first inactive clone, or makes a new one
 * when all are in use. Each clone's PullObject event deactivates it again. GameController's
 * save-me, play and game-finished events deactivate every clone at once. Start subscribes through
 * GameController.Instance, so that must exist by then.
 */
using System.Collections.Generic;
using UnityEngine;
public class Pull : MonoBehaviour
{
    [SerializeField] GameObject prefab = null;
    [SerializeField] int pullInitialSize = 0;

    List<PullObject> pull;

    void Start()
    {
        pull = new List<PullObject>(pullInitialSize);
        fillPull();
        GameController.Instance.OnPlayerUsedSaveMe += disabllePullObjects;
        GameController.Instance.OnPlay += disabllePullObjects;
        GameController.Instance.OnGameFinished += disabllePullObjects;
    }

    public GameObject GetAvailableObject()
    {
        PullObject pullObject = pull.Find(p => !p.gameObject.activeSelf);
        if (pullObject == null)
            pullObject = addNewObjectInPull();
        return pullObject.gameObject;
    }

    void OnPullObjectBecameInvisible(PullObject pullObject)
    {
        pullObject.gameObject.SetActive(false);
    }

    PullObject addNewObjectInPull()
    {
        PullObject pullObject = instantiatePrefab().GetComponent<PullObject>();
        pull.Add(pullObject);
        return pullObject;
    }

    void fillPull()
    {
        for (int i = 0; i < pullInitialSize; i++)
            pull.Add(instantiatePrefab().GetComponent<PullObject>());
    }

    GameObject instantiatePrefab()
    {
        GameObject obj = Object.Instantiate(prefab);
        // Each clone gets its PullObject here, and that component's invisible event is routed to
        // OnPullObjectBecameInvisible.
        obj.AddComponent<PullObject>();
        obj.GetComponent<PullObject>().OnObjectBecameInvisible += OnPullObjectBecameInvisible; 
        return obj;
    }

    void disabllePullObjects()
    {
        for (int i = 0; i < pull.Count;i++ )
            pull[i].gameObject.SetActive(false); 
    }
}
