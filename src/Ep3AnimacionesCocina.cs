/*
 * Plays the episode 3 kitchen cutscenes: the spray explosion with a flying fork, breaking and
 * opening the window, opening the beers and the spray, and the stalactite strike. Each public
 * entry point takes MessageParameters from the event system and keeps their callback in the single
 * shared mCallback. It then hides the player and plays a tk2d clip whose frame events trigger
 * sounds and zone changes. A completion handler restores the player and invokes mCallback, so a
 * sequence started before the last one ends overwrites the pending callback. Some sequences chain
 * through a coroutine, ForceDestination or a persistent event before they reach the callback.
 */
using UnityEngine;
using System.Collections;

public class Ep3AnimacionesCocina : MonoBehaviour 
{
	public tk2dAnimatedSprite SprayExplosionAnimation;
	public tk2dAnimatedSprite RandalTenedorAnimation;
	public tk2dAnimatedSprite RandalRomperVentanaAnimation;
	public tk2dAnimatedSprite EstalactitaAnimation;

	public tk2dAnimatedSprite mVentanaAnimation;
	public tk2dAnimatedSprite MattBrokenAnimation;
	public tk2dAnimatedSprite mRandalCervezas;
	public tk2dAnimatedSprite mMattAnimation;
	public tk2dAnimatedSprite mRandalSpray;
	public tk2dAnimatedSprite mRandalSpraySuelto;
	
	/// <summary>
	/// Completion callback of whichever sequence started last; every entry point overwrites it.
	/// </summary>
	MultiplexedAnimation.Callback mCallback = null;

	/// <summary>
	/// Fork moved by FlyingFork, first to mTenedorDest1 and then to mTenedorDest2; both targets are
	/// also drawn as editor gizmos.
	/// </summary>
	public Transform mTenedor = null;
	public Vector3 mTenedorDest1 = Vector3.zero;
	public Vector3 mTenedorDest2 = Vector3.zero;

	/// <summary>
	/// Speed gain per second, applied only on the fork's first leg; the second leg uses
	/// mTenedorSpeed unchanged.
	/// </summary>
	public float mAcceleration = 10.0f;
	public float mTenedorSpeed = 800.0f;

	public tk2dAnimatedSprite mEstalactita;
	public tk2dAnimatedSprite mRandalEstalactita;

	/// <summary>
	/// Zone pair swapped when Matt's breaking clip ends: the frozen one is disabled and hidden, the
	/// broken one enabled and shown.
	/// </summary>
	public InteractiveZone mFrozenMatt;
	public InteractiveZone mFrozenBrokenMatt;

	public void RunSprayExplosionAnimation(MessageInfo.MessageParameters parameters)
	{
		// The callback is invoked at the end of this chain, in ForensicsConversation, after the
		// fork flight, Randal's fork clip and event 7011050.
		mCallback = parameters.mCallback;

		if(SprayExplosionAnimation != null)
		{	
			SprayExplosionAnimation.GetComponent<Renderer>().enabled = true;
			SprayExplosionAnimation.animationEventDelegate = CompleteDelegateSprayExplosionAnimationEvent;
			SprayExplosionAnimation.animationCompleteDelegate = CompleteDelegateSprayExplosionAnimation;
			SprayExplosionAnimation.Play ("ExplosionSpray");
			SoundReference.Play ("GasSaliendo");
		}
	}
	
	/// <summary>
	/// Only hides the explosion sprite; the sequence goes on from the frame event, not from here.
	/// </summary>
	public void CompleteDelegateSprayExplosionAnimation(tk2dAnimatedSprite sprite, int id)
	{
		SprayExplosionAnimation.GetComponent<Renderer>().enabled = false;
		SprayExplosionAnimation.animationCompleteDelegate = null;
	}
	
