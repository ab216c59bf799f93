/*
 * A collected-intel particle that, after 0.1 seconds, flies toward a point just past the screen's
 * top-right corner. It is destroyed after 2 seconds, or 0.2 seconds after no player exists.
 */
using UnityEngine;

public class IntelParticle : Interactable
{
	private float activationTime = 0.1f;
	
	private Rigidbody2D body;
	private float timer;
	private Camera mainCamera;
	private Vector2 flytoPosition;
	
	private void Awake()
	{       
		body = GetComponent<Rigidbody2D>();
        mainCamera = CameraScript.Instance.GetComponent<Camera>();

		Destroy(gameObject, 2f);
    }
	
	private void Update()
	{
		if (GameManager.Instance.Player)
		{
			if (timer > activationTime)
			{
                flytoPosition = mainCamera.ScreenToWorldPoint(new Vector2(Screen.width + 20, Screen.height + 20));

                // Speed grows with age: at timer 0.5 the step is deltaTime times 25.
                body.position = Vector2.MoveTowards(body.position, flytoPosition, Time.deltaTime * 50 * timer);
			}
			timer += Time.deltaTime;
		}
		else
		{
			Destroy(gameObject, 0.2f);
		}
	}
}
