/*
 * Base for pickups on the ITEMS layer: a Player-tagged collider entering it calls Touch, and the
 * object destroys itself once 35 or more units from the camera.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Interactable : MonoBehaviour {
	
	private const string LAYER_NAME = "ITEMS";

	public bool Touched;
	
	protected float MAX_DISTANCE_FROM_CAMERA = 35f;

	private void Start()
	{
		gameObject.layer = LayerMask.NameToLayer(LAYER_NAME);
	}
	
	private void Update()
	{
		if (Vector3.Distance(CameraScript.Instance.transform.position, transform.position) >= MAX_DISTANCE_FROM_CAMERA)
		{
			Destroy(gameObject);	
		}		
	}
	
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag("Player"))
		{
			Touch();
		}
	}

	/// <summary>
	/// Subclasses override this and call base to mark Touched.
	/// </summary>
	public virtual void Touch()
	{
		Touched = true;
	}									
}
