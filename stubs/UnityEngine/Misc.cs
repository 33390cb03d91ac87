// Stand-in for the Unity engine's screen, keys, touches, languages, hide flags and WWW (plain, no drawing/physics/sound output).
using System.IO;

namespace UnityEngine
{
	public partial struct Resolution
	{
		private int mWidth;
		private int mHeight;

		public int width { get { return mWidth; } set { mWidth = value; } }
		public int height { get { return mHeight; } set { mHeight = value; } }
	}

	// A 1280x720 window until SetResolution changes it.
	public static partial class Screen
	{
		private static int sWidth = 1280;
		private static int sHeight = 720;
		private static bool sFullScreen;
		private static int sSleepTimeout = -2;

		public static int width { get { return sWidth; } }
		public static int height { get { return sHeight; } }
		public static bool fullScreen { get { return sFullScreen; } set { sFullScreen = value; } }
		public static int sleepTimeout { get { return sSleepTimeout; } set { sSleepTimeout = value; } }

		public static Resolution currentResolution
		{
			get
			{
				Resolution resolution = new Resolution();
				resolution.width = sWidth;
				resolution.height = sHeight;
				return resolution;
			}
		}

		/// <summary>
		/// Takes effect at once in this stub; Unity applies a resolution change only when the
		/// current frame ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			sWidth = width;
			sHeight = height;
			sFullScreen = fullscreen;
		}
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	// Filled in by the host for Input's touches.
	public partial struct Touch
	{
		private Vector2 mPosition;
		private Vector2 mDeltaPosition;
		private TouchPhase mPhase;

		public Vector2 position { get { return mPosition; } set { mPosition = value; } }
		public Vector2 deltaPosition { get { return mDeltaPosition; } set { mDeltaPosition = value; } }
		public TouchPhase phase { get { return mPhase; } set { mPhase = value; } }
	}

	[System.Flags]
	public enum HideFlags
	{
		HideAndDontSave = 61
	}

	public enum KeyCode
	{
		Escape = 27,
		Space = 32,
		Comma = 44,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		A = 97,
		C = 99,
		F = 102,
		I = 105,
		M = 109,
		Q = 113,
		S = 115,
		V = 118,
		X = 120,
		LeftAlt = 308
	}

	public enum SystemLanguage
	{
		English = 10,
		French = 14,
		German = 15,
		Italian = 21,
		Russian = 30,
		Spanish = 34
	}

	// Only local files can be fetched: a "file://" url or a plain path is read at once; there is no network.
	public partial class WWW : System.IDisposable
	{
		private byte[] mBytes = new byte[0];
		private string mError;

		public WWW(string url)
		{
			string path = null;
			if (url.StartsWith("file://"))
				path = url.Substring("file://".Length);
			else if (url.IndexOf("://") < 0)
				path = url;

			if (path == null)
			{
				mError = "no network";
				return;
			}
			try
			{
				mBytes = File.ReadAllBytes(path);
			}
			catch (IOException)
			{
				mError = "Couldn't open file " + path;
			}
			catch (System.UnauthorizedAccessException)
			{
				mError = "Couldn't open file " + path;
			}
		}

		public string error { get { return mError; } }
		public byte[] bytes { get { return mBytes; } }
		public int bytesDownloaded { get { return mBytes.Length; } }

		/// <summary>
		/// Does nothing in this stub; Unity's Dispose aborts a download still under way and frees
		/// its resources.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
