/*
 * Plays the garden cutscenes with tk2d sprites: a cat jumping onto an apple and looping there, the
 * cat hissing, Randal hosing it away, a tap that pressurises a hose, and a branch pulled down with
 * a hook. Each public entry method stores the callback from its parameters in mvCallback, swaps
 * which renderers are enabled (often hiding the player for a dedicated sprite), then wires
 * frame-event and completion delegates. Event handlers play sounds and toggle zones at marked
 * frames; the completion handler restores the scene and calls mvCallback so the caller can
 * continue.
 */
using System.Collections;
using UnityEngine;

public class Huerto2Anims : MonoBehaviour
{
	public tk2dAnimatedSprite mGatoSalto;
	public tk2dAnimatedSprite mGatoBufidoDerecha;
	public tk2dAnimatedSprite mGatoBucle;
	public tk2dSprite mManzanaStatic;
	public tk2dSprite mManzanaDerechaStatic;
	public tk2dAnimatedSprite mRegarSprite;
	public tk2dAnimatedSprite mGatoHuirSprite;
	public tk2dAnimatedSprite mRandalGrifo;
	public tk2dAnimatedSprite mRandalManguera;
	public tk2dAnimatedSprite mRandalRama;
	public tk2dAnimatedSprite mRama;
	public tk2dAnimatedSprite mArbol;
	public tk2dAnimatedSprite mArbolAnim;
	public InteractiveZone mMangueraConPresion;

	/// <summary>
	/// Where the player is placed after the branch sequence, and where they then walk to.
	/// </summary>
	public Vector3 mRandalAfterBranchPosition = Vector3.zero;
	public Vector3 mRandalAfterBranchDestination = Vector3.zero;
	/// <summary>
	/// Set by each entry method and called by that sequence's completion handler, so it must be
	/// assigned before that handler runs.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;




	/// <summary>
	/// Disables and hides the cat and branch zones, shows the jump sprite in place of mArbolAnim
	/// and plays the jump clip; GatoComplete then hands over to the loop.
	/// </summary>
	public void GatoManzana(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		IZonesManager.SetZoneStatus("gato_6", false);
		IZonesManager.SetZoneVisibility("gato_6", false);
		mGatoSalto.GetComponent<Renderer>().enabled = true;
		mArbolAnim.GetComponent<Renderer>().enabled = false;
		IZonesManager.SetZoneStatus("ramaArbol2_6", false);
		IZonesManager.SetZoneVisibility("ramaArbol2_6", false);

		mGatoSalto.animationCompleteDelegate = GatoComplete;
		mGatoSalto.animationEventDelegate = GatoEvent;
		mGatoSalto.Play("GatoManzanaSalto");
	}

	/// <summary>
	/// The numbered events reuse the same sounds: salto* plays SaltoGato, cae* plays GatoCae,
	/// golpe* plays GatoGolpeManzana. mGatoBucle also gets this handler, so the looping cat keeps
	/// its sounds.
	/// </summary>
	public void GatoEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{

		if (frame.eventInfo.Equals("salto"))
		{
			SoundReference.Play("SaltoGato");
		}
		else if (frame.eventInfo.Equals("cae"))
		{
			SoundReference.Play("GatoCae");
		}
		else if (frame.eventInfo.Equals("salto2"))
		{
			SoundReference.Play("SaltoGato");
		}
		else if (frame.eventInfo.Equals("cae2"))
		{
			SoundReference.Play("GatoCae");
		}
		else if (frame.eventInfo.Equals("golpe1"))
		{
			SoundReference.Play("GatoGolpeManzana");
		}
		else if (frame.eventInfo.Equals("salto3"))
		{
			SoundReference.Play("SaltoGato");
		}
		else if (frame.eventInfo.Equals("cae3"))
		{
			SoundReference.Play("GatoCae");
		}
		else if (frame.eventInfo.Equals("golpe2"))
		{
			SoundReference.Play("GatoGolpeManzana");
		}
		else if (frame.eventInfo.Equals("salto4"))
		{
			SoundReference.Play("SaltoGato");
		}
		else if (frame.eventInfo.Equals("cae4"))
		{
			SoundReference.Play("GatoCae");
		}
	}

	/// <summary>
	/// Records GatoManzana, turns forbidden area 0 off and area 1 on, and swaps the one-shot jump
	/// sprite for the loop before calling back.
	/// </summary>
	public void GatoComplete(tk2dAnimatedSprite sprite, int id)
	{
		GameData.SetVariable("GatoManzana");

		ForbiddenAreasManager.sInstance.ChangeAreaStatus(0, false);
		ForbiddenAreasManager.sInstance.ChangeAreaStatus(1, true);

		mGatoSalto.GetComponent<Renderer>().enabled = false;
		mGatoBucle.GetComponent<Renderer>().enabled = true;

		mGatoBucle.animationEventDelegate = GatoEvent;
		mGatoBucle.Play();
		mvCallback();
	}

