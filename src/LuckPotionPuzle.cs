/*
 * Counts luck-potion ingredients in the save data and advances the pot's visual state. The first
 * ingredient swaps mPot1 for mPot2; the fourth swaps mPot2 for mPot3, plays a sound and runs the
 * potion-ready event, whose end callback sets a game variable before the caller resumes.
 */
using UnityEngine;

public class LuckPotionPuzle : MonoBehaviour {

	public int mPotionIsReadyEventID;

	public InteractiveZone mPot1;
	public InteractiveZone mPot2;
	public InteractiveZone mPot3;

	private MultiplexedAnimation.Callback mvCallback;

	public void RunCheckLuckPotionIngredients(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;

		int lIngredientsFound = 0;
		// A missing key leaves the count at 0, so the first ingredient becomes 1.
		if (SaveGameManager.ContainsKey("luckPotionComponentsCount")) {
			lIngredientsFound = SaveGameManager.GetInt("luckPotionComponentsCount", -1);
		}

		lIngredientsFound++;
		SaveGameManager.SetInt("luckPotionComponentsCount", lIngredientsFound);

		if (lIngredientsFound == 1) {
			mPot1.SetVisibility(false);
			mPot1.SetStatus(false);
			mPot2.SetVisibility(true);
			mPot2.SetStatus(true);

			EndExecution();
		} else if (lIngredientsFound == 4){
			mPot2.SetVisibility(false);
			mPot2.SetStatus(false);
			mPot3.SetVisibility(true);
			mPot3.SetStatus(true);

	        SoundReference.Play("SopaDeLaSuerteLista");
	        Persistence.GetEvent(mPotionIsReadyEventID).ExecuteActions(IEvent.EventMode.NORMAL, LuckPotionIngredientsEnventEndCallback, null);
		} else {
			EndExecution();
		}
	}

	/// <summary>
	/// Runs whether or not the event was cancelled, so the potion is always marked as prepared.
	/// </summary>
	public void LuckPotionIngredientsEnventEndCallback(bool canceled) {
		GameData.SetVariable("PocionSuertePreparada_5");
		EndExecution();
	}

	private void EndExecution() {
		mvCallback();
	}
}
