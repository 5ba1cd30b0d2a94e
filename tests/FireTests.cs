/*
 * Sets things alight in level 1 and checks, frame by frame, how people, seagulls, a prop, the car,
 * thrown junk and a fence board burn, flash, explode and break apart. Most checks count the spawn,
 * destroy and sound events a run records, or read state fields such as onFire, died and curHp. The
 * frame counts between checks bound when each stage may happen; for example, a person must still
 * be alive 235 frames after catching fire and dead by 245.
 */
using System;
using UnityEngine;
using Xunit;

public class FireTests
{
	// Holds fire (or nothing) frame by frame until done says so; fails past the frame limit.
	static void RunUntil(Func<bool> done, int limit, params KeyCode[] keys)
	{
		// done is checked before each frame, so no frame runs if it already holds; the assert
		// fails once limit frames have run without reaching it.
		for (int i = 0; !done(); i++)
		{
			Assert.True(i < limit, "not reached in " + limit + " frames");
			Game.Run(1, keys);
		}
	}

	static BipedMovement IgniteInFront(string prefab)
	{
		Game.Load(1);
		BipedMovement actor = Game.Actors(prefab)[0];
		// All of the spawner's children are first moved out of the way to (0, 2, 20), and only
		// then is the chosen actor placed, so it is the only one in the line of fire.
		foreach (Transform other in Game.Find("AISpawner").transform) other.position = new Vector3(0, 2, 20);
		// The heights 1 and 0.5 are where people and seagulls come to rest on the ground.
		actor.transform.position = new Vector3(3, prefab == "human1" ? 1 : 0.5f, 0);
		RunUntil(() => actor.onFire, 60, KeyCode.Z);
		return actor;
	}

	[Fact]
	public void FireSetsAPersonBurningUntilItExplodes()
	{
		BipedMovement person = IgniteInFront("human1");
		Assert.Equal(1, Game.Count("sound humanHurt"));
		Assert.Equal(1, Game.Count("spawn fireExplosion1"));
		// Ignition alone must make the camera's bloom intensity positive within two frames.
		Game.Run(2);
		Assert.True(Game.Get<UnityStandardAssets.ImageEffects.BloomOptimized>("camera").intensity > 0);
		Assert.True(person.flee);
		Renderer body = person.transform.FindChild("graphics").FindChild("body").FindChild("graphics").GetComponent<Renderer>();
		// The person must still be alive 235 frames after ignition (2 + 233) and dead by 245.
		Game.Run(233);
		Assert.False(person.died);
		Game.Run(10);
		Assert.True(person.died);
		Game.Run(40);
		// Forty frames after death, the red channel is either dark or bright, so the body is shown
		// charred or flashing.
		Assert.True(body.material.color.r < 0.5f || body.material.color.r > 0.9f);
		Assert.Equal(0, Game.Count("destroy human1"));
		Game.Run(10);
		// The body is destroyed between 285 and 295 frames after ignition, together with one more
		// large explosion, two more small ones (3 in all), one piece of junk and one ash burst.
		Assert.Equal(1, Game.Count("destroy human1"));
		Assert.Equal(1, Game.Count("spawn fireExplosion2"));
		Assert.Equal(3, Game.Count("spawn fireExplosion1"));
		Assert.Equal(1, Game.Count("spawn junkObject1"));
		Assert.Equal(1, Game.Count("spawn ashParticles1"));
	}

	[Fact]
	public void ABurningPersonFlashesOnlyForFortyFramesAfterTheLastHit()
	{
		BipedMovement person = IgniteInFront("human1");
		Renderer body = person.transform.FindChild("graphics").FindChild("body").FindChild("graphics").GetComponent<Renderer>();
		Color skin = body.material.color;
		bool flashed = false;
		for (int i = 0; i < 30; i++)
		{
			Game.Run(1);
			// No key is held after ignition, so any flash seen here comes from the hits taken
			// while igniting.
			flashed |= body.material.color.b > 0.9f;
		}
		Assert.True(flashed);
		Game.Run(20);
		// At 50 frames after the last hit, the blue channel must be back at its value from before
		// the flash.
		Assert.Equal(skin.b, body.material.color.b, 2);
		Assert.True(person.onFire && !person.died);
	}

	[Fact]
	public void SeagullsBurnDownInHalfThePeoplesTime()
	{
		BipedMovement seagull = IgniteInFront("seagull1");
		Assert.Equal(1, Game.Count("sound seagullHurt"));
		// The seagull must be alive at frame 115 and dead by frame 125, about half of the person's
		// 235 to 245.
		Game.Run(115);
		Assert.False(seagull.died);
		Game.Run(10);
		Assert.True(seagull.died);
	}

	[Fact]
	public void FireWearsDownAPropUntilItExplodes()
	{
		Game.Load(1);
		RandomObject prop = Game.Get<RandomObject>("prop");
		// Ten frames of walking left bring the prop into the fire's reach.
		Game.Run(10, KeyCode.LeftArrow);
		RunUntil(() => prop.curHp < 4, 100, KeyCode.Z);
		Game.Run(1, KeyCode.Z);
		Assert.True(prop.onFire);
		Assert.Equal(1, Game.Count("spawn onActorFireParticles"));
		// One frame after the first damage, the prop must be burning and scaled above 1.01, and
		// only one on-fire particle effect may have been spawned.
		Assert.True(prop.transform.localScale.x > 1.01f);
		RunUntil(() => prop.curHp <= 0, 300, KeyCode.Z);
		int bursts = Game.Count("spawn fireExplosion1"), sounds = Game.Count("sound explosion");
		Game.Run(6);
		// The six frames after hp reaches zero must add exactly two small explosions and one large
		// one.
		Assert.Equal(bursts + 2, Game.Count("spawn fireExplosion1"));
		Assert.Equal(1, Game.Count("spawn fireExplosion2"));
		float largest = 0;
		for (int i = 0; i < 10; i++)
		{
			Game.Run(1);
			largest = Math.Max(largest, prop.transform.localScale.x);
		}
		Assert.Equal(0.15f, prop.GetComponent<Renderer>().material.color.r, 3);
		// Over the next ten frames the prop must swell past 1.2 and end with red at 0.15; the four
		// explosion sounds counted include those since hp reached zero.
		Assert.True(largest > 1.2f);
		Assert.True(Game.Get<UnityStandardAssets.ImageEffects.BloomOptimized>("camera").intensity > 0);
		Assert.Equal(sounds + 4, Game.Count("sound explosion"));
	}

