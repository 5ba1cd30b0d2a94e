/*
 * Plays level 1 with scripted input to check the world's behaviours: riding the bike, the camera's
 * follow, zoom, shake and bloom, the fries pickup, the fade screen, explosion bursts, SinMovement
 * bobbing and the rippling water mesh. Each test begins with Game.Load, so seed, input and event
 * log start fresh, and results are read from transforms, component fields and logged events.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class WorldTests
{
	[Fact]
	public void CNearTheBikeRidesItWithSpinningWheelsAndAWheelie()
	{
		Game.Load(1);
		Transform bmx = Game.Find("bmx").transform, graphics = bmx.FindChild("graphics");
		// Twenty frames walking up reach the bike and five idle frames stop the player before a
		// single frame of C mounts it.
		Game.Run(20, KeyCode.UpArrow);
		Game.Run(5);
		Game.Run(1, KeyCode.C);
		Assert.True(GameManager.playerScript.onBmx);
		Vector3 start = bmx.position;
		Game.Run(60, KeyCode.RightArrow);
		Assert.True(bmx.position.x > start.x + 3);
		// While riding, the bike stays at a height of 0.3 to two decimals, the player sits within
		// 0.5 of a point 0.4 above the seat, and the left pedal follows the leg's current
		// position.
		Assert.Equal(0.3f, bmx.position.y, 2);
		Vector3 seat = graphics.FindChild("zadel").position + new Vector3(0, 0.4f, 0);
		Assert.True(Vector3.Distance(seat, GameManager.player.position) < 0.5f);
		Assert.True(Vector3.Distance(graphics.FindChild("bmxSpin").FindChild("trapperL").position, GameManager.playerScript.legCurPosL) < 0.5f);
		Assert.NotEqual(0, graphics.FindChild("wheelBack").localRotation.eulerAngles.y);
		float tilt = graphics.localRotation.eulerAngles.z;
		// Holding Space while riding tilts the graphics by more than 10 degrees about z.
		Game.Run(60, KeyCode.RightArrow, KeyCode.Space);
		Assert.True(graphics.localRotation.eulerAngles.z > tilt + 10);
		Game.Run(1);
		Game.Run(1, KeyCode.C);
		Assert.False(GameManager.playerScript.onBmx);
	}

	[Fact]
	public void CFarFromTheBikeDoesNothing()
	{
		Game.Load(1);
		// At the spawn point the bike is out of reach, so C changes nothing.
		Game.Run(1, KeyCode.C);
		Assert.False(GameManager.playerScript.onBmx);
	}

	[Fact]
	public void CameraFollowsZoomsWithFireAndShakes()
	{
		Game.Load(1);
		Transform camera = Game.Find("camera").transform;
		BloomOptimized bloom = Game.Get<BloomOptimized>("camera");
		// After 600 frames the camera has settled above the player (y above 3) and behind it (z
		// below -3).
		Game.Run(600);
		Vector3 offset = camera.position - GameManager.player.position;
		Assert.True(offset.y > 3 && offset.z < -3);
		// Holding Z for 120 frames brings the camera at least 0.5 closer to the player.
		Game.Run(120, KeyCode.Z);
		Assert.True((camera.position - GameManager.player.position).magnitude < offset.magnitude - 0.5f);
		Game.Run(300);
		// After a long rest, one frame's drift is the baseline; one frame during a shake of 6 must
		// move the camera more than ten times that. Bloom rises above 0.3 and falls back under
		// 0.05 within 300 frames.
		Vector3 still = camera.position;
		Game.Run(1);
		float drift = Vector3.Distance(still, camera.position);
		CameraScript.Screenshake(6);
		Game.Run(2);
		Vector3 shaken = camera.position;
		Game.Run(1);
		Assert.True(Vector3.Distance(shaken, camera.position) > 10 * drift);
		Assert.True(bloom.intensity > 0.3f);
		Game.Run(300);
		Assert.True(bloom.intensity < 0.05f);
	}

	[Fact]
	public void FriesBobAndGetCollectedWithinReach()
	{
		Game.Load(1);
		Frietje fries = Game.Get<Frietje>("frietje");
		Transform graphics = fries.transform.FindChild("graphics");
		// Walking left and up for 30 frames reaches the fries, which log their sound exactly once,
		// swell past 1.1 in scale, take collectCol's green, and are destroyed once within 30 more
		// frames.
		Game.Run(30, KeyCode.LeftArrow, KeyCode.UpArrow);
		Assert.Equal(1, Game.Count("sound frietje"));
		Game.Run(5);
		Assert.True(graphics.localScale.x > 1.1f);
		Assert.Equal(fries.collectCol.g, graphics.GetComponent<Renderer>().material.color.g, 3);
		Game.Run(30);
		Assert.Equal(1, Game.Count("destroy frietje"));
	}

	[Fact]
	public void FriesOutOfReachStay()
	{
		Game.Load(1);
		Transform fries = Game.Find("frietje").transform;
		// Left alone, the fries still spin about y but make no sound and are not removed.
		Game.Run(100);
		Assert.NotEqual(0, fries.rotation.eulerAngles.y);
		Assert.Equal(0, Game.Count("sound frietje"));
		Assert.NotNull(Game.Find("frietje"));
	}

	[Fact]
	public void ScreenFadeHoldsThenEasesAndGoes()
	{
		Game.Load(1);
		FadeScreen fade = Game.Get<FadeScreen>("fade");
		Renderer screen = fade.GetComponent<Renderer>();
		// The fade holds its start alpha for 120 frames, is under 0.3 by frame 150, and is
		// destroyed exactly on frame 151.
		Game.Run(120);
		Assert.Equal(fade.startCol.a, screen.material.color.a);
		Game.Run(30);
		Assert.True(screen.material.color.a < 0.3f);
		Assert.Equal(0, Game.Count("destroy fade"));
		Game.Run(1);
		Assert.Equal(1, Game.Count("destroy fade"));
	}

	[Fact]
	public void BurstsPlayAnExplosionAndRemoveThemselves()
	{
		Game.Load(1);
		// The sound is logged on creation, before any step; the burst survives 119 frames and is
		// gone by frame 121.
		Object.Instantiate(Resources.Load("Prefabs/Particles/fireExplosion2"), Vector3.zero, Quaternion.identity);
		Assert.Equal(1, Game.Count("sound explosion"));
		Game.Run(119);
		Assert.Equal(0, Game.Count("destroy fireExplosion2"));
		Game.Run(2);
		Assert.Equal(1, Game.Count("destroy fireExplosion2"));
	}

	[Fact]
	public void SinMovementBobsAroundItsStartOrToOneSide()
	{
		Game.Load(1);
		SinMovement buoy = Game.Get<SinMovement>("buoy");
		// low starts at 1 and high at -1, so each Clamp keeps a running minimum or maximum: with y
		// = 0.02, Clamp(0.02, -1, 1) gives 0.02 for low and Clamp(0.02, -1, 1) gives 0.02 for
		// high.
		float low = 1, high = -1;
		for (int i = 0; i < 200; i++)
		{
			Game.Run(1);
			low = Mathf.Clamp(buoy.transform.position.y, -1, low);
			high = Mathf.Clamp(buoy.transform.position.y, high, 1);
		}
		Assert.True(low < -0.015f && high > 0.015f && high < 0.021f);
		Assert.Equal(5, buoy.transform.position.x);
		// With oneDirY set, the buoy must never dip below 0 over 200 frames.
		buoy.oneDirY = true;
		for (int i = 0; i < 200; i++)
		{
			Game.Run(1);
			Assert.True(buoy.transform.position.y >= 0);
		}
	}

	[Fact]
	public void WaveGenRipplesTheWaterFromItsFirstShape()
	{
		Game.Load(1);
		Mesh mesh = Game.Get<MeshFilter>("water").mesh;
		// The snapshots are taken before any step, after one frame and after 31 frames. Vertex 5
		// must move between the last two, every x must stay as it was, and every height must stay
		// within -0.1 to 1.1 of the flat shape.
		Vector3[] flat = mesh.vertices;
		Game.Run(1);
		Vector3[] first = mesh.vertices;
		Game.Run(30);
		Vector3[] later = mesh.vertices;
		Assert.NotEqual(first[5].y, later[5].y);
		for (int i = 0; i < flat.Length; i++)
		{
			Assert.Equal(flat[i].x, later[i].x);
			Assert.InRange(later[i].y - flat[i].y, -0.1f, 1.1f);
		}
		// At least one normal must lean away from straight up, which shows the normals follow the
		// rippled shape.
		Assert.Contains(mesh.normals, n => n.y < 0.999f);
	}
}
