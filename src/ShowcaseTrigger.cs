/*
 * When both "huellaHAL" and "ADNHAL" are set, raises the showcase glass along a straight line
 * toward mDestination. It then hides the showcase zone, enables the "HAL_2" collider, shows the
 * catalogue zone, and plays a line before resuming the caller. Otherwise the caller resumes at
 * once. The editor gizmo draws the target and path.
 */
using System.Collections;

using UnityEngine;

using MessageInfo;

using MessageInfo.Send;



public class ShowcaseTrigger : MonoBehaviour
{
	public Transform mShowcase;
	public Vector3 mDestination = new Vector3(1452, 780, 0);
	public float mSpeed = 100.0f;
	
	
	public void RunGetUpShowcase(MessageParameters parameters)
	{
		if (GameData.IsSetVariable("huellaHAL") && GameData.IsSetVariable("ADNHAL"))
		{
			StartCoroutine("GetUpShowcaseCoroutine", parameters);
		}
		else
		{
			parameters.mCallback();
		}
	}
	
	private IEnumerator GetUpShowcaseCoroutine(MessageParameters parameters)
	{
		AudioSource audioSource = null;
		
		Vector3 originalDirection = mDestination - mShowcase.position;
		originalDirection.z = 0.0f;
		originalDirection.Normalize();
		
		Vector3 tmpDirection = originalDirection;
		
		
		Vector3 startPosition = mShowcase.position;
		
		float startTime = Time.time;
		float elapsedTime = 0.0f;
	
		SoundReference.Play("CRISTAL SUBE");
			
		// Stops once the direction to the target flips against the starting direction, meaning the
		// glass has reached or passed mDestination. The final position can overshoot by up to one
		// frame's travel.
		while   (Vector3.Dot(originalDirection, tmpDirection) >= 0.0f)
		{
			elapsedTime = Time.time - startTime;
			// Position is derived from elapsed time, not by accumulating steps. For example, 200
			// units at mSpeed 100 takes about 2 seconds at any frame rate, and z stays at the
			// start value.
			mShowcase.position = startPosition + mSpeed * elapsedTime * originalDirection;
			
			tmpDirection = mDestination - mShowcase.position;
			tmpDirection.z = 0.0f;
			tmpDirection.Normalize();
			
			yield return null;
		}
		
		IZonesManager.GetIZonesManager().GetZone("vitrina_comics2").SetStatus(false);
		IZonesManager.GetIZonesManager().GetZone("vitrina_comics2").SetVisibility(false);

		IZonesManager.GetIZonesManager().GetZone("HAL_2").GetComponent<Collider>().enabled = true;
		IZonesManager.GetIZonesManager().GetZone("catalogoSuperHotChick").SetStatus(true);
		IZonesManager.GetIZonesManager().GetZone("catalogoSuperHotChick").SetVisibility(true);
		
		Vector2 phraseInfo = DialogAction.ShowPhrase(2263595, true, true, ref audioSource, null, false, false, true, false);
		yield return new WaitForSeconds(phraseInfo.y);
		
		parameters.mCallback();
	}
	
	private void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere(mDestination, 50.0f);
		
		if(mShowcase != null)
		{
			Gizmos.DrawLine(mShowcase.position, mDestination);
		}
	}
}
