/*
 * Spins a wheel a full circle about local x by interpolating euler angles with t; a charWheel does
 * the same with y fixed at 90. It turns only while enabled, and only when there is no player or
 * the wheel is within 25 units of the player in z and inside the lanes plus half a lane and 3
 * units in x.
 */
using UnityEngine;

public class WheelRotation : MonoBehaviour {

	public bool charWheel;
	
	bool rotate;
	float t;
	float tSpeed = 0.07f;
	float updateCount;
	
	float speedFactor = 1;
	
	void Update () 
	{
		// The work happens on every other frame; the frames in between only count.
		if(updateCount < 1)
		{
			updateCount++;
		}
		else
		{
			
			updateCount = 0;
			
			if(rotate)
			{
				if(GameController.Instance.GetPlayerController() == null || (Mathf.Abs(GameController.Instance.GetPlayerController().transform.position.z - transform.position.z) < 25 && transform.position.x > GameController.Instance.GetLeftLaneX()-(GameController.Instance.GetSizeLaneX()/2)-3
			   	 && transform.position.x < GameController.Instance.GetRightLaneX()+(GameController.Instance.GetSizeLaneX()/2)+3))
				{
					// Each step is tSpeed × |speedFactor|. With -1.5 that is 0.105, so t passes 1
					// after ten steps and then wraps to 0; the sign of speedFactor picks the
					// direction below.
					if(t < 1)
						t+=tSpeed*Mathf.Abs(speedFactor);
					else
						t=0;

                    if(speedFactor > 0)
                    {
                        if(!charWheel)
                            transform.localEulerAngles = Vector3.Lerp(new Vector3(0,0,0), new Vector3(360,0,0), t);
                        else
                            transform.localEulerAngles = Vector3.Lerp(new Vector3(360,90,0), new Vector3(0,90,0), t);
                    }
                    else
                    {
                        if(!charWheel)
                            transform.localEulerAngles = Vector3.Lerp(new Vector3(360,0,0), new Vector3(0,0,0), t);
                        else
                            transform.localEulerAngles = Vector3.Lerp(new Vector3(0,90,0), new Vector3(360,90,0), t);
                    }
				}
			}
		}
	}



	public void EnableRotation(float speed = 1)
	{
		rotate = true;
		speedFactor = speed;
	}

	public void DisableRotation()
	{
		rotate = false;
	}

	public float GetSpeed()
	{
		return speedFactor;
	}
}
