using System.Collections.Generic;

/// <summary>
/// The callbacks of AnimationMux switches still playing; RemoveAll forgets them on level change so
/// none fires into the next scene.
/// </summary>
public static class AnimationMuxCallback
{
	private static Dictionary<AnimationMux, AnimationMux.Callback> sCallbacks = new Dictionary<AnimationMux, AnimationMux.Callback>();

	public static void Set( AnimationMux mux, AnimationMux.Callback callback )
	{
		if( callback == null )
		{
			sCallbacks.Remove( mux );
			return;
		}

		sCallbacks[ mux ] = callback;
	}

	/// <summary>
	/// Calls the switch's callback once, if it still has one.
	/// </summary>
	public static void Call( AnimationMux mux )
	{
		AnimationMux.Callback callback;
		if( !sCallbacks.TryGetValue( mux, out callback ) )
		{
			return;
		}

		sCallbacks.Remove( mux );
		callback();
	}

	public static void RemoveAll()
	{
		sCallbacks.Clear();
	}
}
