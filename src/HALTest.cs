/*
 * Runs a quiz. The player must answer maxCorrectAnswers questions correctly in a row before the
 * questions run out. RunHALTest shuffles the question arrays and locks character switching. Each
 * question shows a headline phrase, then a dialog; the chosen option triggers a correct or wrong
 * response event. That event's callback either asks the next question or, on a full streak, starts
 * a timed window marked by sparks and the "HALCanBeBroken_4" flag. Running out of questions plays
 * endWrongTestEventID and resumes the caller. When the window ends, ContinueBrokeHALTimeLapse
 * either resumes the caller or walks the character to mRandalGoesToPosition and plays
 * newTestStartEventID.
 */
using System;
using System.Collections;

using UnityEngine;

using MessageInfo;

using MessageInfo.Send;

public class HALTest : MonoBehaviour
{
	/// <summary>
	/// These three arrays are parallel, one entry per question. ArraysShuffle reorders them
	/// together, so each must be at least as long as correctAnswersList.
	/// </summary>
	public int[] correctAnswersList;
	public int[] dialogList;
	public int[] questionHeadlineList;

	/// <summary>
	/// Not shuffled. They are indexed by the running correct and wrong counters, not by question.
	/// </summary>
	public int[] correctResponseList;
	public int[] wrongResponseList;
	public int endWrongTestEventID;
	public int newTestStartEventID;
	
	public int numberOfQuestions;
	
	public int maxCorrectAnswers;
	public int maxWrongAnswers;

	public int wrongEndDialogRestartOption;
	public int mRestartHALTestPhraseID;

	public float HALCanBeBrokenTimeLapseSeconds;
	
	public Vector3 mRandalGoesToPosition;
	
	public tk2dAnimatedSprite HALCanBeBrokenSparksAnimation;
	
	private int correctAnswersSelected;
	private int wrongAnswersSelected;
	private int currentQuestion;
	private AudioSource audioSource;
	private Vector2 phraseData;
	
	private MultiplexedAnimation.Callback mCallback;
	
	private bool mvStartedProcess = false;
	
	/// <summary>
	/// Fisher–Yates shuffle that applies the same swap to all three arrays. For length 3: i=3 swaps
	/// index 2 with a random index in 0..2, then i=2 swaps index 1 with a random index in 0..1.
	/// </summary>
	public void ArraysShuffle()
	{
		System.Random rgen = new System.Random();

		for (int i = correctAnswersList.Length; i > 1; i--)
		{
			int random = rgen.Next(i);

			int tmpCorrectLoc = correctAnswersList[random];
			correctAnswersList[random] = correctAnswersList[i - 1];
			correctAnswersList[i - 1] = tmpCorrectLoc;

			int tmpDialogLoc = dialogList[random];
			dialogList[random] = dialogList[i - 1];
			dialogList[i - 1] = tmpDialogLoc;

			int tmpQHeadLoc = questionHeadlineList[random];
			questionHeadlineList[random] = questionHeadlineList[i - 1];
			questionHeadlineList[i - 1] = tmpQHeadLoc;
		}
	}
	
	private void Awake()
	{
		StartCoroutine("WaitForGameData");
	}

	/// <summary>
	/// Awake cannot touch GameData until it exists, so this polls once per frame until it does.
	/// </summary>
	private IEnumerator WaitForGameData()
	{
		while (GameData.GetInstance() == null)
		{
			yield return null;
		}
		
		GameData.UnsetVariable("HALCanBeBroken_4");
		// Resets a scene left in the breakable state back to the plain "HAL_4" zone. This pairs
		// with clearing "HALCanBeBroken_4" just above.
		if (IZonesManager.GetIZonesManager().GetZone("HAL_Test4") != null && IZonesManager.GetIZonesManager().GetZone("HAL_Test4").GetStatus())
		{
			IZonesManager.SetZoneStatus("HAL_Test4", false);
			IZonesManager.SetZoneVisibility("HAL_Test4", false);
			
			IZonesManager.SetZoneStatus("HAL_4", true);
		}
	}
	
	public void RunHALTest(MessageParameters parameters)
	{
		mCallback = parameters.mCallback;
		
		ArraysShuffle();
		
		Debug.Log("HALTest.RunHALTest");
		
		StartTest();
	}

