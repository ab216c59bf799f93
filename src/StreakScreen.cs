/*
 * Queues streak messages and shows at most one every 0.1 seconds, spawning the streak prefab above
 * the player under this screen's parent, setting its text, triggering its animation and playing a
 * sound; while there is no player, messages wait in the queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StreakScreen : UIScreen
{
	public GameObject streak;

	public float offsetY = 2f;

	float lastStreakTime;

	Queue<string> queue;

	private void Start()
	{
		queue = new Queue<string>();
	}

	private void Update()
	{
		// lastStreakTime starts at zero, so the first message can show once game time passes 0.1
		// seconds.
		if (Time.time - lastStreakTime > 0.1f)
		{
			if (PersistentSingleton<GameManager>.Instance.Player && queue.Count > 0)
			{
				var toShow = queue.Dequeue();

				Vector3 itemPos = PersistentSingleton<GameManager>.Instance.Player.transform.position;

				itemPos.y += offsetY;
				GameObject showingStreak = Instantiate(streak, itemPos, Quaternion.Euler(Vector3.zero), transform.parent);
				showingStreak.GetComponentInChildren<UnityEngine.UI.Text>().text = toShow;
				showingStreak.GetComponentInChildren<Animator>().SetTrigger("ShowStreak");

				lastStreakTime = Time.time;

				AudioManager.PlaySound("kill_streak_bonus");
			}
		}
	}

	public void DisplayStreak(string message)
	{
		queue.Enqueue(message);
	}
}