	public void GatoBufido(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		StartCoroutine("GatoBufidoWait");
	}

	/// <summary>
	/// Chooses a hiss animation from the loop's current frame, computed as elapsed clip seconds
	/// times fps, modulo the frame count. It first waits frame by frame while the loop is in frames
	/// 9–12 or 23–25. Frames 13–21 then play the hiss on mGatoSalto with mManzanaStatic; any other
	/// frame uses the right-facing sprite. Example: 1.2 s at 15 fps in a 30-frame clip gives frame
	/// 18, so the mGatoSalto branch runs.
	/// </summary>
	private IEnumerator GatoBufidoWait()
	{
		// The player's pickup animation starts at once, alongside the wait below.
		CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.LOW_FRONT_LEFT_PICKUP);
		int numFrames = mGatoBucle.CurrentClip.frames.Length;
		int frame = (int)(mGatoBucle.ClipTimeSeconds * mGatoBucle.CurrentClip.fps) % numFrames;
		// && binds tighter than ||, so this reads as frames 9–12 or frames 23–25.
		while (frame > 8 && frame < 13 || (frame > 22 && frame <= 25))
		{
			yield return null;
			frame = (int)(mGatoBucle.ClipTimeSeconds * mGatoBucle.CurrentClip.fps) % numFrames;
		}

