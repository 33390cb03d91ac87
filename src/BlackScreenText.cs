/*
 * Shows a phrase looked up by id as one on-screen text that fades in and out, reached through
 * static Show and Hide calls on the instance registered in Awake. Each fade moves both the text
 * mesh colour alpha and the material colour alpha every frame, then snaps them to the end value; a
 * fade time of zero or less applies the end state at once.
 */
using UnityEngine;
using System.Collections;

public class BlackScreenText : MonoBehaviour {

	private tk2dTextMesh mvTextMesh;

	/// <summary>
	/// Set in Awake; if several instances exist, the last one woken is used.
	/// </summary>
	protected static BlackScreenText sInstance = null;

    public static void Show(int id, float fadeTime)
    {
        if(sInstance == null)
        {
            Debug.Log("Error. No instance.");
            return;
        }

        sInstance._Show(id, fadeTime);        
    }

    public static void Hide(float fadeTime)
    {
        if(sInstance == null)
        {
            Debug.Log("Error. No instance.");
            return;
        }

        sInstance._Hide(fadeTime);
    }

    void Awake()
    {
        GetComponent<Renderer>().enabled = false;

		mvTextMesh = GetComponent<tk2dTextMesh>();
        sInstance = this;        
    }

	protected void _Show(int id, float fadeTime)
	{
		// FadeOut is started by string name in _Hide, so it can only be stopped by name; stopping
		// it keeps a running fade-out from hiding the text just shown.
		StopCoroutine("FadeOut");
		XMLTextReader.Phrase phrase = XMLTextReader.GetPhrase(id);
		
		GetComponent<Renderer>().enabled = true;
		mvTextMesh.text = phrase.mText;
		
		Material mat = mvTextMesh.GetComponent<Renderer>().material;
		
		if (fadeTime <= 0.0f) {
			SetMaterialAlpha(1.0f,mat);
			mvTextMesh.color = Color.white;
			mvTextMesh.Commit();
			return;
		}
		
		StartCoroutine("FadeIn", fadeTime);
	}

	private IEnumerator FadeIn(float fadeTime)
	{
		Color lColor = mvTextMesh.color;
		lColor.a = 0;
		mvTextMesh.color = lColor;
		mvTextMesh.Commit();

		Material mat = mvTextMesh.GetComponent<Renderer>().material;
		SetMaterialAlpha(0,mat);
		
		// Alpha was just set to 0, so speed is 1/fadeTime per second; with fadeTime 0.5 alpha
		// rises by 2 per second and reaches 1 after about half a second.
		float speed = (1.0f - lColor.a) / fadeTime;
		while (lColor.a < 1.0f) {
			
			lColor.a += Time.deltaTime * speed;
			mvTextMesh.color = lColor; 
			mvTextMesh.Commit();
			
			SetMaterialAlpha(lColor.a, mat);
			yield return null;
		}

		lColor.a = 1.0f;
		mvTextMesh.color = lColor;
		mvTextMesh.Commit();

		SetMaterialAlpha(1.0f, mat);
	}

	protected void _Hide(float fadeTime)
	{
		if ( fadeTime <= 0.0f ) {
			Color lColor = mvTextMesh.color;
			lColor.a = 0;
			mvTextMesh.color = lColor;
			mvTextMesh.Commit();

			GetComponent<Renderer>().enabled = false;
			return;
	    }
	    
		StartCoroutine("FadeOut", fadeTime);
    }

	private IEnumerator FadeOut(float fadeTime)
	{

		Color lColor = mvTextMesh.color;
		lColor.a = 1;
		mvTextMesh.color = lColor;
		mvTextMesh.Commit();
		
		Material mat = mvTextMesh.GetComponent<Renderer>().material;

		// Starting from alpha 1, speed is -1/fadeTime, so the loop ends once alpha drops to 0 or
		// below.
		float speed = (0.0f - lColor.a) / fadeTime;
		while (lColor.a > 0.0f) {
			
			lColor.a += Time.deltaTime * speed;
			mvTextMesh.color = lColor; 
			mvTextMesh.Commit();
			
			SetMaterialAlpha(lColor.a, mat);
			yield return null;
		}

		lColor.a = 0.0f;
		mvTextMesh.color = lColor;
		mvTextMesh.Commit();

		mvTextMesh.GetComponent<Renderer>().enabled = false;

		// Material alpha is reset to 1 one frame after the renderer is hidden, so the change is
		// never seen and a later instant Show starts opaque.
		yield return null;

		SetMaterialAlpha(1.0f, mat);
    }
    
    private void SetMaterialAlpha(float alpha, Material material)
    {
		Color matColor = material.GetColor("Color");
		matColor.a = alpha;
		material.SetColor("Color", matColor);
    }
}
