// The engine host's part: builds level 0 (title) and level 1 (the beach) and the prefabs that the
// scripts load, in code. Art is a blank placeholder: an object with a Renderer or a
// ParticleSystem, a clip with a name.
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public static class Levels
{
	// The layer of the ground, the only one that BipedMovement's foot rays look for.
	const int groundLayer = 8;
	/// <summary>
	/// 1 &lt;&lt; 8 is 256, a mask with only bit 8 set. The stub's Raycast keeps a collider only
	/// when the mask ANDed with 1 &lt;&lt; its layer is not zero, so the ground, put on that layer
	/// below, is the only collider that passes.
	/// </summary>
	public static readonly LayerMask groundMask = 1 << groundLayer;

	/// <summary>
	/// Must run before EngineHost.LoadLevel, which looks the builder up by index. Level builders
	/// are only stored here. Each prefab builder runs at once inside RegisterPrefab, with its
	/// objects marked as prefabs, so they join no level and get no Awake until Instantiate clones
	/// them.
	/// </summary>
	public static void Register()
	{
		EngineHost.RegisterLevel(0, BuildTitle);
		EngineHost.RegisterLevel(1, BuildBeach);
		EngineHost.RegisterPrefab("Prefabs/AI/human1", () => Actor("human1", true));
		EngineHost.RegisterPrefab("Prefabs/AI/seagull1", () => Actor("seagull1", false));
		EngineHost.RegisterPrefab("Prefabs/junkObject1", Junk);
		EngineHost.RegisterPrefab("Prefabs/Particles/fireExplosion1", () => Explosion("fireExplosion1"));
		EngineHost.RegisterPrefab("Prefabs/Particles/fireExplosion2", () => Explosion("fireExplosion2"));
		// RegisterPrefab calls each lambda before the loop moves on, so every prefab gets the name
		// of its own pass.
		foreach (string burst in new[] { "ashParticles1", "scrapParticles1", "dustParticles1" })
			EngineHost.RegisterPrefab("Prefabs/Particles/" + burst, () => Particles(burst, true));
		foreach (string looping in new[] { "smokeParticles1", "onActorFireParticles" })
			EngineHost.RegisterPrefab("Prefabs/Particles/" + looping, () => Particles(looping, false));
		EngineHost.RegisterPrefab("Prefabs/footprint1", () => Footprint("footprint1"));
		EngineHost.RegisterPrefab("Prefabs/footprint2", () => Footprint("footprint2"));
	}

	/// <summary>
	/// The parent is set before localPosition because the parent setter keeps the world position.
	/// Done the other way round, x, y and z would end up as world coordinates instead of offsets
	/// from the parent.
	/// </summary>
	static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static GameObject Art(GameObject go, Color color)
	{
		go.AddComponent<Renderer>().material.color = color;
		return go;
	}

	static GameObject Line(GameObject go)
	{
		go.AddComponent<LineRenderer>();
		return go;
	}

	static BoxCollider Box(GameObject go, float x, float y, float z)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(x, y, z);
		return box;
	}

	static CharacterController Controller(GameObject go, float height, float radius)
	{
		CharacterController controller = go.AddComponent<CharacterController>();
		controller.height = height;
		controller.radius = radius;
		return controller;
	}

	/// <summary>
	/// Clip names are numbered from 1: Clips("footstep", 3) gives footstep1, footstep2 and
	/// footstep3.
	/// </summary>
	static AudioClip[] Clips(string name, int count)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++) clips[i] = new AudioClip(name + (i + 1));
		return clips;
	}

	/// <summary>
	/// With a clip name, the source starts playing as soon as it is built; without one, it is added
	/// empty and silent.
	/// </summary>
	static AudioSource Sound(GameObject go, string clip = null)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		if (clip != null)
		{
			source.clip = new AudioClip(clip);
			source.Play();
		}
		return source;
	}

	static void BuildTitle()
	{
		GameObject meeuw = Make("meeuw", null, 0, 1, 0);
		// Both head parts sit at the same spot, (0.3, 0.4, 0) from meeuw, which stands at height
		// 1.
		Art(Make("headClosed", meeuw, 0.3f, 0.4f, 0), Color.white);
		Art(Make("headOpen", meeuw, 0.3f, 0.4f, 0), Color.white);
		GameObject menu = Make("menu", null);
		menu.AddComponent<MenuScript>();
		Sound(menu, "title");
	}

	// The player stands at the origin facing +x, the way the spawned people and seagulls stand;
	// the prop lies west, the car south, the bmx north, the fries north-west, the fence south-east.
	static void BuildBeach()
	{
		// Height 0.5 with a controller 1 tall puts the player's box from y 0 to 1, right on the
		// ground's top at y 0.
		GameObject player = Make("player", null, 0, 0.5f, 0);
		BipedMovement biped = player.AddComponent<BipedMovement>();
		biped.isHuman = false;
		biped.inverseKinematicsLayerMask = groundMask;
		biped.audioFootsteps = Clips("footstep", 3);
		player.AddComponent<FirstPersonController>();
		Controller(player, 1, 0.3f);
		Sound(player);
		GameObject graphics = Make("graphics", player);
		GameObject body = Make("body", graphics);
		Art(Make("bodyRelax", body), Color.white);
		Art(Make("bodyAngry", body), new Color(1, 0.3f, 0.3f));
		GameObject head = Make("head", body, 0.25f, 0.15f, 0);
		GameObject headGraphics = Make("graphics", head);
		Art(Make("headOpen", headGraphics), Color.white);
		Art(Make("headClosed", headGraphics), Color.white);
		GameObject fire = Make("fireParticles", head, 0.2f, -0.1f, 0);
		// A turn of 90 degrees about y sends the object's forward, +z, to +x, the way the player
		// faces.
		fire.transform.localRotation = Quaternion.Euler(0, 90, 0);
		ParticleSystem fireSystem = fire.AddComponent<ParticleSystem>();
		fireSystem.emissionRate = 60;
		fireSystem.startSpeed = 6;
		fireSystem.startLifetime = 1;
		fire.AddComponent<FireParticles>();
		AudioPlayerFire firePlayer = fire.AddComponent<AudioPlayerFire>();
		firePlayer.volMin = 0;
		firePlayer.volMax = 1;
		firePlayer.volAdd = 0.05f;
		Sound(fire, "fire");
		Line(Make("legL", graphics));
		Line(Make("legR", graphics));

		AudioManager audio = Make("AudioManager", null).AddComponent<AudioManager>();
		audio.audioDamage = Clips("damage", 2);
		audio.audioExplosion = Clips("explosion", 3);
		audio.audioHumanHurt = Clips("humanHurt", 2);
		audio.audioSeagullHurt = Clips("seagullHurt", 2);
		audio.audioFrietje = Clips("frietje", 2);

		GameObject manager = Make("GameManager", null);
		manager.AddComponent<GameManager>();
		manager.AddComponent<InputManager>();

		// From (0, 7, -7), pitched 45 degrees down, the camera looks along (0, -0.71, 0.71). About
		// 9.9 units along that line reach the origin, where the player stands.
		GameObject camera = Make("camera", null, 0, 7, -7);
		camera.transform.localRotation = Quaternion.Euler(45, 0, 0);
		camera.AddComponent<CameraScript>();
		camera.AddComponent<BloomOptimized>();

		// A box 1 tall centred at y -0.5 has its top at y 0 and spans -100 to 100 in x and z.
		// Layer 8 is the layer that groundMask lets rays find.
		GameObject ground = Make("ground", null, 0, -0.5f, 0);
		ground.tag = "ground";
		ground.layer = groundLayer;
		Box(ground, 200, 1, 200);

		AISpawner spawner = Make("AISpawner", null).AddComponent<AISpawner>();
		spawner.peopleAmount = 2;
		spawner.seagullAmount = 2;
		spawner.spawnAreaMin = new Vector3(3, 1, -0.3f);
		spawner.spawnAreaMax = new Vector3(6, 2, 0.3f);

		// At height 0.75, the car's 1.5-tall box has its bottom at y 0.
		GameObject car = Make("car", null, 0, 0.75f, -6);
		car.AddComponent<CarScript>();
		Sound(car);
		Box(car, 4, 1.5f, 2);
		GameObject carGraphics = Make("graphics", car);
		Art(Make("carBaseNormal", carGraphics), new Color(0.2f, 0.4f, 0.9f));
		Art(Make("carBaseDestroyed", carGraphics), new Color(0.15f, 0.15f, 0.15f));
		for (int i = 0; i < 4; i++)
		{
			// i = 0, 1, 2 and 3 give (-1.4, -0.9), (-1.4, 0.9), (1.4, -0.9) and (1.4, 0.9), one
			// wheel per corner. Each destroyed wheel sits 0.1 lower.
			float x = i < 2 ? -1.4f : 1.4f, z = i % 2 == 0 ? -0.9f : 0.9f;
			Art(Make("wheel", carGraphics, x, -0.5f, z), new Color(0.1f, 0.1f, 0.1f));
			Art(Make("wheelDestroyed", carGraphics, x, -0.6f, z), new Color(0.1f, 0.1f, 0.1f));
		}
		Make("smokeParticles", car, 0, 1, 0).AddComponent<ParticleSystem>();

		GameObject bmx = Make("bmx", null, 0, 0.3f, 5);
		bmx.AddComponent<BmxScript>();
		bmx.AddComponent<FirstPersonController>();
		Controller(bmx, 0.6f, 0.3f);
		GameObject bmxGraphics = Make("graphics", bmx);
		// The front wheel hangs under steer, so it moves with it. Being 0.2 below steer's (0.5,
		// 0.2, 0) puts it at (0.5, 0, 0), level with the back wheel at (-0.5, 0, 0).
		Art(Make("wheelFront", Make("steer", bmxGraphics, 0.5f, 0.2f, 0), 0, -0.2f, 0), Color.white);
		Art(Make("wheelBack", bmxGraphics, -0.5f, 0, 0), Color.white);
		Make("zadel", bmxGraphics, -0.2f, 0.4f, 0);
		GameObject bmxSpin = Make("bmxSpin", bmxGraphics, 0, 0, 0);
		Make("trapperL", bmxSpin, 0, 0.1f, 0.15f);
		Make("trapperR", bmxSpin, 0, -0.1f, -0.15f);

		GameObject prop = Make("prop", null, -4, 0.5f, 0);
		prop.AddComponent<RandomObject>();
		Art(prop, new Color(0.6f, 0.4f, 0.2f));
		prop.AddComponent<Rigidbody>();
		// The prop's 1-unit box, centred at y 0.5, starts resting on the ground's top at y 0.
		Box(prop, 1, 1, 1);
		Sound(prop);

		GameObject fence = Make("fence", null, 3, 0.5f, -3);
		fence.tag = "hek";
		// The fence object's own box has no Rigidbody. The 0.8 box on its graphics child has one,
		// but it is kinematic, so the physics step never moves either box.
		Box(fence, 1, 1, 1);
		GameObject fenceGraphics = Art(Make("graphics", fence), new Color(0.8f, 0.7f, 0.5f));
		fenceGraphics.AddComponent<Rigidbody>().isKinematic = true;
		Box(fenceGraphics, 0.8f, 0.8f, 0.8f);

		GameObject fries = Make("frietje", null, -3, 0.5f, 3);
		fries.AddComponent<Frietje>().collectCol = new Color(1, 0.9f, 0.2f);
		Sound(fries);
		Art(Make("graphics", fries), new Color(1, 0.8f, 0.3f));

		GameObject water = Make("water", null, 0, -0.2f, 20);
		water.AddComponent<WaveGen>();
		water.AddComponent<MeshFilter>().mesh = Grid(4);
		SinMovement buoy = Art(Make("buoy", null, 5, 0, 20), Color.white).AddComponent<SinMovement>();
		buoy.moveOnY = true;
		buoy.moveSpd = new Vector3(0, 10, 0);

		// (0, 6, -6) lies on the camera's line of sight, about 1.41 units in front of it.
		FadeScreen fade = Art(Make("fade", null, 0, 6, -6), Color.white).AddComponent<FadeScreen>();
		fade.startCol = new Color(0, 0, 0, 1);
		fade.fadeCol = new Color(0, 0, 0, 0);
		fade.spd = 0.05f;
	}

	/// <summary>
	/// Vertices go row by row along x, then z, at index z*(n+1)+x. Each cell adds two triangles
	/// over its corners a, a+1, a+n+1 and a+n+2. For n = 4 this gives 25 vertices and 96 indices,
	/// and the first cell's triangles are (0, 5, 1) and (1, 5, 6).
	/// </summary>
	static Mesh Grid(int n)
	{
		Vector3[] vertices = new Vector3[(n + 1) * (n + 1)];
		int[] triangles = new int[n * n * 6];
		for (int z = 0, v = 0; z <= n; z++)
			for (int x = 0; x <= n; x++) vertices[v++] = new Vector3(x, 0, z);
		for (int z = 0, t = 0; z < n; z++)
			for (int x = 0; x < n; x++, t += 6)
			{
				int a = z * (n + 1) + x;
				triangles[t] = a; triangles[t + 1] = a + n + 1; triangles[t + 2] = a + 1;
				triangles[t + 3] = a + 1; triangles[t + 4] = a + n + 1; triangles[t + 5] = a + n + 2;
			}
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		return mesh;
	}

	// A person (isHuman) or a seagull, as BipedMovement finds their parts.
	static GameObject Actor(string name, bool isHuman)
	{
		GameObject actor = Make(name, null);
		BipedMovement biped = actor.AddComponent<BipedMovement>();
		biped.isHuman = isHuman;
		biped.inverseKinematicsLayerMask = groundMask;
		actor.AddComponent<FirstPersonController>();
		// Humans get a controller 2 tall with radius 0.4; seagulls get one 1 tall with radius
		// 0.25.
		Controller(actor, isHuman ? 2 : 1, isHuman ? 0.4f : 0.25f);
		Sound(actor);
		GameObject graphics = Make("graphics", actor);
		Color skin = isHuman ? new Color(0.9f, 0.7f, 0.6f) : Color.white;
		GameObject body = Make("body", graphics);
		Art(Make(isHuman ? "graphics" : "bodyGraphics", body), skin);
		// A human's head sits 0.6 straight above the body; a seagull's sits 0.2 ahead along +x and
		// 0.1 up.
		GameObject head = Make("head", body, isHuman ? 0 : 0.2f, isHuman ? 0.6f : 0.1f, 0);
		if (isHuman)
		{
			Art(Make("graphics", head), skin);
			Art(Make("nose", head), skin);
			Art(Make("mouth", head), new Color(0.6f, 0.1f, 0.1f));
			Art(Make("ears", head), skin);
		}
		else
		{
			GameObject headGraphics = Make("graphics", head);
			Art(Make("headOpen", headGraphics), Color.white);
			Art(Make("headGraphics", headGraphics), Color.white);
		}
		Line(Make("legL", graphics));
		Line(Make("legR", graphics));
		if (isHuman)
		{
			Line(Make("armL", graphics));
			Line(Make("armR", graphics));
		}
		Make("onActorFireParticles", graphics).AddComponent<ParticleSystem>();
		return actor;
	}

	static GameObject Junk()
	{
		// Junk is a grey 0.3 cube with a Rigidbody, so once it is cloned into a level the physics
		// step makes it fall and land.
		GameObject junk = Art(Make("junkObject1", null), new Color(0.3f, 0.3f, 0.3f));
		junk.AddComponent<JunkObject>();
		junk.AddComponent<Rigidbody>();
		Box(junk, 0.3f, 0.3f, 0.3f);
		Sound(junk);
		return junk;
	}

	static GameObject Explosion(string name)
	{
		// Built through Particles with oneShot true, so each explosion also carries a RemoveSelf
		// with lifeTime 2, along with an empty AudioSource and ExplosionAudio.
		GameObject explosion = Particles(name, true);
		Sound(explosion);
		explosion.AddComponent<ExplosionAudio>();
		return explosion;
	}

	static GameObject Particles(string name, bool oneShot)
	{
		GameObject particles = Make(name, null);
		particles.AddComponent<ParticleSystem>();
		// Only one-shot effects get a RemoveSelf, and its lifeTime is 2 for all of them; looping
		// ones stay until something else destroys them.
		if (oneShot) particles.AddComponent<RemoveSelf>().lifeTime = 2;
		return particles;
	}

	static GameObject Footprint(string name)
	{
		GameObject footprint = Art(Make(name, null), new Color(0.8f, 0.7f, 0.5f));
		footprint.AddComponent<FadeScript>();
		return footprint;
	}
}
