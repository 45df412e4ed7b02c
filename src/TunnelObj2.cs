/*
 * Moves its model forward at a set speed while enabled. Enable succeeds with a three-in-four
 * chance, since Random.Range(0,4) gives 0 to 3; it then restores the scale read in Awake and shows
 * the model. Disable stops and hides it.
 */
using UnityEngine;

public class TunnelObj2 : MonoBehaviour {

	public float speed;
	public GameObject model;

	private Vector3 scaleIni;
	private bool itemActive;

	public void Awake()
	{
		// Enable restores this scale.
		scaleIni = transform.localScale;
		itemActive = false;
		model.SetActive(false);
	}
	
	public void Update () {
	
		if(itemActive)
		{
			transform.Translate(Vector3.forward * speed * Time.deltaTime, Space.Self);
		}
	}

	public void Enable()
	{
		if(Random.Range(0,4) < 3)
		{
			transform.localScale = scaleIni;
			itemActive =  true;
			model.SetActive(true);
		}
	}

	public void Disable()
	{
		itemActive = false;
		model.SetActive(false);
	}
}
