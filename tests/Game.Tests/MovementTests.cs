/*
 * Each test checks a cutscene motion helper or path measure against numbers worked out by hand,
 * using a fixed frame time so that every frame advances time by a known amount.
 */
using UnityEngine;
using Xunit;

// ObjectMovement and ObjectScale drive the cutscenes' scripted moves; LineHelper measures paths.
public class MovementTests : EngineTest
{
	[Fact]
	public void ObjectMovementAcceleratesAndStopsAtItsDestination()
	{
		// With 0.5 s frames, the asserted x of 1 after one frame and 3 after two shows the speed
		// growing each frame rather than staying constant.
		EngineHost.FrameTime = 0.5f;
		Transform t = new GameObject("thief").transform;
		ObjectMovement move = new ObjectMovement(t, new Vector3(10, 0, 0), 1f, 2f);
		EngineHost.Frame();
		Assert.True(move.Update());
		Assert.Equal(1f, t.position.x, 3);
		EngineHost.Frame();
		Assert.True(move.Update());
		Assert.Equal(3f, t.position.x, 3);
		EngineHost.RunFrames(4);
		Assert.False(move.Update());
		Assert.Equal(new Vector3(10, 0, 0), t.position);
	}

	[Fact]
	public void ObjectScaleAcceleratesTowardsASmallerScale()
	{
		EngineHost.FrameTime = 0.5f;
		Transform t = new GameObject("prop").transform;
		ObjectScale scale = new ObjectScale(t, 0.1f, 0.2f, 0.4f);
		EngineHost.Frame();
		scale.Update();
		// Expected scale: 1 - 0.5 * (0.2 + 0.5 * 0.4) = 0.8 after one half-second frame.
		Assert.Equal(1f - 0.5f * (0.2f + 0.5f * 0.4f), t.localScale.x, 3);
	}

	[Fact]
	public void PointSegmentDistanceIsSquared()
	{
		Vector2 a = new Vector2(0, 0);
		Vector2 b = new Vector2(10, 0);
		// (5,3) projects inside the segment, giving 3² = 9; (13,4) lies past b, so the distance is
		// measured to b: 3² + 4² = 25.
		Assert.Equal(9f, LineHelper.GetPointSegmentSquaredDistance(a, b, new Vector3(5, 3, 0)), 3);
		Assert.Equal(25f, LineHelper.GetPointSegmentSquaredDistance(a, b, new Vector3(13, 4, 0)), 3);
	}
}
