using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cinematic where Murray walks to mEndPoint while his walk sprite grows, so he seems to come
/// closer.
/// </summary>
public class MurraySalePasillo : MonoBehaviour {
	
	public Vector3				mEndPoint;
	public float 				mSpeed;
	public float 				mAcceleration;
	public float				mScaleSpeed; //En realidad la tasa de crecimiento, ya que no es en unidades por segundo
	public NPC					mMurray;
	public tk2dAnimatedSprite 	mWalkSprite;
	
	MultiplexedAnimation.Callback 	mvCallback = null;

	public void SalirPasillo( MessageInfo.MessageParameters parameters )
	{
		//Se guarda el callback y se ejecuta la rutina cinemática
		mvCallback = parameters.mCallback;
		// Started by string name, so renaming the coroutine method needs this string changed too.
		StartCoroutine("SalirPasilloCoroutine");
	}
	
	IEnumerator SalirPasilloCoroutine()
	{
		//Oculta a Murray y prepara la animación
		mMurray.SetStatus(false);
		mMurray.SetVisibility(false);
		mWalkSprite.gameObject.SetActive(true);
		mWalkSprite.GetComponent<Renderer>().enabled = true;

		ObjectMovement om = new ObjectMovement(mWalkSprite.transform, mEndPoint, mSpeed, mAcceleration, false);

		float startTime = Time.time;
		// tmpScale is overwritten on every loop pass before use.
		float tmpScale = mWalkSprite.transform.localScale.x;
		float startScale = mWalkSprite.transform.localScale.x;
		
		//Inicia animación y sonidos de la misma
		mWalkSprite.Play();
		SoundReference.Play("PasosMurray");

		//Empieza a andar y a crecer
		while (om.Update())
		{
			// Linear growth from the starting x scale. For example, startScale 1, mScaleSpeed 0.2
			// and 2.5 s elapsed give 1.5. Y uses the same value, so the sprite must start with
			// equal x and y scale or it will jump on the first frame.
			tmpScale = startScale + (Time.time - startTime)*mScaleSpeed;
			mWalkSprite.transform.localScale = new Vector3(tmpScale, tmpScale, 1);
			yield return null;
		}
		
		//Deja de andar y borra el walk sprite
		SoundReference.Stop("PasosMurray");
		mWalkSprite.GetComponent<Renderer>().enabled = false;
		mWalkSprite.gameObject.SetActive(false);
		mvCallback();
	}
	
	void OnDrawGizmosSelected()
	{
		// The 50 radius is only the editor marker size for the end point.
		Gizmos.DrawWireSphere(mEndPoint, 50);
		
		if (mMurray == null)
			return;

		Gizmos.DrawLine(mMurray.transform.position, mEndPoint);
	}

}
