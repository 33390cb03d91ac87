using UnityEngine;
using Xunit;

// Phrases, menu texts and the language list, read from the game's data in Resources/.
public class TextTests : EngineTest
{
	[Fact]
	public void APhraseIsReadInTheChosenLanguageAndFollowsASwitch()
	{
		XMLTextReader.Phrase line = XMLTextReader.GetPhrase(1010001);
		Assert.Equal("Hello.", line.mText);
		Assert.Equal("Randal", line.mCharacter);

		LanguageManager.SSetTextLanguageString("es");
		Assert.Equal("Hola.", XMLTextReader.GetPhrase(1010001).mText);
		// A day title (alarm level ids) comes from the day's level 0 file, in the new language too.
		Assert.Equal("Día uno", XMLTextReader.GetPhrase(1100100001).mText);
	}

	[Fact]
	public void AMenuLabelFollowsTheConfiguredLanguage()
	{
		GameConfiguration.SetString("textLanguage", "es");
		GameObject labelObject = new GameObject("ExitQuestion");
		tk2dTextMesh text = labelObject.AddComponent<tk2dTextMesh>();
		MenuLabel label = labelObject.AddComponent<MenuLabel>();
		label.mTextID = 1036;
		label.Startup();
		Assert.Equal("¿Salir del juego?", text.text);

		// A language without a column of its own shows the row's first one.
		GameConfiguration.SetString("textLanguage", "de");
		label.UpdateLabel();
		Assert.Equal("Exit the game?", text.text);
	}

	[Fact]
	public void TheAudioLanguageButtonsCycleThroughTheVoicedLanguages()
	{
		GameConfiguration.SetString("audioLanguage", "en");
		GameObject controllerObject = new GameObject("AudioLanguage");
		tk2dTextMesh text = controllerObject.AddComponent<tk2dTextMesh>();
		LeftRightButtonAudioLanguage controller = controllerObject.AddComponent<LeftRightButtonAudioLanguage>();
		LeftRightButton left = new GameObject("Left").AddComponent<LeftRightButton>();
		left.mButtonMode = LeftRightButton.ButtonMode.Left;
		left.mController = controller;
		controller.Startup();
		Assert.Equal("English", text.text);

		// Only languages voiced in their own tongue are listed: English, Spanish, German, Italian.
		left.Execute();
		Assert.Equal("Italian", text.text);
		Assert.Equal("it", GameConfiguration.GetString("audioLanguage"));
		Assert.Equal("it", LanguageManager.SGetAudioLanguageString());
		left.Execute();
		Assert.Equal("German", text.text);

		// A stored language that is not voiced starts them at the first voiced one.
		GameConfiguration.SetString("audioLanguage", "fr");
		controller.Startup();
		Assert.Equal("English", text.text);
	}
}
