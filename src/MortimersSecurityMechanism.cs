/*
 * Runs a timed three-step puzzle. Activation starts a countdown and shows step indicator 1;
 * pressing a coloured button hides it and, a second later, reveals a set of books chosen by step;
 * pressing books counts toward booksNeededToPress, and the step then passes or fails. Progress is
 * kept in sequenceNumber, the two colour strings, booksPressed and sequenceOK, and mirrored in
 * GameData as securityMechanismActivatedDrawer_ plus the step. Passing step 3 reveals the
 * display-case key; a wrong book, an expired countdown or a reload mid-attempt sets the flag that
 * withholds achievement 15.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MortimersSecurityMechanism : MonoBehaviour
{
	/// <summary>
	/// Current step, 1 to 3; selects the indicator zone, the GameData suffix and the book set.
	/// </summary>
	private int sequenceNumber = 1;
	/// <summary>
	/// Presses that end a step: 3 in steps 1 and 2, 4 in step 3.
	/// </summary>
	private int booksNeededToPress = 3;
	private string currentButtonPressed = string.Empty;
	private string previousColorSelected = string.Empty;

	public InteractiveZone redButton;
	public InteractiveZone greenButton;
	public InteractiveZone blueButton;
	public InteractiveZone mFireplaceWoodenMechanismActivated;
	/// <summary>
	/// The Show methods index it as red 0, 3, 8; grey 1, 6; brown 2; blue 4; green 5; yellow 7, so
	/// it needs at least nine entries.
	/// </summary>
	public InteractiveZone[] books;
	private int booksPressed;
	private bool sequenceOK;
	public float securityMechanismWaitSeconds = 10f;
	public MortimersSecurityButtonsCamera buttonsCamera;
	private MultiplexedAnimation.Callback mCallback;

	public void RunActivateSecurityMechanism(MessageInfo.MessageParameters parameters)
	{
		GameData.SetVariable("securityMechanismActivatedDrawer_1");
		this.mFireplaceWoodenMechanismActivated.SetVisibility(true);
		SoundReference.Play("empujar madera");
		SoundReference.Play("click abierto");
		SoundReference.Play("tictac");
		sequenceNumber = 1;
		this.ShowSequenceNumber();
		IZonesManager.SetZoneStatus("madero", false);
		StartCoroutine("SecurityMechanismWait");

		parameters.mCallback();
	}

	/// <summary>
	/// The ticking stops either way; the mechanism closes and the failure flag is set only if
	/// DrawerOpened is unset when time runs out.
	/// </summary>
	private IEnumerator SecurityMechanismWait()
	{
		yield return new WaitForSeconds(this.securityMechanismWaitSeconds);
		SoundReference.Stop("tictac");
		if (GameData.IsSetVariable("DrawerOpened") == false)
		{
			GameData.UnsetVariable("securityMechanismActivatedDrawer_1");
			IZonesManager.SetZoneStatus("madero", true);
			this.mFireplaceWoodenMechanismActivated.SetVisibility(false);
			if (!GameData.IsSetVariable("FailedMortirmerSecurityMechanismOneTime_3"))
			{
				GameData.SetVariable("FailedMortirmerSecurityMechanismOneTime_3");
			}
		}
	}

	private void ShowSequenceNumber()
	{
		IZonesManager.SetZoneVisibility("IndicadorNumero_3_1", false);
		IZonesManager.SetZoneVisibility("IndicadorNumero_3_2", false);
		IZonesManager.SetZoneVisibility("IndicadorNumero_3_3", false);
		IZonesManager.SetZoneVisibility("IndicadorNumero_3_" + sequenceNumber, true);
	}

	private void RestoreBooksPressed()
	{
		foreach (InteractiveZone interactiveZone in this.books)
		{
			interactiveZone.SetStatus(false);
			interactiveZone.SetVisibility(false);
		}
		this.booksPressed = 0;
		this.sequenceOK = false;
	}

	/// <summary>
	/// Does not restore the colour buttons, so each button used stays unavailable until
	/// FailSequence; each colour serves one step per attempt.
	/// </summary>
	private void PassSequence()
	{
		RestoreBooksPressed();

		previousColorSelected = currentButtonPressed;

		if (sequenceNumber == 3)
		{
			SoundReference.Play("abrir trampilla");

			GameData.SetVariable("MortimersKeyUnlocked");
			GameData.UnsetVariable("securityMechanismActivatedDrawer_" + sequenceNumber);

			IZonesManager.SetZoneVisibility("panelsuelto", false);

			IZonesManager.SetZoneStatus("panelsuelto", false);
			IZonesManager.SetZoneVisibility("llaveVitrina_3", true);
			IZonesManager.SetZoneStatus("llaveVitrina_3", true);
			IZonesManager.SetZoneVisibility("cajonLlaveVitrina_3", true);
			this.mFireplaceWoodenMechanismActivated.SetVisibility(false);

			if (!GameData.IsSetVariable("FailedMortirmerSecurityMechanismOneTime_3"))
			{
				SteamManager.UnlockAchievement(15);
			}
		}
		else
		{
			SoundReference.Play("click abierto");
			GameData.UnsetVariable("securityMechanismActivatedDrawer_" + sequenceNumber);

			sequenceNumber++;
			GameData.SetVariable("securityMechanismActivatedDrawer_" + sequenceNumber);

			this.ShowSequenceNumber();
		}
	}

	/// <summary>
	/// Resets everything to step 1: books, colours and DrawerOpened, then closes the mechanism and
	/// shows all three buttons again.
	/// </summary>
	private void FailSequence()
	{
		this.RestoreBooksPressed();
		sequenceNumber = 1;
		this.ShowSequenceNumber();
		booksNeededToPress = 3;
		currentButtonPressed = string.Empty;
		previousColorSelected = string.Empty;
		IZonesManager.SetZoneStatus("madero", true);
		this.mFireplaceWoodenMechanismActivated.SetVisibility(false);

		GameData.UnsetVariable("DrawerOpened");

		SoundReference.Play("empujar madera");
		SoundReference.Play("cerrando");
		redButton.SetVisibility(true);
		redButton.SetStatus(true);
		greenButton.SetVisibility(true);
		greenButton.SetStatus(true);
		blueButton.SetVisibility(true);
		blueButton.SetStatus(true);
	}

	private void ShowBlueBook()
	{
		books[4].SetStatus(true);
		books[4].SetVisibility(true);
	}

	private void ShowGreenBook()
	{
		books[5].SetStatus(true);
		books[5].SetVisibility(true);
	}

	/// <summary>
	/// Integer Random.Range excludes its upper bound, so 0, 1 or 2 is drawn and mapped to index 0,
	/// 3 or 8.
	/// </summary>
	private void ShowRandomRedBook()
	{
		int index = Random.Range(0, 3);
		if (index == 1)
		{
			index = 3;
		}
		else if (index == 2)
		{
			index = 8;
		}
		books[index].SetStatus(true);
		books[index].SetVisibility(true);
	}

	private void ShowRandomGreyBook()
	{
		int index = Random.Range(0, 2);
		if (index == 0)
		{
			index = 1;
		}
		else if (index == 1)
		{
			index = 6;
		}
		books[index].SetStatus(true);
		books[index].SetVisibility(true);
	}

	private void ShowBrownBook()
	{
		books[2].SetStatus(true);
		books[2].SetVisibility(true);
	}

	private void ShowYellowBook()
	{
		books[7].SetStatus(true);
		books[7].SetVisibility(true);
	}

	private void ShowRandomNotPrimaryColorBook()
	{
		int index = Random.Range(0, 4);
		if (index == 0)
		{
			index = 1;
		}
		else if (index == 1)
		{
			index = 2;
		}
		else if (index == 2)
		{
			index = 6;
		}
		else if (index == 3)
		{
			index = 7;
		}
		books[index].SetStatus(true);
		books[index].SetVisibility(true);
	}

	private void ShowCurrentButtonPressedBook()
	{
		switch (currentButtonPressed)
		{
			case "red":
				this.ShowRandomRedBook();
				break;

			case "blue":
				this.ShowBlueBook();
				break;

			case "green":
				this.ShowGreenBook();
				break;
		}
	}

	private void ShowPreviousColorSelectedBook()
	{
		switch (previousColorSelected)
		{
			case "red":
				this.ShowRandomRedBook();
				break;

			case "blue":
				this.ShowBlueBook();
				break;

			case "green":
				this.ShowGreenBook();
				break;
		}
	}

	/// <summary>
	/// mParameters[1] must be "red", "blue" or "green"; any other value hides no button, and in
	/// steps 2 and 3 no book of that colour appears.
	/// </summary>
	public void PressButton(MessageInfo.MessageParameters parameters)
	{
		mCallback = parameters.mCallback;

		GameData.UnsetVariable("securityMechanismActivatedDrawer_" + sequenceNumber);
		this.currentButtonPressed = parameters.mParameters[1];
		switch (currentButtonPressed)
		{
			case "red":
				redButton.SetStatus(false);
				redButton.SetVisibility(false);
				break;

			case "blue":
				blueButton.SetStatus(false);
				blueButton.SetVisibility(false);
				break;

			case "green":
				greenButton.SetStatus(false);
				greenButton.SetVisibility(false);
				break;
		}

		StartCoroutine("PressButtonCallback");
	}

	/// <summary>
	/// Step 1 shows a red, the blue and the green book; step 2 the pressed colour, the previous
	/// colour and a grey, brown or yellow book; step 3 the pressed colour, brown, yellow and a grey
	/// book.
	/// </summary>
	private IEnumerator PressButtonCallback()
	{
		yield return new WaitForSeconds(1f);

		switch (sequenceNumber)
		{
			case 1:
				this.ShowRandomRedBook();
				this.ShowBlueBook();
				this.ShowGreenBook();
				booksNeededToPress = 3;
				break;

			case 2:
				this.ShowCurrentButtonPressedBook();
				this.ShowPreviousColorSelectedBook();
				this.ShowRandomNotPrimaryColorBook();
				booksNeededToPress = 3;
				break;

			case 3:
				this.ShowCurrentButtonPressedBook();
				this.ShowBrownBook();
				this.ShowYellowBook();
				this.ShowRandomGreyBook();
				booksNeededToPress = 4;
				break;
		}

		SoundReference.Play("cerrar cajon");
		buttonsCamera.ReturnMainCamera();
		mCallback();
	}

	/// <summary>
	/// sequenceOK is set only when the press whose count equals sequenceNumber matches the button
	/// colour. Example: in step 2 after the blue button, the second book must be blue, and the step
	/// is judged on the third press.
	/// </summary>
	public void PressBook(MessageInfo.MessageParameters parameters)
	{
		mCallback = parameters.mCallback;

		string bookColor = parameters.mParameters[1];
		booksPressed++;

		if (booksPressed == sequenceNumber && currentButtonPressed.Equals(bookColor))
		{
			sequenceOK = true;
		}

		if (booksPressed == booksNeededToPress)
		{
			if (sequenceOK)
			{
				this.PassSequence();
			}
			else
			{
				if (!GameData.IsSetVariable("FailedMortirmerSecurityMechanismOneTime_3"))
				{
					GameData.SetVariable("FailedMortirmerSecurityMechanismOneTime_3");
				}
				this.FailSequence();
			}
		}

		mCallback();
	}

	/// <summary>
	/// A leftover step variable or DrawerOpened at load counts as a failure; then all step
	/// variables are cleared and the puzzle is reset.
	/// </summary>
	public void RunResetSecurityMechanismOnLevelLoad(MessageInfo.MessageParameters parameters)
	{
		if (GameData.IsSetVariable("securityMechanismActivatedDrawer_1") ||
			GameData.IsSetVariable("securityMechanismActivatedDrawer_2") ||
			GameData.IsSetVariable("securityMechanismActivatedDrawer_3") ||
			GameData.IsSetVariable("DrawerOpened"))
		{
			if (!GameData.IsSetVariable("FailedMortirmerSecurityMechanismOneTime_3"))
			{
				GameData.SetVariable("FailedMortirmerSecurityMechanismOneTime_3");
			}
		}

		GameData.UnsetVariable("securityMechanismActivatedDrawer_1");
		GameData.UnsetVariable("securityMechanismActivatedDrawer_2");
		GameData.UnsetVariable("securityMechanismActivatedDrawer_3");

		FailSequence();
	}
}