	[Fact]
	public void APropOutOfEarshotExplodesSilently()
	{
		Game.Load(1);
		RandomObject prop = Game.Get<RandomObject>("prop");
		GameManager.player.position = new Vector3(20, 0.5f, 0);
		Game.Run(1);
		// One frame after the player is moved 20 units away, the prop's audio source must be off.
		Assert.False(prop.GetComponent<AudioSource>().enabled);
		// Setting curHp to 0 directly runs the explosion without any fire.
		prop.curHp = 0;
		Game.Run(20);
		Assert.Equal(2, Game.Count("spawn fireExplosion1"));
		Assert.Equal(3, Game.Count("sound explosion"));
	}

	[Fact]
	public void FireWrecksTheCarIntoJunkThatLandsAndBursts()
	{
		Game.Load(1);
		CarScript car = Game.Get<CarScript>("car");
		Transform graphics = car.transform.FindChild("graphics");
		Game.Run(10, KeyCode.DownArrow);
		RunUntil(() => car.curHp < 100, 100, KeyCode.Z);
		Game.Run(1, KeyCode.Z);
		Assert.True(car.transform.localScale.x > 1.01f);
		// The car's hp starts above 100, so hp below 100 marks the first hit.
		RunUntil(() => car.curHp <= 0, 600, KeyCode.Z);
		Game.Run(10);
		Assert.Equal(0, Game.Count("spawn fireExplosion2"));
		Game.Run(1);
		// The large explosion must come on the eleventh frame after hp reached zero, not before.
		Assert.Equal(1, Game.Count("spawn fireExplosion2"));
		Assert.Equal(4, Game.Count("spawn fireExplosion1"));
		Game.Run(6);
		Assert.True(graphics.FindChild("carBaseDestroyed").gameObject.activeSelf);
		Assert.False(graphics.FindChild("carBaseNormal").gameObject.activeSelf);
		foreach (Transform part in graphics)
			Assert.Equal(part.name != "wheel" && part.name != "carBaseNormal", part.gameObject.activeSelf);
		Assert.True(car.transform.FindChild("smokeParticles").gameObject.activeSelf);
		Assert.Equal(3, Game.Count("spawn junkObject1"));
		RunUntil(() => Game.Count("destroy junkObject1") == 3, 300);
		// Each of the three junk pieces adds one large explosion to the car's one, making four.
		Assert.Equal(4, Game.Count("spawn fireExplosion2"));
	}

	[Fact]
	public void JunkLandsThenBurstsAndSetsOffPropsNearby()
	{
		Game.Load(1);
		RandomObject prop = Game.Get<RandomObject>("prop");
		Rigidbody propBody = prop.GetComponent<Rigidbody>();
		// Making the prop kinematic lets the test place it each frame without physics moving it
		// away.
		propBody.isKinematic = true;
		Transform junk = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/junkObject1"), new Vector3(0, 0.5f, -12), Quaternion.identity)).transform;
		Game.Run(1);
		// One frame after it appears, the junk must be moving upward, so it is thrown on spawning.
		Assert.True(junk.GetComponent<Rigidbody>().velocity.y > 0);
		Game.Run(88);
		Assert.Equal(0, Game.Count("spawn scrapParticles1"));
		// Each frame the prop is put two units past the junk in z, so it is still near when the
		// junk bursts.
		RunUntil(() => { prop.transform.position = junk.position + new Vector3(0, 0, 2); return Game.Count("destroy junkObject1") == 1; }, 200);
		Assert.Equal(5, Game.Count("spawn scrapParticles1"));
		Assert.Equal(1, Game.Count("spawn fireExplosion2"));
		Assert.True(propBody.velocity.y > 0);
		// The burst must throw the prop upward and set its hp to 0; six frames later it has made
		// the same two small explosions as a prop that loses its hp directly.
		Assert.Equal(0, prop.curHp);
		Game.Run(6);
		Assert.Equal(2, Game.Count("spawn fireExplosion1"));
	}

	[Fact]
	public void FireKnocksAFencesBoardLoose()
	{
		Game.Load(1);
		Transform board = Game.Part("fence/graphics");
		Game.Run(10, KeyCode.RightArrow, KeyCode.DownArrow);
		// The board counts as knocked loose once it has no parent.
		RunUntil(() => board.parent == null, 120, KeyCode.Z);
		Assert.False(board.GetComponent<Rigidbody>().isKinematic);
		Game.Run(60);
		Assert.True(Vector3.Distance(board.position, Game.Find("fence").transform.position) > 0.5f);
		// Sixty frames after coming loose, the board must be more than 0.5 from the fence and
		// below a height of 0.45, so it has fallen rather than stayed in place.
		Assert.True(board.position.y < 0.45f);
	}
}