	public void CompleteDelegateSprayExplosionAnimationEvent( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
	{
		// This frame hands over to the fork sequence. Clearing the event delegate keeps later
		// frames of the clip from firing this again, and the player sprite is swapped for Randal's
		// fork clip.
		if(frame.eventInfo == "explosionSprayFuerte")
		{
			SprayExplosionAnimation.animationEventDelegate = null;
			RandalTenedorAnimation.GetComponent<Renderer>().enabled = true;
			CharacterController2D.GetCharacter().SetRendererStatus(false);
			CharacterController2D.GetCharacter().SetStatus(false);
			RandalTenedorAnimation.Play("TenedorClavado1");
			StartCoroutine ("FlyingFork");
			SoundReference.Stop ("GasSaliendo");
			SoundReference.Play ("ExplosionSpray");
		}
	}
	
	/// <summary>
	/// Moves the fork in two straight legs, one step per frame, toggling the stalactite zones on
	/// reaching the first target, then starts Randal's second fork clip.
	/// </summary>
	IEnumerator FlyingFork()
	{
		mTenedor.GetComponent<Renderer>().enabled = true;
		
		// Zeroing z before normalizing keeps the motion in the sprite plane, so the fork's z stays
		// at its start value.
		Vector3 direction = mTenedorDest1 - mTenedor.position;
		direction.z = 0.0f;
		direction.Normalize();
		
		Vector3 tmpDirection = direction;
		
		float startTime = Time.time;
		float elapsedTime = 0.0f;
		
		Vector3 startPosition = mTenedor.position;
		
		float tmpSpeed = mTenedorSpeed;
		
		// The leg ends once the fork passes the target: the direction still to go then points
		// back, and its dot product with the start direction turns negative.
		while(Vector3.Dot(direction,tmpDirection) >= 0.0f)
		{
			// Position is computed from the start point each frame, not accumulated: distance =
			// elapsed × (speed + acceleration × elapsed). With the defaults, after 0.5 s the fork
			// is 0.5 × 805 = 402.5 units along its path.
			tmpSpeed = mTenedorSpeed + mAcceleration * elapsedTime;
			mTenedor.position = startPosition + direction * elapsedTime * tmpSpeed;
			tmpDirection = mTenedorDest1 - mTenedor.position;
			tmpDirection.z = 0.0f;
			tmpDirection.Normalize();
			yield return null;
			// elapsedTime is updated after the yield, so the first pass leaves the fork at its
			// start point.
			elapsedTime = Time.time - startTime;
		}

		//Play sounds
		SoundReference.Play ("GolpeEstalactita");

		IZonesManager.SetZoneVisibility("estalacticaA_3",false);
		IZonesManager.SetZoneStatus("estalacticaA_3",false);

		IZonesManager.SetZoneVisibility("estalacticaB_3",true);
		IZonesManager.SetZoneStatus("estalacticaB_3",true);

		yield return null;

		SoundReference.Play ("CrujidoEstalactita");

		// Snaps the fork onto the target, since the loop stops on the first frame past it.
		mTenedor.position = mTenedorDest1;
		
		yield return null;
		
		direction = mTenedorDest2 - mTenedor.position;
		direction.z = 0.0f;
		direction.Normalize();
		
		tmpDirection = direction;
		
		startTime = Time.time;
		elapsedTime = 0.0f;
		
		startPosition = mTenedor.position;
		
		Vector3 eulerRotation = mTenedor.rotation.eulerAngles;

		// Tilts the fork to -48 degrees about z for the second leg, keeping its x and y angles.
		eulerRotation.z = -48.0f;
		mTenedor.rotation = Quaternion.Euler(eulerRotation);

		while(Vector3.Dot(direction,tmpDirection) >= 0.0f)
		{
			// Constant speed here, with the same pass-the-target exit test as the first leg.
			mTenedor.position = startPosition + direction * elapsedTime * mTenedorSpeed;
			tmpDirection = mTenedorDest2 - mTenedor.position;
			tmpDirection.z = 0.0f;
			tmpDirection.Normalize();
			yield return null;
			elapsedTime = Time.time - startTime;
		}
		
		mTenedor.GetComponent<Renderer>().enabled = false;

		// Puts the kitchen zones into their post-explosion state; cajonRotoExplosion is only made
		// visible, and its status is not changed.
		IZonesManager.SetZoneVisibility ("boteSprayDestapado", false);
		IZonesManager.SetZoneStatus ("boteSprayDestapado", false);

		IZonesManager.SetZoneVisibility ("cajonRotoExplosion", true);

		IZonesManager.SetZoneStatus ("cajonatascado_2", false);
		IZonesManager.SetZoneVisibility ("cajonatascado_2", false);

		RunTenedorAnimation();
	}
	
	/// <summary>
	/// Plays the second part of Randal's fork clip, which the explosion frame event started with
	/// TenedorClavado1; its completion leads to the conversation with Ned and Ted.
	/// </summary>
	public void RunTenedorAnimation()
	{
		SoundReference.Play ("TenedorClavado");

		RandalTenedorAnimation.animationCompleteDelegate = CompleteDelegateTenedorAnimation;
		RandalTenedorAnimation.animationEventDelegate = EventDelegateTenedorAnimation;


		SoundReference.Play ("GemidoClavarseTenedor");

		RandalTenedorAnimation.Play ("TenedorClavado2");
	}

	public void EventDelegateTenedorAnimation( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
	{
		// Play/Stop sounds depending on the frame event
		if(frame.eventInfo == "sacarTenedor")
		{
			SoundReference.Play ("SacarTenedor");

			SoundReference.Play ("GemidoRandalTenedor");
		}
		else if(frame.eventInfo == "saltitos")
		{
			SoundReference.Play ("RandalDolor1");

			SoundReference.Play ("RopaSaltos");
		}
		else if(frame.eventInfo == "finSaltitos")
		{
			// RopaSaltos runs only between the start and end events of each hopping stretch.
			SoundReference.Stop ("RopaSaltos");
		}
		else if(frame.eventInfo == "saltitos2")
		{
			SoundReference.Play ("RandalDolor2");

			SoundReference.Play ("RopaSaltos");
		}
		else if(frame.eventInfo == "finSaltitos2")
		{
			SoundReference.Stop ("RopaSaltos");
		}
		else if(frame.eventInfo == "dolor1")
		{
			SoundReference.Play ("RandalDolor3");
		}
		else if(frame.eventInfo == "dolor2")
		{
			SoundReference.Play ("RandalDolor4");
		}
		
	}
	/// <summary>
	/// Gives the player back, enables and shows the Ned and Ted zones for the conversation, and
	/// sets the front-left talk direction before deferring the event.
	/// </summary>
	public void CompleteDelegateTenedorAnimation(tk2dAnimatedSprite sprite, int id)
	{
		RandalTenedorAnimation.GetComponent<Renderer>().enabled = false;
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);


		IZonesManager.SetZoneStatus("Ned_Explosion3",true);
		IZonesManager.SetZoneVisibility("Ned_Explosion3",true);
		IZonesManager.SetZoneStatus("Ted_Explosion3",true);
		IZonesManager.SetZoneVisibility("Ted_Explosion3",true);
		
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_LEFT, true);
		
		StartCoroutine ("WaitForTalkDirection");
	}
	
