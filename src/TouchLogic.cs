/*
 * Each frame, raycasts every touch against layer 8 up to 3000 units and forwards its phase with
 * SendMessage. A hit object receives TouchColisionBegan, TouchColisionMoved or
 * TouchCollisionEnded; otherwise this object receives TouchBegan, TouchMoved or TouchEnded.
 * Stationary touches always go to this object.
 */
using UnityEngine;

public class TouchLogic : MonoBehaviour
{
	
	public static int currTouch = 0;
	public static int touchTotal;
	private Ray ray;
	private RaycastHit rayHitInfo;
	private int GUIlayerMask = (1 << 8); // 256
	private bool hitCollision;
	
	void Update()
	{
		if (Input.touches.Length > 0)
		{
			touchTotal = Input.touchCount;
			for (int t = 0; t < touchTotal; t++)
			{
				hitCollision = Physics.Raycast(Camera.main.ScreenPointToRay(Input.GetTouch(t).position), out rayHitInfo, 3000, GUIlayerMask);
				
				// Receivers can read the index of the touch being dispatched from the static
				// currTouch.
				currTouch = t;
				
				if (Input.GetTouch(t).phase == TouchPhase.Began)
				{
					if(hitCollision)
						rayHitInfo.transform.SendMessage("TouchColisionBegan", SendMessageOptions.DontRequireReceiver);
					else
						SendMessage("TouchBegan", SendMessageOptions.DontRequireReceiver);
				}
				if (Input.GetTouch(t).phase == TouchPhase.Moved)
				{
					if(hitCollision)
						rayHitInfo.transform.SendMessage("TouchColisionMoved", SendMessageOptions.DontRequireReceiver);
					else
						SendMessage("TouchMoved", SendMessageOptions.DontRequireReceiver);
				}
				if (Input.GetTouch(t).phase == TouchPhase.Stationary)
				{
					SendMessage("TouchStayed", SendMessageOptions.DontRequireReceiver);

				}
				if (Input.GetTouch(t).phase == TouchPhase.Ended)
				{
					if(hitCollision)
						rayHitInfo.transform.SendMessage("TouchCollisionEnded", SendMessageOptions.DontRequireReceiver);
					else
						SendMessage("TouchEnded", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
