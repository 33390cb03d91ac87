/// <summary>
/// A step on the player character. SWITCH_TO_TALK toggles between walking and the talking puppet
/// (facing the event's zone), INVENTORY carries (mBoolean true) or drops (mBoolean false) the
/// inventory object mObjectID, ANIMATION plays a clip of the character by name. mEndWaitSeconds
/// is waited after the step before the chain goes on.
/// </summary>
public class CharacterAction : IAction
{
	public enum Mode
	{
		INVENTORY,
		SWITCH_TO_TALK,
		ANIMATION
	}

	public Mode mMode;
	public bool mBoolean = false;
	public int mObjectID = -1;
	public string mAnimationName = string.Empty;
	public float mEndWaitSeconds = 0.0f;

	public CharacterAction( Mode mode )
	{
		mMode = mode;
	}

	public CharacterAction( string animationName )
	{
		mMode = Mode.ANIMATION;
		mAnimationName = animationName;
	}

	protected override void Run()
	{
		switch( mMode )
		{
		case Mode.SWITCH_TO_TALK:
			CharacterController2D character = CharacterController2D.sInstance;
			if( character == null )
			{
				Done();
				return;
			}
			character.SwitchToTalk( !character.IsInTalkMode(), mpMode, GetZone(), Done );
			break;

		case Mode.INVENTORY:
			if( mBoolean )
			{
				Inventory.GetInstance().CarryObject( mObjectID, Done );
			}
			else
			{
				Inventory.GetInstance().DropObject( mObjectID );
				Done();
			}
			break;

		case Mode.ANIMATION:
			CharacterController2D.sInstance.SetAnimation( mAnimationName, true, Done );
			break;
		}
	}

	public void Done()
	{
		if( mEndWaitSeconds > 0.0f && GameData.sInstance != null )
		{
			GameData.sInstance.RegisterDelayedActionEnd( this, mEndWaitSeconds );
			return;
		}

		OnFinish();
	}
}