	/// <summary>
	/// Waits one frame, so persistent event 7011050 starts after the talk direction set in
	/// CompleteDelegateTenedorAnimation; ForensicsConversation runs when the event ends.
	/// </summary>
	private IEnumerator WaitForTalkDirection()
	{
		yield return null;
		Persistence.GetEvent(7011050).ExecuteActions(IEvent.EventMode.NORMAL, ForensicsConversation);
	}
	
	/// <summary>
	/// Hides and disables the Ned and Ted zones again, then ends the spray explosion chain; the
	/// cancel flag is not read.
	/// </summary>
	public void ForensicsConversation(bool cancel)
	{
		IZonesManager.SetZoneStatus("Ned_Explosion3",false);
		IZonesManager.SetZoneVisibility("Ned_Explosion3",false);
		IZonesManager.SetZoneStatus("Ted_Explosion3",false);
		IZonesManager.SetZoneVisibility("Ted_Explosion3",false);
		
		mCallback ();
	}
	
	// ------------------ SECUENCIA 3 - ANIMACIONES VENTANA------------------
	
	public void RunRomperVentanaAnimation(MessageInfo.MessageParameters parameters)
	{
		mCallback = parameters.mCallback;
		
		if(RandalRomperVentanaAnimation != null)
		{
			// Activated here and deactivated again in CompleteDelegateRomperVentanaAnimation.
			RandalRomperVentanaAnimation.gameObject.SetActive(true);
			
			RandalRomperVentanaAnimation.GetComponent<Renderer>().enabled = true;
			
			CharacterController2D.GetCharacter().SetRendererStatus(false);
			CharacterController2D.GetCharacter().SetStatus(false);
			
			RandalRomperVentanaAnimation.animationCompleteDelegate = CompleteDelegateRomperVentanaAnimation;
			RandalRomperVentanaAnimation.animationEventDelegate = EventDelegateVentana;
			
			RandalRomperVentanaAnimation.Play ("EstalactitaCristal");
		}
	}
	
	
	public void EventDelegateVentana( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr )
	{
		if (frame.eventInfo == "caeCristal")
		{
			IZonesManager.SetZoneVisibility( "ventanaCirculo_3", true );
		}
		else if (frame.eventInfo == "cristalSuelo")
		{
			IZonesManager.SetZoneVisibility( "ventanaAgujeroCristalesSuelo_3", true );
		}
		else if( frame.eventInfo == "rayaCristal" )
		{
			SoundReference.Play ("ARANAR CRISTAL");
		}
		else if( frame.eventInfo == "caer" )
		{
			SoundReference.Play ("Caer");
		}
		else if( frame.eventInfo.Equals("abrirCerrojo") )
		{
			SoundReference.Play ("AbrirVentana");
		}
	}
	
