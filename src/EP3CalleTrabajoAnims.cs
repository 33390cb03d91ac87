/*
 * Moves a worker between three zones (painting, head-turn and NPC). The head-turn zone is shown
 * while a sprite plays a clip, either forward or with "Inv" appended, and the target zone is
 * revealed when the clip completes. The message callback waits in a shared field between the two
 * calls, so only one transition can be pending at a time.
 */
using UnityEngine;

public class EP3CalleTrabajoAnims : MonoBehaviour 
{
	public tk2dAnimatedSprite mWorkerRotateSprite;

	private MultiplexedAnimation.Callback mvCallback;


	public string mWorkerPainting = "Bob - Obrero_3";
	public string mWorkerHeadRotate = "ObreroGiroCalle3";
	public string mWorkerNPC = "Bob - Obrero_NPC3";

	public string mAnimation = "ObreroNPCGirarCabeza";
	
	public void ChangeToNPC(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		ShowZone(1);

		mWorkerRotateSprite.Play(mAnimation);

		mWorkerRotateSprite.animationCompleteDelegate = CompleteAnimationNPC;
	}

	public void CompleteAnimationNPC(tk2dAnimatedSprite sprite, int id)
	{
		ShowZone(2);

		mvCallback();

		mvCallback = null;
	}

	public void ChangeToAnim(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		ShowZone(1);

		mWorkerRotateSprite.Play(mAnimation + "Inv");

		mWorkerRotateSprite.animationCompleteDelegate = CompleteAnimationAn;
	}

	public void CompleteAnimationAn(tk2dAnimatedSprite sprite, int id)
	{
		ShowZone(0);

		mvCallback();

		mvCallback = null;
	}

	/// <summary>
	/// Visibility follows id: 0 shows painting, 1 shows head-turn and 2 shows NPC, while any other
	/// id hides all three. Only the painting and NPC zones also get their status toggled.
	/// </summary>
	public void ShowZone(int id)
	{
		IZonesManager.SetZoneVisibility(mWorkerPainting, id == 0);
		IZonesManager.SetZoneStatus(mWorkerPainting, id == 0);

		IZonesManager.SetZoneVisibility(mWorkerHeadRotate, id == 1);

		IZonesManager.SetZoneVisibility(mWorkerNPC, id == 2);
		IZonesManager.SetZoneStatus(mWorkerNPC, id == 2);
	}
}
