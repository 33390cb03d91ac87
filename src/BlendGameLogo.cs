using UnityEngine;
using System.Collections;
using System;
using Normetix;

/// <summary>
/// Drives the logo sequence: plays the animation, waits, fades the plane to opaque, then loads the
/// next scene or "MenuTest".
/// </summary>
public class BlendGameLogo : MonoBehaviour
{
	public Camera mCamera;
	public LogoAnimation mLogoAnimation;
	public float mEndDelay = 3.0f;
    public float mFadeOutSpeed = 1.0f;
    public Transform mFadePlane;                          //Plane used to simulate the fade-out effect.
    public bool mCodeWheelIsOn = false;                   //When set, the next level is always loaded after the logo.

    private Material mvFadeMaterial;                      //The plane's material and color.
    private bool mvFinishedLogo = false;                                      //Used to know when the logo finished to move.

	void Awake()
	{
		// The plane starts fully transparent so the logo stays visible until the fade-out begins.
		mvFadeMaterial = mFadePlane.GetComponent<Renderer>().sharedMaterial;  //Create a handle to the material.
		Color matColor = mvFadeMaterial.color;                          //We set it transparent.
		matColor.a = 0.0f;
		mvFadeMaterial.color = matColor;
	}
	
	public void ShowLogo()
	{
		mCamera.enabled = true;
		mLogoAnimation.Execute(new LogoAnimation.Callback(Callback));
		
		// Escape can skip the logo only in the "Intro" scene.
		if (Application.loadedLevelName == "Intro")
		{
			StartCoroutine("CancelLogo");
		}
	}
	
	/// <summary>
	/// Polls for Escape each frame until Callback sets mvFinishedLogo, so skipping is possible only
	/// while the animation runs.
	/// </summary>
	IEnumerator CancelLogo()
	{
		mvFinishedLogo = false;
		while(!mvFinishedLogo)
		{
			InputManager.UpdateInput();
			if (InputManager.IsEscapePressed())
			{
				mLogoAnimation.CancelExecution();
				yield break;
			}
			
			yield return null;
		}
	}

	public void Callback()
	{
        mvFinishedLogo = true;
		StartCoroutine("DelayedFinish");
	}
	
	IEnumerator DelayedFinish()
	{
		// mFadeOutSpeed must be positive, or the alpha never reaches 1 and this loop never ends.
		// With a speed of 0.5, the plane is opaque after 2 seconds.
		yield return new WaitForSeconds(mEndDelay);

        Color tmpColor = mvFadeMaterial.color;                          //Creates a instace of the color of the material of the plane.
        float startTime = Time.time;                                    //Gets the time.

        while(tmpColor.a < 1.0f)                                        //While the material is not fully opaque.
        {
            tmpColor.a = mFadeOutSpeed * (Time.time - startTime);       //Increase the opasity level in the temporal color.
            mvFadeMaterial.color = tmpColor;                            //Re set the material's color.
            yield return null;
        }

        tmpColor.a = 1.0f;                                              //Just in case I set again the values of the temp variables.
        mvFadeMaterial.color = tmpColor;

        yield return new WaitForSeconds(0.5f);
		UnityEngine.Cursor.visible = true;
        
        if(mCodeWheelIsOn == true)
        {
			Application.LoadLevel(Application.loadedLevel+1);
        }                                                               
		else
		{
			// Called before the static Contains lookup.
			GameConfiguration.GetInstance();
			// If the casual cursor key is missing, the next level is loaded instead of "MenuTest".
			if(GameConfiguration.Contains(Cursor.kCasualCursorString) == false)
			{
				Application.LoadLevel(Application.loadedLevel+1);
			}
			else
			{
				Application.LoadLevel("MenuTest");
			}
		}
	}
}
