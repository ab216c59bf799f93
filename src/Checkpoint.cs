/*
 * A level checkpoint or finish line that the player activates by touch. SetData binds its
 * CheckpointData and shows it as already touched when its index is the player's saved checkpoint,
 * so it gives no reward again. Touch then records the checkpoint with GameManager and either
 * finishes the game or pays intel with effects and a popup. FakeTouch only changes the visuals
 * and, on a finish line, shows the popup.
 */
using UnityEngine;
using System.Collections;

public class Checkpoint : Interactable
{
	public GameObject DefaultStateObject;
	public GameObject TouchedStateObject;
	public TextMesh DefaultDistanceTextMesh;
	public TextMesh TouchedDistanceTextMesh;
	public Transform FxSource;
	public bool IsFinishLine;

	private CheckpointData data;
	private bool fakeTouched = false;
	
	private const string AREA_COMPLETED_TEXT_ID = "{lbl_ingame_area_completed}";
	private const string CHECKPOINT_REACHED_TEXT_ID = "{lbl_ingame_checkpoint_reached}";

	private string areaCompletedText;
	private string checkpointReachedText;

	private void Awake()
	{
		DefaultStateObject.SetActive(!Touched);
		TouchedStateObject.SetActive(Touched);
	}

	private void Start(){
		areaCompletedText = SheetManager.ReplaceText (AREA_COMPLETED_TEXT_ID);
		checkpointReachedText = SheetManager.ReplaceText (CHECKPOINT_REACHED_TEXT_ID);
	}	
	
	/// <summary>
	/// Everything inside the guard runs once; the HUD check below runs on every touch, including
	/// repeats. base.Touch sets Touched last, after the reward has been given.
	/// </summary>
	public override void Touch()
	{
		if (!Touched)
		{
			DefaultStateObject.SetActive(false);
			TouchedStateObject.SetActive(true);
			
			// A finish line already shown by FakeTouch skips the second shake and popup here but
			// still finishes the game.
			if (IsFinishLine && !fakeTouched)
			{
				CameraScript.Shake(0.003f, 0.2f);
				ScreenManager.GetScreen<BackgroundPopupScreen>().ShowText(areaCompletedText);	
			}
			
			GameManager.Instance.SetCheckpoint(data.Index);
			if (IsFinishLine)
			{
				GameManager.Instance.FinishGame();
			}
			else
			{
				PlayerData.Instance.AddIntel(data.IntelReward, transform.position);
				Instantiate(EffectsManager.Instance.CheckpointActivateFx, FxSource);
				AudioManager.PlayJingle("checkpoint_reached");
				ScreenManager.GetScreen<BackgroundPopupScreen>().ShowText(checkpointReachedText);
			}
			
			base.Touch();
		}
		
		if (!ScreenManager.GetScreen<HUDScreen>().IsVisible)
		{
			ScreenManager.ShowScreen<HUDScreen>();
		}
	}
	
	/// <summary>
	/// Leaves Touched false, so a later real Touch still records the checkpoint and gives its
	/// reward.
	/// </summary>
	public void FakeTouch()
	{
		if (!fakeTouched)
		{
			DefaultStateObject.SetActive(false);
			TouchedStateObject.SetActive(true);
			
			if (IsFinishLine)
			{
				CameraScript.Shake(0.002f, 0.3f);
				ScreenManager.GetScreen<BackgroundPopupScreen>().ShowText(areaCompletedText);
			}
			
			fakeTouched = true;
		}
	}
	
	private IEnumerator SpawnIntel()
	{
		int MAX_INTEL_NUM = 10;
		for (int i = 0; i < MAX_INTEL_NUM; i++)
		{
			IntelParticle intel = Instantiate<IntelParticle>(ResourcesManager.Instance.IntelParticle);
			intel.transform.position = transform.position + new Vector3(Random.Range(-2, 2), Random.Range(0, 4));
					
			yield return new WaitForSeconds(0.025f);
		}
	}
	
	/// <summary>
	/// Rotates each direct child about the z axis; the checkpoint's own transform keeps its
	/// rotation.
	/// </summary>
	public void SetAngle(float angle)
	{
		foreach (Transform child in transform)
		{
			child.rotation = Quaternion.Euler(0f, 0f, angle);
		}	
	}
	
	
	public void SetData(CheckpointData data)
	{
		this.data = data;
		if (data.Index == PlayerData.Instance.CurrentLevelCheckpointIndex)
		{
			Touched = true;
			DefaultStateObject.SetActive(!Touched);
			TouchedStateObject.SetActive(Touched);
		}
	}
}
