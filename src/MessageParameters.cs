namespace MessageInfo
{
	/// <summary>
	/// What a scene script handler receives from the event engine: the string parameters written
	/// in the event data and the continuation the handler calls when its part is done.
	/// </summary>
	public class MessageParameters
	{
		public string[] mParameters;
		public MultiplexedAnimation.Callback mCallback;

		public MessageParameters()
		{
			mParameters = null;
			mCallback = null;
		}

		public MessageParameters( string[] parameters, MultiplexedAnimation.Callback callback )
		{
			mParameters = parameters;
			mCallback = callback;
		}
	}
}
