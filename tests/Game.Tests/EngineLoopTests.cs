/*
 * Checks the order in which the engine host runs a behaviour's Awake, Start, Update and coroutines
 * over frames of a fixed 0.05 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EngineLoopTests : EngineTest
{
	class Recorder : MonoBehaviour
	{
		public List<string> mEvents = new List<string>();

		void Awake() { mEvents.Add("Awake"); }
		void Start() { mEvents.Add("Start"); StartCoroutine(Waits()); }
		/// <summary>
		/// The cap of six events keeps later frames from adding Updates, so the expected list does
		/// not depend on how many frames run.
		/// </summary>
		void Update() { if (mEvents.Count < 6) mEvents.Add("Update"); }

		IEnumerator Waits()
		{
			mEvents.Add("co:begin");
			yield return new WaitForSeconds(0.1f);
			mEvents.Add("co:after " + Time.time.ToString("0.00"));
			yield return StartCoroutine("Inner");
			mEvents.Add("co:end");
		}

		IEnumerator Inner()
		{
			yield return null;
			mEvents.Add("inner");
		}
	}

	[Fact]
	public void AFrameRunsAwakeStartUpdateAndCoroutinesInOrder()
	{
		EngineHost.FrameTime = 0.05f;
		Recorder r = new GameObject("recorder").AddComponent<Recorder>();
		// Awake has run by the time AddComponent returns; Start waits for the first frame.
		Assert.Equal(new[] { "Awake" }, r.mEvents);
		EngineHost.RunFrames(6);
		// Three Updates fill the list to six; the 0.1 s wait ends with Time.time at 0.15, and
		// co:end waits for Inner's extra frame.
		Assert.Equal(new[] { "Awake", "Start", "co:begin", "Update", "Update", "Update", "co:after 0.15", "inner", "co:end" }, r.mEvents.ToArray());
	}
}
