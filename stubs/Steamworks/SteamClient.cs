// Stand-in for Steamworks.NET SteamClient and SteamAPIWarningMessageHook_t: the client's warning hook.
using System.Text;

namespace Steamworks
{
	public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

	public static class SteamClient
	{
		/// <summary>
		/// The client here raises no warnings, so the hook is never called.
		/// </summary>
		public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction)
		{
		}
	}
}
