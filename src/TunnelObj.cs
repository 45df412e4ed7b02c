/*
 * Drives a vehicle forward along its own facing while it is active and the game is playing and not
 * paused. Inside a tunnel it shows on half of its Enable calls and starts from a stored spot with
 * its wheels turning. Outside a tunnel it goes back and forth in x between ten lane widths either
 * side of zero.
 */
using UnityEngine;

public class TunnelObj : MonoBehaviour {

	public bool insideTunnel;
	public bool positiveDir;

	bool itemActive;
	float speed = 1f;

	float xMin;
	float xMax;

	Vector3 iniPos = Vector3.zero;

	WheelRotation[] wheels;
	MeshRenderer[] renders;

	void Update () {
	
		if (itemActive && !GameAttribute.gameAttribute.pause && GameAttribute.gameAttribute.isPlaying)
		{
			if(insideTunnel)
			{
				transform.Translate(Vector3.forward * speed * Time.deltaTime, Space.Self);	
			}else
			{
				// The bounds are set once a player exists, with 0 meaning not set yet; a lane
				// width of 2 gives bounds of -20 and 20.
				if(GameController.Instance != null && GameController.Instance.GetPlayerController() != null && xMin == 0f)
				{
					xMin =- GameController.Instance.GetSizeLaneX()*10;
					xMax = GameController.Instance.GetSizeLaneX()*10;
				}
				
				// positiveDir has to match the real heading, because each turn flips the yaw and
				// the flag together. On a turning frame the object doesn't move.
				if(transform.position.x < xMin && !positiveDir)
				{
					transform.eulerAngles = new Vector3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y+ 180f, transform.rotation.eulerAngles.z);
					positiveDir = true;
				}
				else if(transform.position.x > xMax && positiveDir)
				{
					transform.eulerAngles = new Vector3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y+ 180f, transform.rotation.eulerAngles.z);
					positiveDir = false;
				}
				else
					transform.Translate(Vector3.forward * speed * Time.deltaTime, Space.Self);	
			}

		}
	}

	public void Enable()
	{
		if(insideTunnel)
		{
			// The first Enable records the position that later Enables put it back to; zero stands
			// for not recorded yet.
			if(iniPos == Vector3.zero)
			{
				iniPos = transform.localPosition;
			}
			else
			{
				transform.localPosition = iniPos;
			}
			
			if(wheels == null)
				wheels = GetComponentsInChildren<WheelRotation>(true);
			if(renders == null)
				renders = GetComponentsInChildren<MeshRenderer>(true);
			
			// The integer overload gives 0 or 1, so this is an even chance.
			if(Random.Range(0, 2) == 0)
			{
				itemActive = true;
				speed = 2f;
				EnableWheels();
				for(int i = 0; i < renders.Length; i++)
					renders[i].enabled = true;
			}
			else
			{
				for(int i = 0; i < renders.Length; i++)
					renders[i].enabled = false;
			}
		}
		else
		{
			itemActive = true;      
			// Integer overload: the speed is a whole number from 2 to 7.
			speed = Random.Range(2,8);
		}
	}

	public void Disable()
	{
		itemActive = false;
		DisableWheels();
	}

	void EnableWheels()
	{
		if(wheels != null && wheels.Length > 0)
		{
			for(int i = 0; i < wheels.Length; i++)
			{
				WheelRotation wheel = wheels[i];
				// The negative factor reverses the wheels' spin, and its size of 1.5 scales each
				// step.
				wheel.EnableRotation(-1.5f);
			}
		}
	}

	void DisableWheels()
	{
		if(wheels != null && wheels.Length > 0)
		{
			for(int i = 0; i < wheels.Length; i++)
			{
				WheelRotation wheel = wheels[i];
				wheel.DisableRotation();
			}
		}
	}
	
}
