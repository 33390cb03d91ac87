// Stand-in for Steamworks.NET SteamAPI, AppId_t, DllCheck and Packsize: a client that is always present; the ownership restart check stays in force.
namespace Steamworks
{
	public struct AppId_t
	{
		public static readonly AppId_t Invalid = new AppId_t(0x0);

		public uint m_AppId;

		public AppId_t(uint value)
		{
			m_AppId = value;
		}
	}

	public static class SteamAPI
	{
		/// <summary>
		/// A game not started through the client must restart through it: true for any real app id,
		/// false only for AppId_t.Invalid.
		/// </summary>
		public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
		{
			return unOwnAppID.m_AppId != AppId_t.Invalid.m_AppId;
		}

		public static bool Init()
		{
			return true;
		}

		public static void Shutdown()
		{
		}

		public static void RunCallbacks()
		{
		}
	}

	public static class DllCheck
	{
		public static bool Test()
		{
			return true;
		}
	}

	public static class Packsize
	{
		public static bool Test()
		{
			return true;
		}
	}
}