		if (frame < 13 || frame > 21)
		{
			mGatoBucle.GetComponent<Renderer>().enabled = false;
			mGatoBucle.Stop();
			mGatoBufidoDerecha.GetComponent<Renderer>().enabled = true;
			mManzanaDerechaStatic.GetComponent<Renderer>().enabled = true;

			mGatoBufidoDerecha.animationCompleteDelegate = BufidoDerechaEnd;
			mGatoBufidoDerecha.animationEventDelegate = BufidoEvents;
			mGatoBufidoDerecha.Play("GatoManzanaBufido");
		}
		else
		{
			mGatoBucle.GetComponent<Renderer>().enabled = false;
			mGatoBucle.Stop();
			mGatoSalto.GetComponent<Renderer>().enabled = true;
			mManzanaStatic.GetComponent<Renderer>().enabled = true;

			mGatoSalto.animationCompleteDelegate = BufidoEnd;
			mGatoSalto.animationEventDelegate = BufidoEvents;
			mGatoSalto.Play("GatoManzanaBufido");
		}
	}

	public void BufidoEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo == "bufido")
		{
			SoundReference.Play("GatoBufido");
		}
	}

	/// <summary>
	/// Brings back the loop and hides the right-facing hiss sprite and its static apple before
	/// calling back.
	/// </summary>
	public void BufidoDerechaEnd(tk2dAnimatedSprite sprite, int id)
	{
		mGatoBucle.GetComponent<Renderer>().enabled = true;
		mGatoBucle.Play();
		mGatoBufidoDerecha.GetComponent<Renderer>().enabled = false;
		mManzanaDerechaStatic.GetComponent<Renderer>().enabled = false;
		mvCallback();
	}

	public void BufidoEnd(tk2dAnimatedSprite sprite, int id)
	{
		mGatoBucle.GetComponent<Renderer>().enabled = true;
		mGatoBucle.Play(1.5f);
		mGatoSalto.GetComponent<Renderer>().enabled = false;
		mManzanaStatic.GetComponent<Renderer>().enabled = false;
		mvCallback();
	}

	public void RegarGato(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		StartCoroutine("WaitForCat");
	}

	/// <summary>
	/// Waits until the loop reaches frames 13–21, then freezes it on frame 15 and hides the player
	/// so mRegarSprite plays the hosing in the player's place.
	/// </summary>
	private IEnumerator WaitForCat()
	{
		int currentCatFrame = (int)(mGatoBucle.ClipTimeSeconds * mGatoBucle.ClipFps) % mGatoBucle.CurrentClip.frames.Length;
		while(currentCatFrame < 13 || currentCatFrame > 21)
		{
			yield return null;
			currentCatFrame = (int)(mGatoBucle.ClipTimeSeconds * mGatoBucle.ClipFps) % mGatoBucle.CurrentClip.frames.Length;
		}

		mGatoBucle.Stop();
		mGatoBucle.SetFrame(15);
		CharacterController2D.GetCharacter().SetRendererStatus(false);

		mRegarSprite.GetComponent<Renderer>().enabled = true;
		mRegarSprite.animationCompleteDelegate = RegarGatoComplete;
		mRegarSprite.animationEventDelegate = RegarGatoEvents;
		mRegarSprite.Play();
	}

	/// <summary>
	/// The hose zone is hidden while Randal holds the hose and shown again when he drops it.
	/// "gatoHuir" removes the cat and cat-with-apple zones, reveals the plain apple zone and starts
	/// the fleeing-cat sprite, whose events go to GatoHuirEvents.
	/// </summary>
	public void RegarGatoEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo == "desapareceManguera")
		{
			SoundReference.Play("Coger");
			IZonesManager.SetZoneVisibility("mangueraPresurizada_6", false);
		}
		else if(frame.eventInfo == "apareceManguera")
		{
			SoundReference.Play("DejarMangueraSuelo");
			IZonesManager.SetZoneVisibility("mangueraPresurizada_6", true);
		}
		else if(frame.eventInfo == "gatoHuir")
		{
			SoundReference.Play("Regar");
			IZonesManager.SetZoneVisibility("gatoManzana_6", false);
			IZonesManager.SetZoneStatus("gatoManzana_6", false);
			IZonesManager.SetZoneVisibility("manzanaConGato_6", false);
			IZonesManager.SetZoneStatus("manzanaConGato_6", false);
			IZonesManager.SetZoneVisibility("manzana_6", true);
			mGatoHuirSprite.GetComponent<Renderer>().enabled = true;
			mGatoHuirSprite.animationEventDelegate = GatoHuirEvents;
			mGatoHuirSprite.Play();
		}
		else if(frame.eventInfo == "finRegar")
		{
			// Ends the watering sound started at "gatoHuir".
			SoundReference.Stop("Regar");
		}
	}

	public void RegarGatoComplete(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		mRegarSprite.GetComponent<Renderer>().enabled = false;
		mvCallback();
	}

	public void GatoHuirEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo.Equals("gatoHuye"))
		{
			SoundReference.Play("RemojonGato");
			SoundReference.Play("GatoSusto");
		}
	}

	public void AbrirGrifo(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandalGrifo.GetComponent<Renderer>().enabled = true;
		mRandalGrifo.Play();
		mRandalGrifo.animationEventDelegate = GrifoEvents;
		mRandalGrifo.animationCompleteDelegate = RandalGrifoEnd;
	}

	/// <summary>
	/// The pressure animation runs only if the mangueraEnganchada2_6 zone is active; otherwise the
	/// tap animation plays through with no hose effect.
	/// </summary>
	public void GrifoEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo == "agua")
		{
			if (IZonesManager.GetIZonesManager().GetZone("mangueraEnganchada2_6").GetStatus())
			{
				IZonesManager.SetZoneVisibility("mangueraEnganchada2_6", false);
				mRandalManguera.GetComponent<Renderer>().enabled = true;
				mRandalManguera.Play("MangueraPresion");
				SoundReference.Play("IncioMangueraPresion");
				mRandalManguera.animationCompleteDelegate = MangueraEnd;
			}
		}
		else if(frame.eventInfo.Equals("abrirGrifo"))
		{
			SoundReference.Play("AbrirValvula");
		}
		else if(frame.eventInfo.Equals("finAbrir"))
		{
			SoundReference.Stop("AbrirValvula");
		}
	}

	/// <summary>
	/// Clears its own completion delegate before switching to the looping clip, so the loop cannot
	/// call this handler again; the pressure sound then keeps playing.
	/// </summary>
	public void MangueraEnd(tk2dAnimatedSprite sprite, int id)
	{
		mRandalManguera.animationCompleteDelegate = null;
		mRandalManguera.Play("MangueraPresionBucle");
		SoundReference.Play("MangueraPresion");
	}

	/// <summary>
	/// Used by both opening and closing the tap: shows the player again, hides the tap sprite and
	/// calls back.
	/// </summary>
	public void RandalGrifoEnd(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		mRandalGrifo.GetComponent<Renderer>().enabled = false;
		mvCallback();
	}

	/// <summary>
	/// Reuses the tap animation with its event handler cleared, so closing plays no water or valve
	/// sounds.
	/// </summary>
	public void CerrarGrifo(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandalGrifo.GetComponent<Renderer>().enabled = true;
		mRandalGrifo.animationEventDelegate = null;
		mRandalGrifo.Play();
		mRandalGrifo.animationCompleteDelegate = RandalGrifoEnd;
	}

	public void TirarRama(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandalRama.GetComponent<Renderer>().enabled = true;
		mRandalRama.animationEventDelegate = RamaEvents;
		mRandalRama.animationCompleteDelegate = RandalRamaComplete;
		mRandalRama.Play();
	}

	/// <summary>
	/// "ramaGancho" starts the hook clip on the branch sprite. "ramaCaer" hides the static tree and
	/// plays the falling-branch tree animation, which ArbolEnd follows up.
	/// </summary>
	public void RamaEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo == "ramaGancho")
		{
			mRama.animationEventDelegate = RamaRamaEvents;
			mRama.Play("RamaRamaGancho");
		}
		else if(frame.eventInfo == "ramaCaer")
		{
			mRama.animationEventDelegate = RamaRamaCaerEvents;
			mRama.Play("RamaRamaCaer");
			mArbolAnim.Play("RamaArbol");
			mArbolAnim.GetComponent<Renderer>().enabled = true;
			SoundReference.Play("CrujidoArbol");
			SoundReference.Play("RandalCaer");

			mArbolAnim.animationCompleteDelegate = ArbolEnd;
			mArbol.GetComponent<Renderer>().enabled = false;
		}
		else if(frame.eventInfo.Equals("lanzarGancho"))
		{
			SoundReference.Play("LanzamientoCuerda");
		}
		else if(frame.eventInfo.Equals("esfuerzoRandal"))
		{
			SoundReference.Play("EsfuerzoRandal");
		}
		else if(frame.eventInfo.Equals("golpeRandal"))
		{
			SoundReference.Play("RandalGolpeSuelo");
			SoundReference.Play("RandalQuejido");
		}
	}

	public void RamaRamaEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo.Equals("ganchoAgarra"))
		{
			SoundReference.Play("CuerdaEngancha");
		}
		else if(frame.eventInfo.Equals("ganchoAgarra2"))
		{
			SoundReference.Play("GanchoEngancha");
		}
	}

	public void RamaRamaCaerEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo.Equals("romperRama"))
		{
			SoundReference.Play("RamaSeRompe");
		}
		else if(frame.eventInfo.Equals("elementosCaen"))
		{
			SoundReference.Play("CaeRama");
			SoundReference.Play("CaeNido");
			SoundReference.Play("CaeManzana");
		}
		else if(frame.eventInfo.Equals("nidoSuelo"))
		{
			SoundReference.Play("NidoSuelo");
		}
		else if(frame.eventInfo.Equals("golpeRama"))
		{
			SoundReference.Play("RamaSuelo");
		}
		else if(frame.eventInfo.Equals("golpeManzana"))
		{
			SoundReference.Play("GolpeManzana");
		}
		else if(frame.eventInfo.Equals("rebote1"))
		{
			SoundReference.Play("ManzanaRebote");
		}
		else if(frame.eventInfo.Equals("rebote2"))
		{
			SoundReference.Play("ManzanaRebote");
		}
	}

	/// <summary>
	/// Stops the creaking started at "ramaCaer" and shows the static tree again; mArbolAnim is not
	/// hidden here.
	/// </summary>
	public void ArbolEnd(tk2dAnimatedSprite sprite, int id)
	{
		SoundReference.Stop("CrujidoArbol");
		mArbol.GetComponent<Renderer>().enabled = true;
	}

	/// <summary>
	/// The portal zone stays disabled while the player walks from mRandalAfterBranchPosition to
	/// mRandalAfterBranchDestination, and ReachTargetPosition re-enables it.
	/// </summary>
	public void RandalRamaComplete(tk2dAnimatedSprite sprite, int id)
	{
		IZonesManager.SetZoneStatus("portal_huerto_patioa_6", false);

		CharacterController2D.GetCharacter().SetPosition(mRandalAfterBranchPosition);

		CharacterController2D.GetCharacter().SetRendererStatus(true);
		mRandalRama.GetComponent<Renderer>().enabled = false;

		IZonesManager.SetZoneVisibility("ramaDeArbolCaida_6", true);
		IZonesManager.SetZoneStatus("ramaDeArbolCaida_6", true);

		CharacterController2D.GetCharacter().ForceDestination(mRandalAfterBranchDestination, false, false, ReachTargetPosition);
	}

	/// <summary>
	/// Runs whether or not the walk was cancelled, so the portal is re-enabled and the caller is
	/// called back either way.
	/// </summary>
	public void ReachTargetPosition(bool cancelled)
	{
		IZonesManager.SetZoneStatus("portal_huerto_patioa_6", true);
		mvCallback();
	}

	/// <summary>
	/// Restores effects that depend on saved state after a load: the pressure sound if the
	/// pressurised-hose zone is active, and the cat loop with its sounds if its renderer is
	/// enabled. Calls back immediately.
	/// </summary>
	public void RunCheckStartingSounds(MessageInfo.MessageParameters parameters)
	{
		if(mMangueraConPresion.GetStatus())
		{
			SoundReference.Play("MangueraPresion");
		}
		if(mGatoBucle.GetComponent<Renderer>().enabled)
		{
			mGatoBucle.animationEventDelegate = GatoEvent;
			mGatoBucle.Play();
		}
		parameters.mCallback();
	}
}