	public void StopHALTest(MessageParameters parameters)
	{
		StopAllCoroutines();
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetSwitchLock(false);
		parameters.mCallback();
	}
	
	public void StartTest()
	{
		correctAnswersSelected = 0;
		wrongAnswersSelected = 0;
		currentQuestion = 0;

		CharacterController2D.GetCharacter().SetSwitchLock(true);
		ShowCurrentQuestion();
	}

	public void ShowCurrentQuestion()
	{
		// numberOfQuestions must not exceed the shuffled array lengths. Input is pushed here and
		// popped in EndHALTestEventCallback.
		if (currentQuestion < numberOfQuestions)
		{
			InputManager.Push(1);

			phraseData = DialogAction.ShowPhrase(questionHeadlineList[currentQuestion], true, true, ref audioSource,
				ShowCurrentQuestionCoroutine, true, false);
		}
		else
		{
			// Reached only when every question was asked without completing the streak.
			Persistence.GetEvent(endWrongTestEventID).ExecuteActions(IEvent.EventMode.NORMAL, WrongEndHALTestEventCallback);
		}
	}

	public void ShowCurrentQuestionCoroutine()
	{
		DialogManager.ShowDialog(dialogList[currentQuestion], true, DialogQuestionCallback);
	}

	public void DialogQuestionCallback(int selectedOption)
	{
		// A wrong answer resets the streak. With maxCorrectAnswers 3, the answers right, wrong,
		// right, right, right succeed on the fifth question, using correctResponseList[0..2] after
		// the reset.
		if (selectedOption == correctAnswersList[currentQuestion])
		{
			Persistence.GetEvent(correctResponseList[correctAnswersSelected++]).ExecuteActions(IEvent.EventMode.NORMAL,
				EndHALTestEventCallback);
		}
		else
		{
			GameData.SetVariable("HallTestFail");
			correctAnswersSelected = 0;
			Persistence.GetEvent(wrongResponseList[wrongAnswersSelected++]).ExecuteActions(IEvent.EventMode.NORMAL,
				EndHALTestEventCallback);
			// Wrong responses cycle: after maxWrongAnswers of them, the next wrong answer reuses
			// wrongResponseList[0].
			if (wrongAnswersSelected == maxWrongAnswers)
			{
				wrongAnswersSelected = 0;
			}
		}

		currentQuestion++;
	}

	public void EndHALTestEventCallback(bool canceled)
	{
		InputManager.Pop();

		// Success releases the character and opens the timed window. Otherwise the next question
		// is shown.
		if (correctAnswersSelected == maxCorrectAnswers)
		{
			GameData.SetVariable("HALCanBeBroken_4");

			CharacterController2D.GetCharacter().SetSwitchLock(false);

			CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
			CharacterController2D.GetCharacter().SetStatus(true);

			InputManager.Pop();

			StartCoroutine("StartBrokeHALTimeLapse");
		}
		else
		{
			ShowCurrentQuestion();
		}
	}

	public void WrongEndHALTestEventCallback(bool canceled)
	{
		CharacterController2D.GetCharacter().SetSwitchLock(false);
		
		mCallback();
	}

	public void NewTestStartEventCallback(bool canceled)
	{
		CharacterController2D.GetCharacter().SetSwitchLock(false);
		
		mCallback();
	}

	private IEnumerator StartBrokeHALTimeLapse()
	{
		// The achievement is unlocked only if "HallTestFail" was never set, which requires no
		// wrong answer during the test.
		if(!GameData.IsSetVariable("HallTestFail"))
		{
			SteamManager.UnlockAchievement(14);
		}
			
		// Without this flag, CancelCallback returns immediately.
		mvStartedProcess = true;
		
		SoundReference.Play("Hal Calentar");

		HALCanBeBrokenSparksAnimation.GetComponent<Renderer>().enabled = true;
		HALCanBeBrokenSparksAnimation.Play();
		
		// Registers CancelCallback with the action menu, so interacting with a zone during the
		// window can cancel it.
		ActionMenu.GetInstance().SetCallback(CancelCallback);
		
		IZonesManager.SetZoneStatus("HAL_Test4", true);
		IZonesManager.SetZoneVisibility("HAL_Test4", true);

		IZonesManager.SetZoneStatus("HAL_4", false);

		InputManager.Push(1);
		
		yield return new WaitForSeconds(0.8f);

		InputManager.Pop();

		Persistence.GetEvent(81).ExecuteActions(IEvent.EventMode.NORMAL, FinishedBrakingHAL);
	}

