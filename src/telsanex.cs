/*
 * Writes a save game named by timestamp and level after a delay, retrying up to five times until
 * SaveGameWriter reports success. Start triggers it once while the static save flag is false, and
 * only levels "1", "2", "3" and "6" actually save.
 */
using UnityEngine;
using System.Collections;

public class telsanex : MonoBehaviour 
{
	protected static float mLastSave = 0;
	
	public static bool save;
	public string level = "0";
	
	private MeshRenderer util;
	
	private string mDataPath = System.String.Empty;
	private string shop = System.String.Empty;
	
	void Start()
	{
		mDataPath = CommonIO.GetSaveGamePath();		
		shop = SaveGameManager.GetCurrentTimeStamp()+level;
		if(!save)
			tiendaS(2);
	}
	
	public void tiendaS(float waitTime)
	{
		save = true;
		StartCoroutine(TiendaSave(waitTime));
	}

	public void tienda5(float waitTime)
	{
		StartCoroutine(TryToSave(waitTime));
	}
	
	IEnumerator TiendaSave(float waitTime)
	{//1 e2 3 6
		if(level == "1" || level == "2" || level == "3" || level == "6")
			yield return StartCoroutine(TryToSave(waitTime));
	}
	
	IEnumerator TryToSave(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
	
		bool writeResult = false;
		int numberOfTries = 5;
		int retries = 0;
		float retryOffset = 0.5f;
		// Example: if every write fails, five attempts run 0.5 s apart, ending about 2.5 s after
		// the initial delay.
		while (retries < numberOfTries && !writeResult)
		{
			writeResult = SaveGameWriter.WriteSaveGame(mDataPath, shop);
			retries++;
			yield return new WaitForSeconds(retryOffset);
		}
		
	}
}
