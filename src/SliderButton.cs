using UnityEngine;

/// <summary>
/// Volume slider from 0 to 1. A click sets the volume where the pointer is and dragging follows
/// it; the value goes to the configuration (saved with the rest of the options by WriteConfig)
/// and to the sound that plays now.
/// </summary>
public class SliderButton : MenuButton
{
	public enum ButtonMode
	{
		Music,
		FX,
		Voice
	}

	public ButtonMode mMode = ButtonMode.Music;
	/// <summary>
	/// The knob, a child that moves along local x from mMinX (volume 0) to mMaxX (volume 1).
	/// </summary>
	public Transform mHandle;
	public float mMinX = -100.0f;
	public float mMaxX = 100.0f;

	private bool mvDragging = false;

	public static string GetConfigString(ButtonMode mode)
	{
		switch (mode)
		{
			case ButtonMode.FX:
				return "FXVolume";
			case ButtonMode.Voice:
				return "VoiceVolume";
			default:
				return "MusicVolume";
		}
	}

	public override void Startup()
	{
		base.Startup();
		SetHandle(GameConfiguration.GetFloat(GetConfigString(mMode), 1.0f));
	}

	public override void Execute()
	{
		mvDragging = true;
		SetFromPointer();
	}

	void Update()
	{
		if (!mvDragging)
		{
			return;
		}

		if (InputManager.IsLeftButtonStayingDown(0))
		{
			SetFromPointer();
		}
		else
		{
			mvDragging = false;
		}
	}

	protected void SetFromPointer()
	{
		Camera lCamera = null;
		if (MenuController.GetInstance() != null)
		{
			lCamera = MenuController.GetInstance().GetCamera();
		}
		if (lCamera == null)
		{
			lCamera = Camera.main;
		}
		if (lCamera == null)
		{
			return;
		}

		Vector3 lPointer = lCamera.ScreenToWorldPoint(InputManager.GetMousePosition3());
		float lLocalX = (lPointer.x - transform.position.x) / transform.lossyScale.x;
		SetVolume(Mathf.Clamp01((lLocalX - mMinX) / (mMaxX - mMinX)));
	}

	public void SetVolume(float volume)
	{
		GameConfiguration.SetFloat(GetConfigString(mMode), volume);
		SetHandle(volume);

		// Music and ambient sound share the music slider, as SoundReference.GetVolume reads them.
		SoundReference lReference = SoundReference.GetInstance();
		switch (mMode)
		{
			case ButtonMode.Music:
				if (lReference != null)
				{
					lReference.UpdateVolumes(volume, SoundReference.SourceType.MUSIC);
					lReference.UpdateVolumes(volume, SoundReference.SourceType.AMBIENT);
				}
				else
				{
					SoundSystem.UpdateMenuVolume(volume);
				}
				break;
			case ButtonMode.FX:
				if (lReference != null)
				{
					lReference.UpdateVolumes(volume, SoundReference.SourceType.FX);
				}
				break;
			case ButtonMode.Voice:
				if (lReference != null)
				{
					lReference.UpdateVolumes(volume, SoundReference.SourceType.VOICE);
				}
				break;
		}
	}

	protected void SetHandle(float volume)
	{
		if (mHandle == null)
		{
			return;
		}
		Vector3 lPosition = mHandle.localPosition;
		lPosition.x = Mathf.Lerp(mMinX, mMaxX, volume);
		mHandle.localPosition = lPosition;
	}
}
