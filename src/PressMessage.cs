using System.Collections;
using UnityEngine;

public class PressMessage : MonoBehaviour
{
    public GameObject mFirst, mSecond, mThird;
    public float mFadeTime = 1.0f;                //Fade duration
    public float mVisibleTime = 15.0f;             //Time the text will be visible
    
	void Awake()
	{
		// These defaults are written to the configuration every time this object wakes.
		GameConfiguration.GetInstance();
		GameConfiguration.SetString("textLanguage", "es");
		GameConfiguration.SetString("audioLanguage", "es");
		GameConfiguration.SetBool("CasualCursorActive", true);
		GameConfiguration.SetInt("ControlMode", 2); 
		GameConfiguration.SetInt("AIDEnabled", 1);
		GameConfiguration.SetInt("ScrollInventory", 1);
		GameConfiguration.WriteConfig();
	}
	
	void Update()
	{
		// Set mThird to go to "MenuTest". Otherwise the first click swaps mFirst for mSecond and
		// the next click loads the next level.
		if (Input.GetMouseButtonDown(0))
		{
			if (mThird != null)
			{
				Application.LoadLevel("MenuTest");
			} else if (mFirst.activeSelf)
			{
				mFirst.SetActive(false);
				mSecond.SetActive(true);
			}
			else
			{
				Application.LoadLevel(Application.loadedLevel + 1);
			}
		}
	}

	/// <summary>
	/// Fades the message in, holds it, fades it out, then loads the next level. Escape or a click
	/// skips straight to the next level at any stage.
	/// </summary>
	IEnumerator CustomUpdate()
	{
        float startTime = Time.time;        //Time since this function started working
        // With mFadeTime 2, speed is 0.5, so each fade takes 2 seconds.
        float speed = 1.0f / mFadeTime;     //Speed of the visibility changes

        Color tmpColor = GetComponent<Renderer>().material.color;   //Get a copy of the color of the material of the TextMesh
        tmpColor.a = 0.0f;                                          //Make it totally transparent.
        GetComponent<Renderer>().sharedMaterial.color = tmpColor;               //Re-set it as the material's color.

        while(tmpColor.a < 1.0f)                                    //We're going to blend-in it till it's fully aparent.
        {
            yield return null;                                  //We smoothed this transition so we have to wait until the next frame.
            tmpColor.a = ((Time.time - startTime)) * speed;      //Formula for the alpha value.
            GetComponent<Renderer>().sharedMaterial.color = tmpColor;           //Re-set the color of the material, and we're done for this frame.
			
			// Input is checked after the frame's alpha is set, once per frame.
			if (Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButtonDown(0))
			{
				Application.LoadLevel(Application.loadedLevel + 1);
				yield break;
			}
        }

        tmpColor.a = 1.0f;                                          //The message must be totally opaque now.
        GetComponent<Renderer>().sharedMaterial.color = tmpColor;

        startTime = Time.time;                                      //Now we are going to wait for mVisibleTime seconds.
        
        // Holds the message fully opaque for mVisibleTime seconds.
        while(Time.time - startTime < mVisibleTime)
        {
            yield return null;
            
			if (Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButtonDown(0))
			{
				Application.LoadLevel(Application.loadedLevel + 1);
				yield break;
			}
        }

        startTime = Time.time;                                      //And now this message is going to fade-out.

        while(tmpColor.a > 0.0f)                                    //While the color is not transparent...
        {
            yield return null;
            tmpColor.a = 1.0f - ((Time.time - startTime)) * speed;   //Apply the formula
            GetComponent<Renderer>().sharedMaterial.color = tmpColor;           //And re-set the material's color.
			
			if (Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButtonDown(0))
			{
				Application.LoadLevel(Application.loadedLevel + 1);
				yield break;
			}
        }

        tmpColor.a = 0.0f;                                          //And make sure that it will be transparent when it's out.
        GetComponent<Renderer>().sharedMaterial.color = tmpColor;
        
        Application.LoadLevel(Application.loadedLevel + 1);       //And load the next level.
	}
}