	public void CompleteDelegateRomperVentanaAnimation(tk2dAnimatedSprite sprite, int id)
	{
		RandalRomperVentanaAnimation.GetComponent<Renderer>().enabled = false;
		RandalRomperVentanaAnimation.gameObject.SetActive(false);
		
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);
		
		// Walks the player to a fixed point by the window; WindowReached carries on the sequence
		// once the move ends.
		CharacterController2D.GetCharacter().ForceDestination(
			new Vector3( 372.555f, -14.134f, 0.0f ), false, false, WindowReached
		);
	}
	
	/// <summary>
	/// Done "Callback", to play Randal window opening animation
	/// </summary>
	/// <param name='cancelled'>
	/// If it has reached destination (not used)
	/// </param>
	public void WindowReached( bool cancelled )
	{
		// To guarantee the transition from the character to the window opening
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		CharacterController2D.GetCharacter().SetStatus(false);
		
		mVentanaAnimation.GetComponent<Renderer>().enabled = true; // Present window opening animation
		mVentanaAnimation.Play();
		
		mVentanaAnimation.animationEventDelegate = OpenWindow;
		
		// The circle zone shown at caeCristal is hidden here, and again in AbrirVentanaComplete,
		// where the hole zone replaces it.
		IZonesManager.SetZoneVisibility ("ventanaCirculo_3", false);
		
		mVentanaAnimation.animationCompleteDelegate = AbrirVentanaComplete;
	}
	
	public void OpenWindow(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr )
	{
		if( frame.eventInfo == "abrirVentana" )
		{
			SoundReference.Play ("SubirVentana");
		}
	}
	
	public void AbrirVentanaComplete(tk2dAnimatedSprite sprite, int id)
	{
		IZonesManager.SetZoneVisibility ("ventanaCirculo_3", false);
		IZonesManager.SetZoneVisibility ("ventanaAgujeroCirculo_3", true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);
		mVentanaAnimation.GetComponent<Renderer>().enabled = false;
		// Ends the window sequence started by RunRomperVentanaAnimation.
		mCallback ();
	}
	
	/// <summary>
	/// Unlike most entry points, the player is only hidden, not disabled, while Randal's beer clip
	/// plays.
	/// </summary>
	public void AbrirCervezas(MessageInfo.MessageParameters parameters)
	{
		mCallback = parameters.mCallback;
		
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mRandalCervezas.animationCompleteDelegate = CervezaAnimationEnd;
		mRandalCervezas.animationEventDelegate = RandalAnimationEvent;
		
		mRandalCervezas.GetComponent<Renderer>().enabled = true;
		mRandalCervezas.Play ("DestaparCervezas");
		
	}
	
	public void RandalAnimationEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr )
	{
		// abroCervezas starts Matt's breaking clip with its own handlers. abroSpray plays the same
		// clip but hooks Matt's frame events to this method and leaves the completion handler as
		// it stands.
		if (frame.eventInfo == "abroCervezas")
		{
			mMattAnimation.animationEventDelegate = TrozosMattCaen;
			mMattAnimation.animationCompleteDelegate = MattBrokenAnimatioEndCallback;
			mMattAnimation.Play ("DestaparMattSpray");
		}
		else if(frame.eventInfo == "abroSpray")
		{
			mMattAnimation.Play("DestaparMattSpray");
			mMattAnimation.animationEventDelegate = RandalAnimationEvent;
		}
		else if(frame.eventInfo == "cervesAbiertas")
		{
			SoundReference.Play ("Abrir botella");
		}
		else if(frame.eventInfo == "sprayAbierto")
		{
			SoundReference.Play ("Abrir spray");
		}
		else if(frame.eventInfo == "mattDestrozo")
		{
			SoundReference.Play ("matt trozo cae");
		}
		
	}
	
	public void TrozosMattCaen(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr )
	{
		if (frame.eventInfo == "narizSuelo")
		{
			SoundReference.Play ("matt trozo cae 1");
		}
		else if (frame.eventInfo == "manoSuelo")
		{
			SoundReference.Play ("matt trozo cae");
		}
		else if (frame.eventInfo == "botaSuelo")
		{
			SoundReference.Play ("matt trozo cae");
		}
	}
	
	/// <summary>
	/// Invokes the callback when Randal's clip ends, whether or not Matt's clip has finished; the
	/// bottle-cap zone is shown first.
	/// </summary>
	public void CervezaAnimationEnd(tk2dAnimatedSprite sprite, int id)
	{
		mRandalCervezas.GetComponent<Renderer>().enabled = false;
		CharacterController2D.GetCharacter().SetRendererStatus(true);

		IZonesManager.SetZoneVisibility("Chapas_cerveza_3",true);
		
		mCallback ();
	}
	
	/// <summary>
	/// Clears its own delegate, so a later play of the clip from abroSpray ends without swapping
	/// the zones again.
	/// </summary>
	private void MattBrokenAnimatioEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mMattAnimation.animationCompleteDelegate = null;
		mMattAnimation.GetComponent<Renderer>().enabled = false;
		
		mFrozenMatt.SetStatus(false);
		mFrozenMatt.SetVisibility(false);
		
		mFrozenBrokenMatt.SetStatus(true);
		mFrozenBrokenMatt.SetVisibility(true);
	}

	/// <summary>
	/// Hides the player without disabling it, as AbrirCervezas does; SprayAnimationEnd then enables
	/// and shows the spray can zone on the floor before invoking mCallback.
	/// </summary>
	public void AbrirSpray(MessageInfo.MessageParameters parameters)
	{
		mCallback = parameters.mCallback;
		
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mRandalSpray.animationEventDelegate = SprayAnimationEvent;
		mRandalSpray.animationCompleteDelegate = SprayAnimationEnd;

		mRandalSpray.GetComponent<Renderer>().enabled = true;
		mRandalSpray.Play ("SopleteSpray");
		
	}

	public void SprayAnimationEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr )
	{
		if (frame.eventInfo == "encenderCerilla")
		{
			SoundReference.Play ("MechaSpray");
		}
		else if (frame.eventInfo == "fogonazo")
		{
			SoundReference.Play ("Fogonazo");
		}
		else if (frame.eventInfo == "fogonazo2")
		{
			SoundReference.Play ("Fogonazo2");
		}
		else if (frame.eventInfo == "golpeSuelo1")
		{
			SoundReference.Play ("GolpeBoteSuelo");
		}
		else if (frame.eventInfo == "golpeSuelo2")
		{
			SoundReference.Play ("GolpeBoteSuelo2");
		}
		else if(frame.eventInfo == "gasSaliendo")
		{
			SoundReference.Play ("GasSaliendo");
		}
		else if(frame.eventInfo == "boteDesliza")
		{
			SoundReference.Play ("DeslizarBoteSuelo");
		}
		else if(frame.eventInfo == "golpePared")
		{
			SoundReference.Play ("GolpeBotePared");
		}
		else if(frame.eventInfo == "golpePared2")
		{
			SoundReference.Play ("GolpeBotePared2");
		}
		else if(frame.eventInfo == "gasSaliendo2")
		{
			// Ends the gas sound started at gasSaliendo and plays its fade-out.
			SoundReference.Stop ("GasSaliendo");
			SoundReference.Play ("GasApagandose");
		}
	}

	public void SprayAnimationEnd(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		IZonesManager.SetZoneStatus("boteSprayDestapadoSuelo",true);
		IZonesManager.SetZoneVisibility("boteSprayDestapadoSuelo",true);
		
		mRandalSpray.GetComponent<Renderer>().enabled = false;
		
		mCallback ();
	}
	
	
	// ---------------- SECUENCIA 3 - ESTALACTITA ---------------
	
	public void RunEstalactita(MessageInfo.MessageParameters parameters)
	{
		// Unlike the other entry points, mCallback is stored after Play rather than before it.
		mRandalEstalactita.gameObject.SetActive(true);
		mRandalEstalactita.GetComponent<Renderer>().enabled = true;
		
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		CharacterController2D.GetCharacter().SetStatus(false);

		mRandalEstalactita.animationEventDelegate = EstalactitaEvent;
		mRandalEstalactita.animationCompleteDelegate = EstalactitaDown;
		mRandalEstalactita.Play();
		mCallback = parameters.mCallback;
	}
	
	/// <summary>
	/// Shared by both stalactite sprites. Randal's clip fires golpeEstalactita, which shows the
	/// falling stalactite and plays it with this same handler, so that sprite's frame events also
	/// arrive here.
	/// </summary>
	public void EstalactitaEvent( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
	{
		if (frame.eventInfo == "golpeEstalactita")
		{
			SoundReference.Play ("GolpeEstalactitaPercha");
			
			IZonesManager.SetZoneVisibility("EstalactitaTocon_3",false);
			IZonesManager.SetZoneVisibility("estalacticaB_3",false);
			mEstalactita.gameObject.SetActive(true);
			mEstalactita.GetComponent<Renderer>().enabled = true;
			mEstalactita.animationCompleteDelegate = EstalactitaEnd;
			mEstalactita.animationEventDelegate = EstalactitaEvent;
			mEstalactita.Play();
			
		}
		else if(frame.eventInfo == "estalactitaSuelo")
		{
			SoundReference.Play ("CaeEstalactita");
		}
		else if(frame.eventInfo == "swoshEstalactita")
		{
			SoundReference.Play ("GolpePercha");
		}
		else if(frame.eventInfo == "sacarPerchaPato")
		{
			SoundReference.Play ("GolpePercha");
		}
		else if(frame.eventInfo == "apagarEstalactita")
		{
			SoundReference.Play("TiemblaEstalactita");
			IZonesManager.SetZoneVisibility("EstalactitaTocon_3",false);
			IZonesManager.SetZoneVisibility("estalacticaB_3",false);
		}
		else if(frame.eventInfo == "apareceBase")
		{
			SoundReference.Stop ("TiemblaEstalactita");
			IZonesManager.SetZoneVisibility("EstalactitaTocon_3",true);
		}
		else if(frame.eventInfo == "cogerEstalactita")
		{
			SoundReference.Play ("Coger");
		}
	}
	
	/// <summary>
	/// Runs when Randal's clip ends. It hides both sprites, including the falling stalactite
	/// whether or not its own clip has finished, then invokes mCallback.
	/// </summary>
	public void EstalactitaDown(tk2dAnimatedSprite sprite, int id)
	{
		mEstalactita.GetComponent<Renderer>().enabled = false;
		mEstalactita.gameObject.SetActive(false);

		mRandalEstalactita.GetComponent<Renderer>().enabled = false;
		mRandalEstalactita.gameObject.SetActive(false);
		
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);

		mCallback ();
	}
	
	/// <summary>
	/// Set as the falling stalactite's completion handler; hiding that sprite is left to
	/// EstalactitaDown.
	/// </summary>
	public void EstalactitaEnd(tk2dAnimatedSprite sprite, int id)
	{
	}

	/// <summary>
	/// While the object is selected in the editor, draws 50-unit wire spheres at both fork targets.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere(mTenedorDest1, 50.0f);
		Gizmos.DrawWireSphere(mTenedorDest2, 50.0f);
	}
}
