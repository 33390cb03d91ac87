using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LogData;

/// <summary>
/// Debug recorder: reads the mouse and keyboard like InputManager and keeps each frame's input as
/// a LoggedStep, written through InputLogIO when the application quits.
/// </summary>
public class InputMgrLogger : InputManager
{
	private List<LoggedStep> mvSteps = new List<LoggedStep>();
	private bool mvAuto;

	/// <summary>
	/// With auto set, the log always goes to the same "_auto" file.
	/// </summary>
	public InputMgrLogger(bool auto)
	{
		mvAuto = auto;
		InputManager.sInstance = this;
	}

	public override void Update()
	{
		base.Update();
		mvSteps.Add(new LoggedStep(Time.time, mMousePosition, (bool[])mvLeftButtonStates.Clone(),
		                           mvRightButtonState, IIsSkipPhrasePressed(0), _IsEscapePressed()));
	}

	protected override void IApplicationQuit()
	{
		Directory.CreateDirectory(InputLogIO.GetFilePath(string.Empty));
		InputLogIO.WriteDown(mvSteps, mvAuto);
	}
}
