/*
 * Loads level 1 through the Game helper, runs it for a given number of frames with keys or axis
 * values held, and checks the bird's walking, head turning and fire breathing and the spawned
 * actors' placement, falling and fleeing. Results are read from transforms and components and from
 * the event lines that Game.Count and Game.events expose, such as the "sound <clip>" lines the
 * audio stub reports. Each test starts with Game.Load(1), so no state carries over between tests.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class BirdTests
{
	/// <summary>
	/// Reloads the level on every call, so each result is the x reached from the spawn point after
	/// the given frames, not added to an earlier walk.
	/// </summary>
	static float Walk(int frames, params KeyCode[] keys)
	{
		Game.Load(1);
		Game.Run(frames, keys);
		return GameManager.player.position.x;
	}

	[Fact]
	public void ArrowsWalkAndTurnTheBirdLeavingFootprintsAndSteps()
	{
		float walked = Walk(60, KeyCode.RightArrow);
		Assert.True(walked > 1);
		// After walking right, the graphics' right axis must lie within 0.3 of world right, so the
		// bird has turned to face along its path.
		Assert.True(Vector3.Distance(Game.Part("player/graphics").right, Vector3.right) < 0.3f);
		Assert.Equal(0.5f, GameManager.player.position.y, 2);
		LineRenderer leg = Game.Part("player/graphics/legL").GetComponent<LineRenderer>();
		Assert.Equal(3, leg.positionCount);
		Assert.True(Game.Count("spawn footprint2") > 2);
		Assert.True(Game.Count("sound footstep") > 2);
		Game.Run(400);
		Assert.True(Game.Count("destroy footprint2") > 2);
		// The same 60 frames with X held must cover more than one unit beyond the plain walk.
		Assert.True(Walk(60, KeyCode.RightArrow, KeyCode.X) > walked + 1);
		// W alone must leave x at exactly 0 while z passes 1, so W walks along z only.
		Assert.True(Walk(60, KeyCode.W) == 0 && GameManager.player.position.z > 1);
		// The feet's rays look through a plank that is not on the ground's layer.
		Game.Load(1);
		new GameObject("plank").AddComponent<BoxCollider>().size = new Vector3(20, 0.1f, 20);
		Game.Run(60, KeyCode.UpArrow);
		// The parse reads the third comma-separated field of a footprint event, with the closing
		// parenthesis trimmed, as the z that Vector3.ToString prints; a footprint past z 2 shows
		// the feet kept stepping after the bird walked onto the plank.
		Assert.Contains(Game.events, e => e.StartsWith("spawn footprint2") && float.Parse(e.Split(',')[2].TrimEnd(')'), CultureInfo.InvariantCulture) > 2);
	}

	[Fact]
	public void RightStickTurnsTheHeadWithinLimitsAndLetsItEaseBack()
	{
		Game.Load(1);
		Transform head = Game.Part("player/graphics/body/head");
		// Keys 4 and 5 of the dictionary are held at 1 for all 200 frames.
		Game.Run(200, new Dictionary<int, float> { { 4, 1 }, { 5, 1 } });
		Assert.Equal(150, head.localRotation.eulerAngles.y, 1);
		// eulerAngles wraps angles into 0..360, so a turn of -10 degrees about z reads as 350.
		Assert.Equal(350, head.localRotation.eulerAngles.z, 1);
		Game.Run(120);
		// After 120 frames with no input, the head's yaw must be back under one degree.
		Assert.True(head.localRotation.eulerAngles.y < 1);
	}

	[Fact]
	public void HoldingFireOpensTheBeakRampsTheFireAndItsSound()
	{
		Game.Load(1);
		Transform body = Game.Part("player/graphics/body");
		Transform fire = body.FindChild("head").FindChild("fireParticles");
		ParticleSystem particles = fire.GetComponent<ParticleSystem>();
		Game.Run(30, KeyCode.Z);
		float rate = particles.emissionRate;
		Game.Run(30, KeyCode.Z);
		// Between frame 30 and frame 60 of holding Z, the emission rate must still be rising from
		// a rate that was already above zero.
		Assert.True(particles.isPlaying && particles.emissionRate > rate && rate > 0);
		Assert.True(body.FindChild("head").FindChild("graphics").FindChild("headOpen").gameObject.activeSelf);
		Assert.False(body.FindChild("head").FindChild("graphics").FindChild("headClosed").gameObject.activeSelf);
		Assert.True(body.FindChild("bodyAngry").gameObject.activeSelf && !body.FindChild("bodyRelax").gameObject.activeSelf);
		Assert.True(fire.GetComponent<AudioSource>().volume > 0.9f);
		Game.Run(2);
		// Two frames after Z is released, the particles must have stopped and the open beak and
		// angry body must have switched back.
		Assert.False(particles.isPlaying);
		Assert.True(body.FindChild("head").FindChild("graphics").FindChild("headClosed").gameObject.activeSelf);
		Assert.True(body.FindChild("bodyRelax").gameObject.activeSelf && !body.FindChild("bodyAngry").gameObject.activeSelf);
		Game.Run(60);
		Assert.True(fire.GetComponent<AudioSource>().volume < 0.2f);
	}

	[Fact]
	public void AISpawnerStartsThePeopleAndSeagullsInItsArea()
	{
		Game.Load(1);
		AISpawner spawner = Game.Get<AISpawner>("AISpawner");
		List<BipedMovement> actors = Game.Actors("human1").Concat(Game.Actors("seagull1")).ToList();
		Assert.Equal(spawner.peopleAmount, Game.Actors("human1").Count);
		Assert.Equal(spawner.seagullAmount, Game.Actors("seagull1").Count);
		foreach (BipedMovement actor in actors)
		{
			Vector3 p = actor.transform.position;
			// Assert.InRange includes both bounds, so an actor placed exactly on an edge of the
			// spawn box still passes.
			Assert.InRange(p.x, spawner.spawnAreaMin.x, spawner.spawnAreaMax.x);
			Assert.InRange(p.y, spawner.spawnAreaMin.y, spawner.spawnAreaMax.y);
			Assert.InRange(p.z, spawner.spawnAreaMin.z, spawner.spawnAreaMax.z);
		}
	}

	[Fact]
	public void ActorsFallToTheGroundWanderAndFleeNearTheFire()
	{
		Game.Load(1);
		BipedMovement near = Game.Actors("human1")[0], far = Game.Actors("seagull1")[0];
		Game.Run(120);
		// After 120 frames the person rests at height 1 and the seagull at 0.5, to two decimals.
		Assert.Equal(1, near.transform.position.y, 2);
		Assert.Equal(0.5f, far.transform.position.y, 2);
		Vector3 before = near.transform.position;
		Game.Run(300);
		Assert.True(Vector3.Distance(before, near.transform.position) > 0.5f);
		Assert.False(near.flee);
		near.transform.position = new Vector3(-3, 1, 0);
		far.transform.position = new Vector3(-9, 0.5f, 0);
		// A single frame of fire must set the actor at x -3 fleeing but not the one at x -9.
		Game.Run(1, KeyCode.Z);
		Assert.True(near.flee);
		Assert.False(far.flee);
	}
}
