using UnityEngine;

/// <summary>
/// Lives under a positioning parent, so removing the pop-up destroys that parent too.
/// </summary>
public class StreakElement : MonoBehaviour
{
	float timeFired;

	void Start()
	{
		timeFired = Time.time;
	}

	// Update is called once per frame
	private void Update()
	{
		// Pop-ups remove themselves 5 seconds after they start.
		if (Time.time - timeFired > 5f)
		{
			Destroy(gameObject);
			Destroy(transform.parent.gameObject);
		}
	}

	public void Clear()
	{
		GetComponent<Animator>().ResetTrigger("ShowStreak");
		Destroy(gameObject);
		// We instantiate it with an empty packet for positioning...
		Destroy(transform.parent.gameObject);
	}
}
