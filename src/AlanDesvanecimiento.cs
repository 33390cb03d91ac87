/*
 * Runs two short animated sequences for a scene and reports back through the callback carried in
 * the message parameters once each animation ends. RunAlanSeDesvanece swaps which of the three
 * Robert zones is active and plays the fainting clip. Its completion handler sets the AlanTumbado
 * variable, swaps the fainted zone for the KO zone and then resumes the caller. DoctorEvent reads
 * that variable to decide whether a stored event runs after its own caller is answered.
 * AlanSacaMovil follows the same pattern but keeps its callback in a separate field, so the two
 * sequences never overwrite each other's pending callback.
 */
using UnityEngine;

public class AlanDesvanecimiento : MonoBehaviour {

	public tk2dAnimatedSprite AlanSeDesvanece;
	public tk2dAnimatedSprite AlanKOAnimation;
	public InteractiveZone AlanDesvanecimientoIZone;
	public InteractiveZone AlanKO;
	public tk2dAnimatedSprite RobertSacaMovil;

	private MultiplexedAnimation.Callback mCallback;
	/// <summary>
	/// Pending callback of AlanSacaMovil, consumed by AlanSacaMovilComplete.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;

	public void RunAlanSeDesvanece (MessageInfo.MessageParameters parameters)
	{
		mCallback = parameters.mCallback;
		// Robert_3 and Robert_Movil_3 are disabled and Robert_3_2 is enabled, so only that zone is
		// active while the faint plays.
		IZonesManager.SetZoneVisibility("Robert_3",false);
		IZonesManager.SetZoneStatus("Robert_3",false);

		IZonesManager.SetZoneVisibility("Robert_Movil_3",false);
		IZonesManager.SetZoneStatus("Robert_Movil_3",false);


		IZonesManager.SetZoneVisibility("Robert_3_2",true);
		IZonesManager.SetZoneStatus("Robert_3_2",true);


		AlanSeDesvanece.animationCompleteDelegate = CompleteDelegateAlanSeDesvanece;
		AlanSeDesvanece.Play("AlanPierdeConocimiento");
		SoundReference.Play("DesvanecimientoAlan");
	}
	public void CompleteDelegateAlanSeDesvanece(tk2dAnimatedSprite sprite, int id)
	{
		// Detaching first keeps later plays of this sprite from re-entering this handler.
		AlanSeDesvanece.animationCompleteDelegate = null;
		GameData.SetVariable("AlanTumbado");
		AlanDesvanecimientoIZone.SetStatus(false);
		AlanDesvanecimientoIZone.SetVisibility(false);

		AlanKO.SetStatus(true);
		AlanKO.SetVisibility(true);
		AlanKOAnimation.Play();
		MultiplexedAnimation.Callback callback = mCallback;
		// Cleared before the call, so a stray second completion would throw instead of repeating the
		// callback.
		mCallback = null;
		callback();

	}
	public void DoctorEvent(MessageInfo.MessageParameters parameters)
	{
		// The caller's callback runs on both paths. The stored event runs only when AlanTumbado is
		// set, and it is passed no callback, so nothing waits for it.
		if (!GameData.IsSetVariable("AlanTumbado"))
		{
			parameters.mCallback();
			return;
		}


		parameters.mCallback();

		Persistence.GetEvent(701329).ExecuteActions(IEvent.EventMode.NORMAL, null, null);
		
		

	}
	public void AlanSacaMovil(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		IZonesManager.SetZoneVisibility("Robert_3_2",false);
		IZonesManager.SetZoneStatus("Robert_3_2",false);

		IZonesManager.SetZoneVisibility("Robert_Movil_3",false);
		IZonesManager.SetZoneStatus("Robert_Movil_3",false);

		IZonesManager.SetZoneVisibility("Robert_3",false);
		IZonesManager.SetZoneStatus("Robert_3",false);
		// This renderer is on only for the length of the clip; AlanSacaMovilComplete turns it off
		// again.
		RobertSacaMovil.GetComponent<Renderer>().enabled = true;
		RobertSacaMovil.Play();
		RobertSacaMovil.animationCompleteDelegate = AlanSacaMovilComplete;
	}

	public void AlanSacaMovilComplete(tk2dAnimatedSprite sprite, int id)
	{
		RobertSacaMovil.GetComponent<Renderer>().enabled = false;

		// Robert_Movil_3 is enabled only after the clip ends, which leaves all three Robert zones
		// off while it plays.
		IZonesManager.SetZoneVisibility("Robert_Movil_3",true);
		IZonesManager.SetZoneStatus("Robert_Movil_3",true);
		mvCallback();

	}
	public void Test(MessageInfo.MessageParameters parameters)
	{
		Debug.Log("asdf");
	}

}
