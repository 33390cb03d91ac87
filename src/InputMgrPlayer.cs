using System.Collections.Generic;
using UnityEngine;
using LogData;

/// <summary>
/// Debug replayer: plays back a log written by InputMgrLogger, one recorded step per frame.
/// </summary>
public class InputMgrPlayer : InputManager
{
	private List<LoggedStep> mvSteps;
	private int mvCurrentStep = 0;
	private bool mvSkipPhrase = false;
	private bool mvSkipScene = false;

	/// <summary>
	/// A null file name reads the "_auto" log.
	/// </summary>
	public InputMgrPlayer(object file)
	{
		string lFileName = file as string;
		if (lFileName == null)
		{
			lFileName = InputLogIO.kLogName + "_auto.log";
		}

		mvSteps = InputLogIO.ReadFile(lFileName);
		InputManager.sInstance = this;
	}

	/// <summary>
	/// Once the log has run out, no button reads as pressed.
	/// </summary>
	public override void Update()
	{
		mpIsDoubleClick = false;
		if (mvCurrentStep >= mvSteps.Count)
		{
			for (int i = 0; i < mvLeftButtonStates.Length; ++i)
			{
				mvLeftButtonStates[i] = false;
			}
			mvRightButtonState = mvSkipPhrase = mvSkipScene = false;
			return;
		}

		LoggedStep lStep = mvSteps[mvCurrentStep];
		mvCurrentStep++;

		mMousePosition = lStep.mMousePosition;
		for (int i = 0; i < mvLeftButtonStates.Length; ++i)
		{
			mvLeftButtonStates[i] = lStep.mLeftButtonStates[i];
		}
		mvRightButtonState = lStep.mRightButtonState;
		mvSkipPhrase = lStep.mSkipPhrase;
		mvSkipScene = lStep.mSkipScene;
	}

	protected override bool IIsSkipPhrasePressed(int lockNumber)
	{
		if (_IsLocked(lockNumber))
		{
			return false;
		}

		return mvSkipPhrase;
	}

	protected override bool _IsEscapePressed()
	{
		return mvSkipScene;
	}
}
