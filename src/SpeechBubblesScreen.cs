using UnityEngine;

public class SpeechBubblesScreen : UIScreen
{
	public GameObject speechBubblePrefab;
	public bool ForceHidden { get; internal set; }

	float timeFired;

	public void DisplayBubble(Transform target)
	{
		// Early bail if the HUD should be off 
		if (PersistentSingleton<GameManager>.Instance.DisableHud)
			return;

		// Make the bubble and the text for it
		GameObject bubble = Instantiate(speechBubblePrefab, target.position, Quaternion.Euler (Vector3.zero), transform);
		int talk = Random.Range(0, PersistentSingleton<ResourcesManager>.Instance.taunts.Count);
		bubble.GetComponentInChildren<UnityEngine.UI.Text>().text = PersistentSingleton<ResourcesManager>.Instance.taunts[talk];
		// Written but never read in this class.
		timeFired = Time.time;

		// Clean up the object
		Destroy(bubble, 7f);
	}
}
