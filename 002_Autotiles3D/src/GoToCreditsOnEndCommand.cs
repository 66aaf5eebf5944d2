/*
 * Waits for the trigger's Completed event, then shows the stats end screen if SteamManager is
 * initialized; otherwise it marks the game finished, saves settings and moves to the credits area.
 */
using UnityEngine;

public class GoToCreditsOnEndCommand : CustomCommand
{
	public SequenceTrigger trigger;

	public InstanceArea creditsArea;

    public GameObject statsEndScreen;

    public override void Execute()
	{
		trigger.Completed += FinishEarly;
	}

	public override void FinishEarly()
	{
		// Unsubscribing first keeps a later Completed from running the ending twice.
		trigger.Completed -= FinishEarly;
		base.FinishEarly();

		if (SteamManager.Initialized)
		{
            statsEndScreen.SetActive(true);
		}
		else
		{
			SettingsService.FinishedGame = true;
			SaveService.SaveSettings(SettingsService.Instance.SaveSettings(), delegate
			{
				// The instance change waits for the save callback, so the settings write finishes
				// first.
				InstanceService.ChangeInstance(creditsArea);
			});
		}
	}
}
