using UnityEngine;

public class TunnelObj2 : MonoBehaviour {

	public float speed;
	public GameObject model;

	private Vector3 posIni;
	private bool enabled;

	public void Awake()
	{
		// Stores localScale, not position. Enable restores that scale.
		posIni = transform.localScale;
		enabled = false;
		model.SetActive(false);
	}
	
	public void Update () {
	
		if(enabled)
		{
			transform.Translate(Vector3.forward * speed * Time.deltaTime, Space.Self);
		}
	}

	public void Enable()
	{
		// A 3 in 4 chance, since values 0..3 are drawn.
		if(Random.Range(0,4) < 3)
		{
			transform.localScale = posIni;
			enabled =  true;
			model.SetActive(true);
		}
	}

	public void Disable()
	{
		enabled = false;
		model.SetActive(false);
	}
}
