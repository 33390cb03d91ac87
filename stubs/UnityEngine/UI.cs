// Stand-in for the Unity engine's UI text and scene manager (plain, no drawing/physics/sound output).

namespace UnityEngine.UI
{
	public partial class Text : Behaviour
	{
		private string mText = "";

		public Text()
		{
		}

		public string text { get { return mText; } set { mText = value; } }
	}
}

namespace UnityEngine.SceneManagement
{
	public partial struct Scene
	{
		private int mBuildIndex;

		internal Scene(int buildIndex)
		{
			mBuildIndex = buildIndex;
		}

		public int buildIndex { get { return mBuildIndex; } }
	}

	public static partial class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex)
		{
			Application.LoadLevel(sceneBuildIndex);
		}

		public static Scene GetActiveScene()
		{
			return new Scene(Application.loadedLevel);
		}
	}
}
