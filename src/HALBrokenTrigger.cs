/*
 * When the player interacts, takes back one item left in a showcase. Ten item zones are checked;
 * if none is active, the caller resumes straight away. Otherwise a coroutine puts the character in
 * its talk pose and shows a line of dialog, waiting for as long as it lasts. It then plays a
 * back-right pick-up, moves the first active item into the inventory, and disables that item's
 * zone. The caller's callback is stored in mCallback between the start and the end of the
 * coroutine and cleared once invoked.
 */
using System.Collections;

using UnityEngine;

using MessageInfo;

using MessageInfo.Send;

public class HALBrokenTrigger : MonoBehaviour
{
	/// <summary>
	/// Public and set from the message parameters on each call. It is cleared after use so a
	/// finished run cannot resume its caller again.
	/// </summary>
	public MultiplexedAnimation.Callback mCallback;
	
	public void RunPickUpLeftShowcaseItem(MessageParameters parameters)
	{
		mCallback = parameters.mCallback;
		
		// One active item zone out of the ten is enough to start the pick-up. The coroutine tests
		// the same zones in the same order.
		if (IZonesManager.GetIZonesManager().GetZone("catalogoSuperHotChick").GetStatus() || IZonesManager.GetIZonesManager().GetZone("periodico").GetStatus()
		    || IZonesManager.GetIZonesManager().GetZone("martillo").GetStatus() || IZonesManager.GetIZonesManager().GetZone("matarratas").GetStatus()
		    || IZonesManager.GetIZonesManager().GetZone("perritoCaliente").GetStatus() || IZonesManager.GetIZonesManager().GetZone("rotuladorRecargado").GetStatus()
		    || IZonesManager.GetIZonesManager().GetZone("rotuladorSeco").GetStatus() || IZonesManager.GetIZonesManager().GetZone("exintorComics_3").GetStatus()
		    || IZonesManager.GetIZonesManager().GetZone("mandoDistanciaComics_3").GetStatus() || IZonesManager.GetIZonesManager().GetZone("radioRotaComics_3").GetStatus())
		{
			StartCoroutine("PickUpLeftShowcaseItemCoroutine");
		}
		else
		{
			// With nothing to pick up, the caller resumes immediately, with no dialog or
			// animation.
			if(mCallback != null)
			{
				mCallback();
			}
			mCallback = null;
		}
	}
	
	private IEnumerator PickUpLeftShowcaseItemCoroutine()
	{
		AudioSource audioSource = null;

		CharacterController2D.GetCharacter().SwitchToTalk(IEvent.EventMode.TALK, null, null);
		yield return new WaitForSeconds(0.1f);

		// The y component returned by ShowPhrase is used as the wait in seconds, so the pick-up
		// starts only after the line has had its time.
		Vector2 phraseInfo = DialogAction.ShowPhrase(2264409, true, true, ref audioSource, null, false, false);
		yield return new WaitForSeconds(phraseInfo.y);

		CharacterController2D.GetCharacter().SwitchToTalk(IEvent.EventMode.TALK, null, null);
		yield return new WaitForSeconds(0.1f);

		CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_BACK_RIGHT_PICKUP, null, null);
		// The item is handed over 0.5 seconds into the pick-up animation, alongside the grab
		// sound.
		yield return new WaitForSeconds(0.5f);

		SoundReference.Play("Coger");
		// Only the first active zone in this chain is taken. For example, if "periodico" and
		// "martillo" are both active, only object 108 is carried and the hammer zone stays for a
		// later call.
		if (IZonesManager.GetIZonesManager().GetZone("catalogoSuperHotChick").GetStatus())
		{
			// Each branch carries the object id into the inventory, then disables and hides its
			// zone so the same item cannot be taken twice.
			Inventory.GetInstance().CarryObject(205, null);

			IZonesManager.GetIZonesManager().GetZone("catalogoSuperHotChick").SetStatus(false);
			IZonesManager.GetIZonesManager().GetZone("catalogoSuperHotChick").SetVisibility(false);
		}
		else if (IZonesManager.GetIZonesManager().GetZone("periodico").GetStatus())
		{
			Inventory.GetInstance().CarryObject(108, null);

			IZonesManager.GetIZonesManager().GetZone("periodico").SetStatus(false);
			IZonesManager.GetIZonesManager().GetZone("periodico").SetVisibility(false);
		}
		else if (IZonesManager.GetIZonesManager().GetZone("martillo").GetStatus())
		{
			Inventory.GetInstance().CarryObject(112, null);

			IZonesManager.GetIZonesManager().GetZone("martillo").SetStatus(false);
			IZonesManager.GetIZonesManager().GetZone("martillo").SetVisibility(false);
		}
		else if (IZonesManager.GetIZonesManager().GetZone("matarratas").GetStatus())
		{
			Inventory.GetInstance().CarryObject(284, null);

			IZonesManager.GetIZonesManager().GetZone("matarratas").SetStatus(false);
			IZonesManager.GetIZonesManager().GetZone("matarratas").SetVisibility(false);
		}
		else if (IZonesManager.GetIZonesManager().GetZone("perritoCaliente").GetStatus())
		{
			Inventory.GetInstance().CarryObject(191, null);

			IZonesManager.GetIZonesManager().GetZone("perritoCaliente").SetStatus(false);
			IZonesManager.GetIZonesManager().GetZone("perritoCaliente").SetVisibility(false);
		}
		else if (IZonesManager.GetIZonesManager().GetZone("rotuladorRecargado").GetStatus())
		{
			Inventory.GetInstance().CarryObject(288, null);
			
			IZonesManager.GetIZonesManager().GetZone("rotuladorRecargado").SetStatus(false);
			IZonesManager.GetIZonesManager().GetZone("rotuladorRecargado").SetVisibility(false);
		}
		else if (IZonesManager.GetIZonesManager().GetZone("rotuladorSeco").GetStatus())
		{
			Inventory.GetInstance().CarryObject(113, null);
			
			IZonesManager.GetIZonesManager().GetZone("rotuladorSeco").SetStatus(false);
			IZonesManager.GetIZonesManager().GetZone("rotuladorSeco").SetVisibility(false);
		}
		else if (IZonesManager.GetIZonesManager().GetZone("exintorComics_3").GetStatus())
		{
			Inventory.GetInstance().CarryObject(179, null);

			IZonesManager.GetIZonesManager().GetZone("exintorComics_3").SetStatus(false);
			IZonesManager.GetIZonesManager().GetZone("exintorComics_3").SetVisibility(false);
		}
		else if (IZonesManager.GetIZonesManager().GetZone("mandoDistanciaComics_3").GetStatus())
		{
			Inventory.GetInstance().CarryObject(106, null);
			
			IZonesManager.GetIZonesManager().GetZone("mandoDistanciaComics_3").SetStatus(false);
			IZonesManager.GetIZonesManager().GetZone("mandoDistanciaComics_3").SetVisibility(false);
		}
		else if (IZonesManager.GetIZonesManager().GetZone("radioRotaComics_3").GetStatus())
		{
			Inventory.GetInstance().CarryObject(177, null);

			IZonesManager.GetIZonesManager().GetZone("radioRotaComics_3").SetStatus(false);
			IZonesManager.GetIZonesManager().GetZone("radioRotaComics_3").SetVisibility(false);
		}

		// Waits one frame before resuming the caller.
		yield return null;
		if(mCallback != null)
		{
			mCallback();
		}
		mCallback = null;
	}
}
