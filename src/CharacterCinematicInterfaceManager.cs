/*
 * Keeps a lazily created singleton list of every CharacterCinematicInterface that registered in
 * Awake and routes Play and lookup requests to them by name. GetInstance builds a new GameObject
 * with this component on first use and calls Startup to create the list, so static calls work
 * before any manager exists in the scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterCinematicInterfaceManager : MonoBehaviour 
{
	protected static CharacterCinematicInterfaceManager		sInstance		= null;
	private List<CharacterCinematicInterface>				mvCharacterList;

	public static CharacterCinematicInterfaceManager GetInstance()
	{
		if(sInstance == null)
		{
			GameObject go = new GameObject("CCI_Manager");
			sInstance = go.AddComponent<CharacterCinematicInterfaceManager>();

			sInstance.Startup();
		}

		return sInstance;
	}

	public static void AddCharacter(CharacterCinematicInterface character)
	{
		GetInstance()._AddCharacter(character);
	}

	public static CharacterCinematicInterface GetCharacter(string character)
	{
		return GetInstance()._GetCharacter(character);
	}

	public static void Play(string character, string scriptName, CinematicInterface.PlayParameters parameters, CustomCinematicAnimation.EndCallback callback)
	{
		GetInstance()._Play(character, scriptName, parameters, callback);
	}

	protected void Startup()
	{
		mvCharacterList = new List<CharacterCinematicInterface>();
	}

	protected void _AddCharacter(CharacterCinematicInterface character)
	{
		mvCharacterList.Add(character);
	}

	/// <summary>
	/// Needs an exact, case-sensitive name; the most recently added match wins and an unknown name
	/// is ignored.
	/// </summary>
	protected void _Play(string character, string scriptName, CinematicInterface.PlayParameters parameters, CustomCinematicAnimation.EndCallback callback)
	{
		CharacterCinematicInterface ci = null;

		for(int i = mvCharacterList.Count - 1; i >= 0; --i)
		{
			if(mvCharacterList[i].mCharacterName == character)
			{
				ci = mvCharacterList[i];
				break;
			}
		}

		if(ci == null)
		{
			return;
		}

		ci.Play(scriptName, parameters, callback);
	}

	/// <summary>
	/// Looser than _Play: case-insensitive and also accepts a substring, e.g. "guard" matches
	/// "Guard_2". Inactive objects are skipped and the search runs from the last registered.
	/// </summary>
	public CharacterCinematicInterface _GetCharacter(string character)
	{
		if(mvCharacterList == null)
		{
			return null;
		}

		for(int i = mvCharacterList.Count - 1; i >= 0; --i)
		{
			if(mvCharacterList[i].mCharacterName.ToLower() == character.ToLower() ||
			   mvCharacterList[i].mCharacterName.ToLower().Contains(character.ToLower()))
			{
				if(mvCharacterList[i].gameObject.activeSelf)
				{
					return mvCharacterList[i];
				}
			}
		}

		return null;
	}
}
