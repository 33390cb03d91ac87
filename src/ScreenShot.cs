/*
 * Captures the screen to a PNG through a component added to the GameManager object, because
 * reading the frame buffer needs a coroutine that waits for the end of the frame. The component
 * removes itself afterwards. Nothing happens if GameManager.sInstance is null.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class ScreenShot : MonoBehaviour {
	int count = 0;
	
	float mHeight = 0;

	public ScreenShot()
	{
	}

	public static void TakeScreenShot(string path, float height = 0)
	{	
		if (GameManager.sInstance == null)
			return;
		
		GameObject go = GameManager.sInstance.gameObject;		
		ScreenShot mComp = go.GetComponent<ScreenShot>();
		if (mComp == null)
			mComp = go.AddComponent<ScreenShot>();
		
		mComp.MakeScreenShot(path, height);		
	}
	
	/// <summary>
	/// Writes an existing texture as PNG and then destroys it; a nonzero height is passed to
	/// TextureScale.Bilinear as both width and height.
	/// </summary>
	public static void SaveScreenShot(string path, Texture2D screenshot, float height = 0)
	{
		if (height != 0)
			TextureScale.Bilinear(screenshot, (int)height, (int)height);
		
		byte[] bytes = screenshot.EncodeToPNG();
		File.WriteAllBytes(path, bytes);
		DestroyObject(screenshot);
	}
	
	void MakeScreenShot (string name, float height)
	{
		mHeight = height;
		StartCoroutine(ScreenshotEncode(name));
	}
	
	IEnumerator ScreenshotEncode (string name)
	{
		// wait for graphics to render
		yield return new WaitForEndOfFrame ();
		Texture2D texture = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);
		texture.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
		texture.Apply ();
		
		if (mHeight != 0)
		{
			// Width is set equal to the height, so the output is square.
			float width = mHeight;
			TextureScale.Bilinear(texture, (int)width, (int)mHeight); 
		}
		
		yield return 0;
 		
		// Encode texture into PNG
		byte[] bytes = texture.EncodeToPNG ();		
		File.WriteAllBytes (name, bytes);
		DestroyObject (texture);
		
		// wait for the next frame
		yield return null;
		DestroyImmediate(this);
	}
}