	public void FinishedBrakingHAL(bool cancelled)
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetSwitchLock(false);
	}

	/// <summary>
	/// Closes the window. If "HALIsBroken_4" is set by then, the caller resumes. Otherwise the
	/// reset sound plays and the restart phrase follows, after the inventory is closed if it is
	/// open.
	/// </summary>
	public void ContinueBrokeHALTimeLapse()
	{
		InputManager.Push(1);
		
		HALCanBeBrokenSparksAnimation.Stop();
		HALCanBeBrokenSparksAnimation.GetComponent<Renderer>().enabled = false;

		CharacterController2D.GetCharacter().SetSwitchLock(true);
		
		GameData.UnsetVariable("HALCanBeBroken_4");
		
		if (!GameData.IsSetVariable("HALIsBroken_4"))
		{
			SoundReference.Play("Hal Reset");
			
			if (Inventory.IsOpen())
			{
				Inventory.CloseInventory(RestarTestCloseInventoryCallback);
				
				InputManager.Push(4);
			}
			else
			{
				InputManager.Push(4);

				ShowRestartPhrase();
			}
		}
		else 
		{
			InputManager.Push(4);

			CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
			CharacterController2D.GetCharacter().SetStatus(true);
			CharacterController2D.GetCharacter().SetSwitchLock(false);
			
			mCallback();
		}
	}

	public void ShowRestartPhrase()
	{
		phraseData = DialogAction.ShowPhrase(mRestartHALTestPhraseID, true, true, ref audioSource,
			HALPhraseRestartCallback, true, false);
	}

	public void HALPhraseRestartCallback()
	{
		CheckRandalPositionAfterBeatingHAL();
	}

	public void CancelCallback(InteractiveZone zone)
	{
		if (!mvStartedProcess)
		{
			return;
		}

		// Continues only when the zone is "Charlie_DePie4". Any other zone leaves the window
		// running.
		if (zone.mID != "Charlie_DePie4" || zone.mID == "Charlie_ArreglandoHAL4")
		{
			return;
		}

		IZonesManager.SetZoneStatus("HAL_Test4", false);
		IZonesManager.SetZoneVisibility("HAL_Test4", false);
		IZonesManager.SetZoneStatus("HAL_4", true);

		GameData.UnsetVariable("HALCanBeBroken_4");
		
		HALCanBeBrokenSparksAnimation.Stop();
		HALCanBeBrokenSparksAnimation.GetComponent<Renderer>().enabled = false;
		
		// Also stops StartBrokeHALTimeLapse if it is still in its 0.8-second wait.
		StopAllCoroutines();
	}

	public void RestarTestCloseInventoryCallback()
	{
		ShowRestartPhrase();
	}
	
	public void RestartTestForceDestinationCallback(bool canceled)
	{
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetTalkDirection(CharacterController2D.TalkDirection.FRONT_RIGHT, true);
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL);
		Persistence.GetEvent(newTestStartEventID).ExecuteActions(IEvent.EventMode.NORMAL, NewTestStartEventCallback);
	}
	
	private void CheckRandalPositionAfterBeatingHAL()
	{
		ActionManager.GetActionManager().AbortRegisteredRunningActions(IAction.SkipMode.CLICK);
		Inventory.GetInstance().SetSceneDropObjectMode(false);
		ActionMenu.GetInstance().Close();

		// Unity compares Vector3 with a small tolerance. If the character is away from the spot,
		// it walks there first and RestartTestForceDestinationCallback runs the new-test event. If
		// it is already there, that event starts at once.
		if (CharacterController2D.GetCharacter().transform.position != mRandalGoesToPosition)
		{
			CharacterController2D.GetCharacter().CancelSpeak();
			CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
			CharacterController2D.GetCharacter().ForceDestination(mRandalGoesToPosition, false, false, RestartTestForceDestinationCallback);
		}
		else
		{
			CharacterController2D.GetCharacter().SetStatus(false);
			CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL);
			Persistence.GetEvent(newTestStartEventID).ExecuteActions(IEvent.EventMode.NORMAL, NewTestStartEventCallback);
		}
	}
}
