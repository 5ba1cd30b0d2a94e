/*
 * Animates a procedurally walking two-legged character and drives its movement. The same component
 * serves as the player, a wandering human, or a non-human that picks its proportions, colours and
 * timings in Start. Each frame, Update does four things in turn. It turns player input or a wander
 * target into movement in ControlBiped. It draws the limb line renderers from last frame's points.
 * It advances the alternating step cycle in LegMotion. It then raycasts from each hip to find the
 * ground height that swinging feet land on. Any biped within eight units of the player while fire
 * is held starts fleeing, which means sprinting, raised arms and wider wandering. A burning
 * non-player drains a hit point per frame, flashes its materials, and when out of hit points plays
 * a death flash and timer that ends in Explode. Hip, foot and arm points are world-space fields
 * shared by all these methods, so the per-frame call order decides which values each one sees.
 */
using UnityEngine;
using System.Collections.Generic;

public class BipedMovement : MonoBehaviour {
	public 	Transform 						myTransform;
	public 	Transform 						myGraphics;

	private AudioSource						myAudioSource;
	public AudioClip[]						audioFootsteps;

	private	bool							scared;

	private GameObject						smallExplosionPrefab;
	private GameObject						bigExplosionPrefab;
	private GameObject						junkObjectPrefab;
	private GameObject						ashParticlesPrefab;

	/// <summary>
	/// Overwritten in Start from the object's name, so a value set in the Inspector has no effect.
	/// </summary>
	public	bool							isPlayer;
	/// <summary>
	/// Not derived anywhere here, so it must be set before Start; it chooses human leg length, the
	/// arm rig and which materials are cached and flashed.
	/// </summary>
	public	bool							isHuman;

	/// <summary>
	/// Never set true in this class; while true on a non-player, Update drains curHp by one each
	/// frame, plays the fire particles and forces fleeing.
	/// </summary>
	public	bool							onFire;
	public	bool							flee;

	/// <summary>
	/// Flashing advances only while this is below onFireDuration; Start makes them equal, so a
	/// burning biped stays unflashed until the counter is lowered.
	/// </summary>
	public	int								onFireCounter;
	public	int								onFireDuration;

	/// <summary>
	/// flash toggles between -1 (ease back to original colours) and 1 (ease toward white);
	/// flashRate is the number of frames between toggles, Random.Range(3, 5) giving 3 or 4.
	/// </summary>
	private	int								flash;
	private	int								flashCounter;
	private	int								flashRateMin;
	private	int								flashRateMax;
	private	int								flashRate;

	private	FirstPersonController			myController;

	/// <summary>
	/// Vector3.zero means no target yet, which HumanBehaviour treats the same as having arrived.
	/// </summary>
	private Vector3							targetMovePos;

	/// <summary>
	/// Frames spent standing at the reached target before HumanBehaviour picks the next one.
	/// </summary>
	private	int								moveCounter;
	private	int								moveDurationMin;
	private	int								moveDurationMax;

	/// <summary>
	/// Both are zero, so while fleeing Random.Range(0, 0) yields 0 and a new target is chosen on
	/// the first frame after arriving.
	/// </summary>
	private	int								moveDurationMinFlee;
	private	int								moveDurationMaxFlee;

	public	int								moveDuration;

	/// <summary>
	/// Same toggle scheme as flash but on a fixed 3-frame period, alternating burnColor and white
	/// after death.
	/// </summary>
	private	int								dieFlash;
	private	int								dieFlashCounter;
	private	int								dieFlashRate;

	/// <summary>
	/// Smoothed inputs for humans only, eased 5% per frame toward horInput and verInput before
	/// reaching the controller.
	/// </summary>
	private	float							curHorInput;
	private	float							curVerInput;

	private	float							maxHorInput;
	private	float							maxVerInput;

	/// <summary>
	/// Acts as a burn time in frames, because one point is lost per burning frame: 240 for humans,
	/// 120 for other non-players; the player branch never sets it, so it stays 0.
	/// </summary>
	private	int								maxHp;
	private	int								curHp;

	private	float							fleeRadius;

	//particles
	private GameObject						dustParticles1;
	private GameObject						footprintPrefab;

	//refs
	private ParticleSystem 					myParticleSystem;
	private ParticleSystem 					onFireParticleSystem;

	//cur values
	//fire
	private	float							fireEmitRateMin;
	/// <summary>
	/// Fire emission rate of the player's head particles, eased between 0 and the system's
	/// configured rate while fire is held.
	/// </summary>
	private	float							fireEmitRateMax;
	private	float							fireEmitRateCur;
	private	float							fireEmitRateAcc;

	//model-graphics
	private	Transform						myBody;
	private	Rigidbody						bodyRigidbody;
	private	GameObject						bodyRelax;
	private GameObject						bodyAngry;
	private Renderer 						myBodyRenderer;
	private Color							bodyColNormal;
	private Color							bodyColFlash;
	/// <summary>
	/// Fraction of the remaining colour difference closed per frame by Color.Lerp.
	/// </summary>
	private float							bodyColSpd;
	/// <summary>
	/// Scale rises toward 1.2 times the original on each landing and eases back every frame,
	/// producing a bounce per step.
	/// </summary>
	private Vector3							bodyMinScale;
	private Vector3							bodyMaxScale;
	private Vector3							bodyCurScale;
	/// <summary>
	/// Only y is used: the height of the graphics above the root, limited by the leg length.
	/// </summary>
	private Vector3							bodyOffset;
	private float							bodyScaleSpd;

	private	Transform						myHead;
	private	GameObject						headOpen;
	private	GameObject						headClosed;
	private	Vector3							headNormalRot;
	private	Vector3							headCurRot;
	private	float							headRotSpd;
	private	float							headRotAccMin;
	private	float							headRotAccMax;
	/// <summary>
	/// Ramps from 0 toward 1 while the right stick is held, so head turning starts slow and speeds
	/// up.
	/// </summary>
	private	float							headRotAccCur;
	private	float							headRotAcc;

	private	Transform						myArmL;
	private	Transform						myArmR;
	private	LineRenderer					myArmRendererL;
	private	LineRenderer					myArmRendererR;

	private	float							armLength;

	private	bool							armUpL;
	private	bool							armUpR;

	/// <summary>
	/// World-space shoulder and hand points; ApplyLegPoints recomputes the shoulder and target
	/// poses every frame, and LegMotion eases the hand (armCurPos) between them.
	/// </summary>
	private	Vector3							armBasePosL;
	private	Vector3							armBasePosR;

	private	Vector3							armTargetPosL;
	private	Vector3							armTargetPosR;

	private	Vector3							armCurPosL;
	private	Vector3							armCurPosR;

	private	Vector3							armBackPosL;
	private	Vector3							armBackPosR;

	private	Vector3							armRelaxPosL;
	private	Vector3							armRelaxPosR;

	private float							armSpd;

	private	Transform						myLegL;
	private	Transform						myLegR;
	private	LineRenderer					myLegRendererL;
	private	LineRenderer					myLegRendererR;

	private	float							legLength;

	private	bool							legUpL;
	private	bool							legUpR;

	/// <summary>
	/// Per leg: Base is the hip end, Cur the foot, Air the mid-swing target, Ground the landing
	/// target.
	/// </summary>
	public	Vector3							legBasePosL;
	public	Vector3							legBasePosR;

	public	Vector3							legTargetPosL;
	public	Vector3							legTargetPosR;

	public	Vector3							legCurPosL;
	public	Vector3							legCurPosR;

	public Vector3 							legAirPosL;
	public	Vector3							legAirPosR;

	public	Vector3							legGroundPosL;
	public	Vector3							legGroundPosR;

	public	Vector3							legBmxPosL;
	public	Vector3							legBmxPosR;

	private float							legSpd;

	/// <summary>
	/// Shared by both legs; counts swing frames of whichever leg is up and is reset to 0 by
	/// LeftStep and RightStep.
	/// </summary>
	private	int								stepCounter;
	private	int								stepDurationNormal;
	private	int								stepDurationSprint;
	private	int								stepDurationCur;

	/// <summary>
	/// Number of extra steps taken after input stops, letting the feet settle under the body;
	/// capped by maxStopStepCounter.
	/// </summary>
	private int								stopStepCounter;
	private int								maxStopStepCounter;

	private	int								landCounter;
	private	int								landDurationNormal;
	private	int								landDurationSprint;
	private	int								landDurationCur;

	private	float							stepLengthMin;
	private	float							stepLengthMax;

	private	float							stepHeightMin;
	private	float							stepHeightMax;

	/// <summary>
	/// 1 means the right leg steps next, -1 the left; flipped after each landing.
	/// </summary>
	private	int								legTurn;

	/// <summary>
	/// Distance between the two feet times 0.15, set in LegMotion and read by ControlBiped to
	/// decide whether the root may translate.
	/// </summary>
	private float							feetDist;	

	//locomotion
	public	float							horInput;
	public	float							verInput;

	public	float							spdMin;
	public	float							spdMaxNormal;
	public	float							spdMaxSprinting;

	public	float							spdCur;
	public	float							spdAcc;

	private float							rotSpd;

	/// <summary>
	/// These three stay at 0 until the first frame with movement input, so the graphics and hips do
	/// not follow the root before then.
	/// </summary>
	private float							bodyPosSpd;

	private float							legBaseSpd;
	private float							legBaseAcc;

	//state
	public bool								sprinting;
	public bool								moving;

	public bool								died;
	public bool								onBmx;

	//debug
	private	Vector3							gizmoPointL;
	private	Vector3							gizmoPointR;

	/// <summary>
	/// Euler rotation aligning the graphics' up axis with the hit surface normal, used to orient
	/// footprints.
	/// </summary>
	private Vector3							gizmoRotL;
	private Vector3							gizmoRotR;

	/// <summary>
	/// Index-aligned pairs: each original colour sits at the same index as its material, so flashes
	/// can ease back per material.
	/// </summary>
	private List<Color>						headColors = new List<Color>();
	private List<Material>					headMaterials = new List<Material>();

	private List<Color>						birdColors = new List<Color>();
	private List<Material>					birdMaterials = new List<Material>();

	private List<Color>						birdHeadColors = new List<Color>();
	private List<Material>					birdHeadMaterials = new List<Material>();

	private	Color							armColorL;
	private	Color							armColorR;
	private	Color							legColorL;
	private	Color							legColorR;

	private Renderer							myNoseRenderer;
	private Renderer							myEarRenderer;
	private	Renderer							myMouthRenderer;

	private Color							noseColor;
	private Color							earColor;
	private Color							mouthColor;
	/// <summary>
	/// Dark colour alternated with white during the death flash.
	/// </summary>
	private Color							burnColor;

	//explode
	private	int								explodeCounter;
	/// <summary>
	/// Frames counted by Die before Explode runs.
	/// </summary>
	private	int								explodeDuration;
	private	bool							exploded;

	//raycasting
	public	LayerMask						inverseKinematicsLayerMask;

	/// <summary>
	/// Caches children, renderers and original colours, then applies per-kind tuning. Each child
	/// name searched for must exist: a missing one returns null, and the chained access that
	/// follows throws.
	/// </summary>
	void Start () {
	
		isPlayer = name == "player";

		myAudioSource = GetComponent<AudioSource> ();

		// Prefabs loaded by Resources path; Explode and LegMotion instantiate them later.
		bigExplosionPrefab = Resources.Load("Prefabs/Particles/fireExplosion2") as GameObject;
		smallExplosionPrefab = Resources.Load("Prefabs/Particles/fireExplosion1") as GameObject;
		junkObjectPrefab = Resources.Load("Prefabs/junkObject1") as GameObject;
		ashParticlesPrefab = Resources.Load("Prefabs/Particles/ashParticles1") as GameObject;

		scared = false;

		onFire = false;
		flee = false;

		died = false;
		onBmx = false;

		fleeRadius = 8.0f;

		onFireDuration = 40;
		onFireCounter = onFireDuration;

		flash = -1;
		flashCounter = 0;
		flashRateMin = 3;
		flashRateMax = 5;

		// Integer Random.Range excludes the upper bound, so this is 3 or 4.
		flashRate = Random.Range(flashRateMin, flashRateMax);

		dieFlash = -1;
		dieFlashCounter = 0;
		dieFlashRate = 3;

		//--Human--

		if(!isPlayer && isHuman) 
		{
			// Human NPC tuning. Casting to int truncates the sprint durations: the 10-frame swing
			// becomes 7 and the 5-frame landing becomes 3.
			legLength = 0.75f;
			spdAcc = 0.15f;

			stepHeightMin = 0.1f;
			stepHeightMax = 0.2f;

			stepDurationNormal = 10;
			stepDurationSprint = (int)(stepDurationNormal * 0.75f);
			stepDurationCur = stepDurationNormal;
			stepCounter = 0;

			landDurationNormal = 5;
			landDurationSprint = (int)(landDurationNormal * 0.75f);
			landDurationCur = landDurationNormal;
			landCounter = 0;

			maxHp = 240;
		}
		else if(!isPlayer && !isHuman) 
		{
			// Non-human NPC tuning; sprint durations truncate from 5 to 3 and from 3 to 2.
			legLength = 0.25f;
			spdAcc = 0.15f;

			stepHeightMin = 0.05f;
			stepHeightMax = 0.1f;

			stepDurationNormal = 5;
			stepDurationSprint = (int)(stepDurationNormal * 0.75f);
			stepDurationCur = stepDurationNormal;
			stepCounter = 0;

			landDurationNormal = 3;
			landDurationSprint = (int)(landDurationNormal * 0.75f);
			landDurationCur = landDurationNormal;
			landCounter = 0;

			maxHp = 120;
		}else
		if(isPlayer) 
		{
			// The player always gets these short-legged values, even when isHuman is set, and
			// maxHp stays 0.
			legLength = 0.25f;
			spdAcc = 0.15f;

			stepHeightMin = 0.05f;
			stepHeightMax = 0.1f;

			stepDurationNormal = 5;
			stepDurationSprint = (int)(stepDurationNormal * 0.75f);
			stepDurationCur = stepDurationNormal;
			stepCounter = 0;

			landDurationNormal = 3;
			landDurationSprint = (int)(landDurationNormal * 0.75f);
			landDurationCur = landDurationNormal;
			landCounter = 0;
		}

		exploded = false;
		explodeDuration = 50;
		explodeCounter = 0;

		curHp = maxHp;

		myTransform = transform;
		myGraphics = myTransform.FindChild ("graphics").transform;
		myController = GetComponent<FirstPersonController>();

		//--Assigment of materials--

		myBody = myGraphics.FindChild ("body").transform;

		// A non-human player swaps between relaxed and angry body objects while firing; a
		// non-human NPC only keeps its single body object.
		if(!isHuman) 
		{
			if (isPlayer) 
			{
				bodyRelax = myBody.FindChild ("bodyRelax").gameObject;
				bodyAngry = myBody.FindChild ("bodyAngry").gameObject;
			} else {
				bodyRelax = myBody.FindChild ("bodyGraphics").gameObject;
				bodyColFlash = Color.white;

				bodyColSpd = 0.8f;
			}
		}else
		{
			// The human body colour is captured here so the flash can ease back to it.
			myBodyRenderer = myBody.FindChild ("graphics").GetComponent<Renderer> ();
			bodyColNormal = myBodyRenderer.material.color;
			bodyColFlash = Color.white;

			bodyColSpd = 0.8f;
		}


		bodyMinScale = myBody.localScale;
		bodyMaxScale = bodyMinScale * 1.2f;
		bodyCurScale = bodyMinScale;

		bodyScaleSpd = 0.1f;

		//--chuldren--

		dustParticles1 = Resources.Load("Prefabs/Particles/dustParticles1") as GameObject;

		if(!isPlayer) 
		{
			// Only non-players get the fire particle reference; the code that uses it in Update is
			// limited to non-players.
			onFireParticleSystem = myGraphics.FindChild ("onActorFireParticles").GetComponent<ParticleSystem> ();
		}

		//--graphics--

		myHead = myBody.FindChild("head").transform;

		if(!isHuman) 
		{
			headOpen = myHead.FindChild ("graphics").FindChild ("headOpen").gameObject;

			if(isPlayer) 
			{
				headClosed = myHead.FindChild ("graphics").FindChild ("headClosed").gameObject;
			}else {
				headClosed = myHead.FindChild ("graphics").FindChild ("headGraphics").gameObject;
			}

			// The open head starts hidden; ControlBiped swaps it with the closed one while the
			// player fires.
			headOpen.SetActive (false);
			footprintPrefab = Resources.Load("Prefabs/footprint2") as GameObject;
		}else {
			footprintPrefab = Resources.Load("Prefabs/footprint1") as GameObject;
		}

		headNormalRot = myHead.localRotation.eulerAngles;
		headCurRot = headNormalRot;
		headRotSpd = 0.075f;

		headRotAccMin = 0.0f;
		headRotAccMax = 1.0f;
		headRotAccCur = headRotAccMin;
		headRotAcc = 0.025f;

		//--Leg & Feet movement--

		myLegL = myGraphics.FindChild ("legL").transform;
		myLegR = myGraphics.FindChild ("legR").transform;

		myLegRendererL = myLegL.GetComponent<LineRenderer>();
		myLegRendererR = myLegR.GetComponent<LineRenderer>();

		//--Legs points--

		stepLengthMin = 4.0f;
		stepLengthMax = 5.0f;

		legUpL = false;
		legUpR = false;

		// Both hips start half a unit below the root, and each foot one leg length below its hip.
		legBasePosL = myTransform.position - (myTransform.up * 0.5f);
		legBasePosR = myTransform.position - (myTransform.up * 0.5f);

		legCurPosL = legBasePosL + new Vector3(0.0f, -legLength, 0.0f);
		legCurPosR = legBasePosR + new Vector3(0.0f, -legLength, 0.0f);

		legTargetPosL = legCurPosL;
		legTargetPosR = legCurPosR;

		legAirPosL = Vector3.zero;
		legAirPosR = Vector3.zero;

		legGroundPosL = Vector3.zero;
		legGroundPosR = Vector3.zero;

		legSpd = 0.15f;

		maxStopStepCounter = 2;
		stopStepCounter = maxStopStepCounter;

		legTurn = 1;

		//humans only
		if(isHuman) 
		{
			armLength = 1.25f;

			myArmL = myGraphics.FindChild ("armL").transform;
			myArmR = myGraphics.FindChild ("armR").transform;

			myArmRendererL = myArmL.GetComponent<LineRenderer>();
			myArmRendererR = myArmR.GetComponent<LineRenderer>();

			stepLengthMin = 4.0f;
			stepLengthMax = 5.0f;

			armUpL = false;
			armUpR = false;

			// Initial arm poses; ApplyLegPoints replaces the base, relax, target and back points
			// on the first frame, and only armCurPos carries over.
			armBasePosL = myGraphics.position + (myGraphics.forward * 0.35f) + (myTransform.up * 0.25f);
			armBasePosR = myGraphics.position - (myGraphics.forward * 0.35f) + (myTransform.up * 0.25f);

			armRelaxPosL = armBasePosL + new Vector3(0.0f, -armLength, 0.0f);
			armRelaxPosR = armBasePosR + new Vector3(0.0f, -armLength, 0.0f);

			armTargetPosL = armBasePosL + new Vector3 (0, -armLength, armLength * 0.35f);
			armTargetPosL = armBasePosL + new Vector3 (0, -armLength, armLength * 0.35f);

			armBackPosL = armBasePosL + new Vector3 (0, -armLength, -armLength * 0.35f);
			armBackPosR = armBasePosR + new Vector3 (0, -armLength, -armLength * 0.35f);

			armCurPosL = armRelaxPosL;
			armCurPosR = armRelaxPosR;
		}

		//--locomotion--

		spdMin = 0.0f;
		spdMaxNormal = 0.25f;
		// Sprinting top speed is three times normal: 0.75 against 0.25 units per frame.
		spdMaxSprinting = spdMaxNormal * 3.0f;

		spdCur = spdMin;

		rotSpd = 0.3f;

		if(isPlayer) 
		{
			myParticleSystem = myHead.FindChild ("fireParticles").GetComponent<ParticleSystem> ();

			fireEmitRateMin = 0;
			// The emission rate configured on the particle system becomes the ceiling the player's
			// fire ramps toward.
			fireEmitRateMax = myParticleSystem.emissionRate;
			fireEmitRateCur = fireEmitRateMin;
			fireEmitRateAcc = 0.01f;
		}

		//--state--

		sprinting = false;

		targetMovePos = Vector3.zero;

		moveDurationMin = 60;
		moveDurationMax = 180;

		moveDurationMinFlee = 0;
		moveDurationMaxFlee = 0;

		// Wander pause of 60 to 179 frames, the upper bound being exclusive.
		moveDuration = Random.Range(moveDurationMin, moveDurationMax);
		moveCounter = 0;

		// Caps the wander input so NPC steering never exceeds 0.2 per axis.
		maxHorInput = 0.2f;
		maxVerInput = 0.2f;

		//--Colors--

		Transform headGraphics = myHead.FindChild ("graphics");

		if(isHuman) 
		{
			armColorL = myArmRendererL.material.color;
			armColorR = myArmRendererR.material.color;

			// Each material's starting colour is stored at the same index as the material, so
			// flashing can restore it.
			foreach(Material tempMat in headGraphics.GetComponent<Renderer>().materials)
			{
				headColors.Add(tempMat.color);
				headMaterials.Add (tempMat);
			}

			myNoseRenderer = myHead.FindChild ("nose").GetComponent<Renderer> ();
			myMouthRenderer = myHead.FindChild ("mouth").GetComponent<Renderer> ();
			myEarRenderer = myHead.FindChild ("ears").GetComponent<Renderer> ();

			noseColor = myNoseRenderer.material.color;
			mouthColor = myMouthRenderer.material.color;
			earColor = myEarRenderer.material.color;
		}else if(!isPlayer) {
			Transform birdGraphics = myBody.FindChild ("bodyGraphics");
			foreach(Material tempMat in birdGraphics.GetComponent<Renderer>().materials)
			{
				birdColors.Add(tempMat.color);
				birdMaterials.Add (tempMat);
			}

			Transform birdHeadGraphics = myHead.FindChild ("graphics").FindChild ("headGraphics");
			foreach(Material tempMat in birdHeadGraphics.GetComponent<Renderer>().materials)
			{
				birdHeadColors.Add(tempMat.color);
				birdHeadMaterials.Add (tempMat);
			}
		}

		// Leg colours are read for every kind, because every biped has leg line renderers.
		legColorL = myLegRendererL.material.color;
		legColorR = myLegRendererR.material.color;

		burnColor = new Color (0.15f, 0.15f, 0.15f, 1);
	}
	
	/// <summary>
	/// Runs once per frame. ApplyLegPoints draws the points left by the previous frame's LegMotion,
	/// so the rendered limbs lag one frame behind the computed ones.
	/// </summary>
	void Update () {
	
		ControlBiped ();

		ApplyLegPoints ();

		if (!died) {
			if (!onBmx) 
			{
				LegMotion ();
			} else {
				BmxMotion ();
			}
		}

		// The ray results feed the next frame's landing heights and body offset.
		CastFeetRays ();

		// Distance to the player includes the player itself at 0, so the player also gets flee set
		// whenever fire is held. Nothing in this class clears flee again after Start.
		float dist = Vector3.Distance (myTransform.position, GameManager.player.position);

		if(dist <= fleeRadius && InputManager.fireButtonHold) 
		{
			scared = true;
			flee = true;
		}

		// True for every non-player and for a human player.
		if (isHuman || !isPlayer) 
		{
			if(!died) 
			{
				HumanBehaviour ();
			}
		}

		if(!isPlayer) 
		{
			if(!died) 
			{
				if(onFire) 
				{
					// One hit point per burning frame; at 0, Die starts the explosion timer and
					// the next frame takes the died branch below.
					if(curHp > 0) 
					{
						curHp--;
					}else 
					{
						Die ();
					}

					if(!onFireParticleSystem.isPlaying) 
					{
						onFireParticleSystem.Play ();
					}

					flee = true;

					// The flash toggle advances while the counter is below the duration; otherwise
					// the colours are held at -1 and ease back.
					if(onFireCounter < onFireDuration) 
					{
						onFireCounter++;

						flashCounter++;
						if(flashCounter >= flashRate) 
						{
							flashCounter = 0;
							flashRate = Random.Range (flashRateMin, flashRateMax);
							flash *= -1;
						}
					}else 
					{
						flashCounter = 0;
						flash = -1;
					}

					if(isHuman) 
					{
						switch(flash) 
						{
						case 1:
							myBodyRenderer.material.color = Color.Lerp (myBodyRenderer.material.color, bodyColFlash, bodyColSpd);
							myArmRendererL.material.color = Color.Lerp (myArmRendererL.material.color, bodyColFlash, bodyColSpd);
							myArmRendererR.material.color = Color.Lerp (myArmRendererR.material.color, bodyColFlash, bodyColSpd);
							myLegRendererL.material.color = Color.Lerp (myLegRendererL.material.color, bodyColFlash, bodyColSpd);
							myLegRendererR.material.color = Color.Lerp (myLegRendererR.material.color, bodyColFlash, bodyColSpd);

							for(int i = 0; i < headMaterials.Count; i++) 
							{
								headMaterials[i].color = Color.Lerp (headMaterials[i].color, bodyColFlash, bodyColSpd);
							}

							myNoseRenderer.material.color = Color.Lerp (myNoseRenderer.material.color, bodyColFlash, bodyColSpd);
							myMouthRenderer.material.color = Color.Lerp (myMouthRenderer.material.color, bodyColFlash, bodyColSpd);
							myEarRenderer.material.color = Color.Lerp (myEarRenderer.material.color, bodyColFlash, bodyColSpd);
							break;
						case -1:
							// Returning to normal uses 0.6 per frame, slower than the 0.8 used to
							// flash white.
							myBodyRenderer.material.color = Color.Lerp (myBodyRenderer.material.color, bodyColNormal, bodyColSpd * 0.75f);
							myArmRendererL.material.color = Color.Lerp (myArmRendererL.material.color, armColorL, bodyColSpd * 0.75f);
							myArmRendererR.material.color = Color.Lerp (myArmRendererR.material.color, armColorR, bodyColSpd * 0.75f);
							myLegRendererL.material.color = Color.Lerp (myLegRendererL.material.color, legColorL, bodyColSpd * 0.75f);
							myLegRendererR.material.color = Color.Lerp (myLegRendererR.material.color, legColorR, bodyColSpd * 0.75f);

							for(int i = 0; i < headMaterials.Count; i++) 
							{
								headMaterials[i].color = Color.Lerp (headMaterials[i].color, headColors[i], bodyColSpd * 0.75f);
							}

							myNoseRenderer.material.color = Color.Lerp (myNoseRenderer.material.color, noseColor, bodyColSpd * 0.75f);
							myMouthRenderer.material.color = Color.Lerp (myMouthRenderer.material.color, mouthColor, bodyColSpd * 0.75f);
							myEarRenderer.material.color = Color.Lerp (myEarRenderer.material.color, earColor, bodyColSpd * 0.75f);
							break;
						}
					}else if(!isPlayer) 
					{
						switch(flash) 
						{
						// Non-humans use the reverse: 0.8 to return and 0.6 toward white.
						case -1:
							for(int i = 0; i < birdMaterials.Count; i++) 
							{
								birdMaterials[i].color = Color.Lerp (birdMaterials[i].color, birdColors[i], bodyColSpd);
							}

							for(int i = 0; i < birdHeadMaterials.Count; i++) 
							{
								birdHeadMaterials[i].color = Color.Lerp (birdHeadMaterials[i].color, birdHeadColors[i], bodyColSpd);
							}
							break;
						case 1:
							for(int i = 0; i < birdMaterials.Count; i++) 
							{
								birdMaterials[i].color = Color.Lerp (birdMaterials[i].color, bodyColFlash, bodyColSpd * 0.75f);
							}

							for(int i = 0; i < birdHeadMaterials.Count; i++) 
							{
								birdHeadMaterials[i].color = Color.Lerp (birdHeadMaterials[i].color, bodyColFlash, bodyColSpd * 0.75f);
							}
							break;
						}
					}
				}else 
				{
					if(onFireParticleSystem.isPlaying) 
					{
						onFireParticleSystem.Stop ();
					}
				}
			}else
			{
				// Die is called every frame after death. For example, when curHp hits 0, Die runs
				// once and the counter reaches 1; the died branch then continues counting, and
				// Explode runs on the first call after the counter reaches 50.
				Die ();

				dieFlashCounter++;
				if(dieFlashCounter >= dieFlashRate) 
				{
					dieFlashCounter = 0;
					dieFlash *= -1;
				}

				// White is only a default; dieFlash is always -1 or 1, so one of the two cases
				// replaces it.
				Color tempColor = Color.white;

				switch(dieFlash) 
				{
				case -1:
					tempColor = burnColor;
					break;
				case 1:
					tempColor = bodyColFlash;
					break;
				}

				if(isHuman) 
				{
					myBodyRenderer.material.color = Color.Lerp (myBodyRenderer.material.color, tempColor, bodyColSpd);
					myArmRendererL.material.color = Color.Lerp (myArmRendererL.material.color, tempColor, bodyColSpd);
					myArmRendererR.material.color = Color.Lerp (myArmRendererR.material.color, tempColor, bodyColSpd);
					myLegRendererL.material.color = Color.Lerp (myLegRendererL.material.color, tempColor, bodyColSpd);
					myLegRendererR.material.color = Color.Lerp (myLegRendererR.material.color, tempColor, bodyColSpd);

					for(int i = 0; i < headMaterials.Count; i++) 
					{
						headMaterials[i].color = Color.Lerp (headMaterials[i].color, tempColor, bodyColSpd);
					}

					myNoseRenderer.material.color = Color.Lerp (myNoseRenderer.material.color, tempColor, bodyColSpd);
					myMouthRenderer.material.color = Color.Lerp (myMouthRenderer.material.color, tempColor, bodyColSpd);
					myEarRenderer.material.color = Color.Lerp (myEarRenderer.material.color, tempColor, bodyColSpd);
				}else 
				{
					for(int i = 0; i < birdMaterials.Count; i++) 
					{
						birdMaterials[i].color = Color.Lerp (birdMaterials[i].color, tempColor, bodyColSpd);
					}

					for(int i = 0; i < birdHeadMaterials.Count; i++) 
					{
						birdHeadMaterials[i].color = Color.Lerp (birdHeadMaterials[i].color, tempColor, bodyColSpd);
					}
				}
			}
		}

		// Fleeing forces sprinting and faster arm swings. For the player, ControlBiped resets
		// sprinting from the sprint button at the start of the next frame, before the step
		// durations are picked.
		if(!flee) 
		{
			sprinting = false;
			armSpd = 0.15f;
		}else 
		{
			sprinting = true;
			armSpd = 0.3f;
		}
		
	}

	/// <summary>
	/// Plays a random hurt clip from the shared audio manager, seagull clips for non-humans and
	/// human clips otherwise, at a random lower pitch. It does nothing if there is no AudioSource.
	/// </summary>
	public void GetHurt() 
	{
		if(myAudioSource != null) 
		{
			if(!isHuman) 
			{
				myAudioSource.volume = 0.8f;
				myAudioSource.pitch = Random.Range(0.4f, 0.7f);
				myAudioSource.PlayOneShot (GameManager.audioManagerScript.audioSeagullHurt[Random.Range(0, GameManager.audioManagerScript.audioSeagullHurt.Length)]);
			}else 
			{
				myAudioSource.volume = 0.8f;
				myAudioSource.pitch = Random.Range(0.6f, 0.9f);
				myAudioSource.PlayOneShot (GameManager.audioManagerScript.audioHumanHurt[Random.Range(0, GameManager.audioManagerScript.audioHumanHurt.Length)]);
			}
		}
	}

	//Actors that are not being controlled by player
	void HumanBehaviour () 
	{
		// Arrival means within 0.25 on both x and z; height is ignored. While arrived, the
		// smoothed inputs decay 5% per frame on top of ControlBiped's easing.
		if ((Mathf.Abs (targetMovePos.x - myTransform.position.x) < 0.25f && Mathf.Abs (targetMovePos.z - myTransform.position.z) < 0.25f) || targetMovePos == Vector3.zero) 
		{
			curHorInput += (0 - curHorInput) * 0.05f;
			curVerInput += (0 - curVerInput) * 0.05f;

			// Waits moveDuration frames at the target, then picks a new one.
			if (moveCounter >= moveDuration) {
				moveCounter = 0;
				float maxOffsetX;
				float maxOffsetZ;
				if(flee) 
				{
					maxOffsetX = 8.0f;
					maxOffsetZ = 8.0f;
					moveDuration = Random.Range(moveDurationMinFlee, moveDurationMaxFlee);
				}else 
				{
					maxOffsetX = 3.0f;
					maxOffsetZ = 3.0f;
					moveDuration = Random.Range(moveDurationMin, moveDurationMax);
				}

				// New target within ±3 units on x and z, or ±8 while fleeing, measured from the
				// current position.
				targetMovePos = myTransform.position + new Vector3 (Random.Range (maxOffsetX, -maxOffsetX), 
					0.0f, Random.Range (maxOffsetZ, -maxOffsetZ));
			} else 
			{
				moveCounter++;
			}
		}
	}

	void ControlBiped () 
	{
		// Applies last frame's head rotation before the stick updates it below.
		myHead.localRotation = Quaternion.Euler (headCurRot);

		if(isPlayer) 
		{
			float inputThreshold = 0.1f;
			// Right-stick head look for the player, ignoring deflection of 0.1 or less.
			if(Mathf.Abs (Input.GetAxis("Horizontal2Gamepad")) > inputThreshold || Mathf.Abs (Input.GetAxis("Vertical2Gamepad")) > inputThreshold) 
			{
				float rotMult = 15.0f;
				float clampedInput = Mathf.Clamp(headRotAccCur, 0.0f, 1.0f);

				headCurRot.y += Input.GetAxis ("Horizontal2Gamepad") * rotMult * clampedInput;
				headCurRot.z -= Input.GetAxis ("Vertical2Gamepad") * rotMult * clampedInput;

				float rotClampMaxHor = 150.0f;
				float rotClampMaxVer = 10.0f;

				headCurRot = new Vector3 (headCurRot.x, 
					Mathf.Clamp (headCurRot.y, -rotClampMaxHor, rotClampMaxHor), 
					Mathf.Clamp (headCurRot.z, -rotClampMaxVer, rotClampMaxVer));

				// The ramp closes 2.5% of the gap per frame. For example, after the first frame
				// the ramp is 0.025, so full stick turns the head 15 × 0.025 = 0.375 degrees that
				// frame.
				headRotAccCur += (headRotAccMax - headRotAccCur) * headRotAcc;
			}else 
			{
				// With the stick released, the head eases 7.5% per frame back to its rest rotation
				// while the ramp decays.
				headCurRot += (headNormalRot - headCurRot) * headRotSpd;
				headRotAccCur += (headRotAccMin - headRotAccCur) * (headRotAcc * 0.75f);
			}
		}

		if(isPlayer) 
		{
			// The current rate is applied before this frame's change, so the effect lags one
			// frame.
			myParticleSystem.emissionRate = fireEmitRateCur;

			if(InputManager.fireButtonHold) 
			{
				myParticleSystem.Play ();

				// Emission grows 1% of the remaining gap per frame while fire is held.
				fireEmitRateCur += (fireEmitRateMax - fireEmitRateCur) * fireEmitRateAcc;

				if(!headOpen.activeSelf) 
				{
					headOpen.SetActive (true);
				}

				if(headClosed.activeSelf) 
				{
					headClosed.SetActive (false);
				}

				if(!bodyAngry.activeSelf) 
				{
					bodyAngry.SetActive (true);
				}

				if(bodyRelax.activeSelf) 
				{
					bodyRelax.SetActive (false);
				}
			}else 
			{
				if(myParticleSystem.isPlaying) 
				{
					myParticleSystem.Stop ();

					// This decay step only runs on frames where the system still reports playing.
					fireEmitRateCur += (fireEmitRateMin - fireEmitRateCur) * (fireEmitRateAcc * 10);
				}

				if(headOpen.activeSelf) 
				{
					headOpen.SetActive (false);
				}

				if(!headClosed.activeSelf) 
				{
					headClosed.SetActive (true);
				}

				if(bodyAngry.activeSelf) 
				{
					bodyAngry.SetActive (false);
				}

				if(!bodyRelax.activeSelf) 
				{
					bodyRelax.SetActive (true);
				}
			}
		}

		//sprinting can only be done at ground
		if(isPlayer) 
		{
			if(!onBmx) 
			{
				sprinting = InputManager.sprintButtonHold;
			}else 
			{
				sprinting = false;
			}
		}


		// Step and landing durations follow sprinting every frame, for every kind of biped.
		if(!sprinting) 
		{
			stepDurationCur = stepDurationNormal;
			landDurationCur = landDurationNormal;
		}else 
		{
			stepDurationCur = stepDurationSprint;
			landDurationCur = landDurationSprint;
		}

		//--Can humans control?--

		if(!isPlayer) 
		{
			// NPC input is the offset to the target, clamped. For example, a target 3 units ahead
			// on z gives verInput 0.2, and 0.1 units away gives 0.1, just under the movement
			// threshold.
			horInput = Mathf.Clamp (targetMovePos.x - myTransform.position.x, -maxHorInput, maxHorInput);
			verInput = Mathf.Clamp (targetMovePos.z - myTransform.position.z, -maxVerInput, maxVerInput);
		}else if(isPlayer) 
		{
			// Keyboard counts half as much as the gamepad; the sum is clamped to ±1.
			horInput = Mathf.Clamp (((Input.GetAxis ("HorizontalKeyboard") * 0.5f) + Input.GetAxis ("HorizontalGamepad")), -1, 1);
			verInput = Mathf.Clamp (((Input.GetAxis ("VerticalKeyboard") * 0.5f) + Input.GetAxis ("VerticalGamepad")), -1, 1);
		}

		//--Leaning--

		if(!isHuman) {
			if(!onBmx) 
			{
				// Non-humans pass raw input to the controller, except while on the BMX.
				myController.desiredMove = new Vector3(horInput, 0.0f, verInput);
			}
		}else 
		{
			// Humans ease toward the input at 5% per frame, which gives the controller a leaning,
			// delayed response.
			curHorInput += (horInput - curHorInput) * 0.05f;
			curVerInput += (verInput - curVerInput) * 0.05f;

			myController.desiredMove = new Vector3(curHorInput, 0.0f, curVerInput);
		}
		//--Facing direction & Moving--

		float moveInputThreshold = 0.1f;
		// Above 0.1 on either axis counts as moving; this also keeps FaceDir from being given a
		// zero direction.
		if(Mathf.Abs (horInput) > moveInputThreshold || Mathf.Abs (verInput) > moveInputThreshold)
		{
			if(!sprinting) 
			{
				// Speed closes 15% of the gap per frame. For example, from 0 toward 0.25 it goes
				// 0.0375, then about 0.0694, and so on.
				spdCur += (spdMaxNormal - spdCur) * spdAcc;
				bodyPosSpd = 0.5f;

				if(!isHuman) 
				{
					legBaseSpd = 0.75f;
					legBaseAcc = 0.3f;
				}else 
				{
					legBaseSpd = 0.5f;
					legBaseAcc = 0.3f;
				}
			}else 
			{
				spdCur += (spdMaxSprinting - spdCur) * spdAcc;
				bodyPosSpd = 0.7f;

				if(!isHuman) 
				{
					legBaseSpd = 0.75f;
					legBaseAcc = 1.0f;
				}else 
				{
					legBaseSpd = 0.5f;
					legBaseAcc = 0.5f;
				}
			}

			FaceDir ();

			moving = true;
		}else 
		{
			// When idle, speed decays at half the acceleration rate.
			spdCur += (spdMin - spdCur) * (spdAcc * 0.5f);
			moving = false;
		}

		// The root only moves during the swing frames of a step and while the feet are less than
		// one unit apart (0.15 after scaling). The translation is local, because Translate
		// defaults to self space.
		if(stepCounter < stepDurationCur && feetDist < 0.15f) 
		{
			myTransform.Translate (horInput * spdCur, 0.0f, verInput * spdCur);
		}
	}

	/// <summary>
	/// Turns the graphics toward the input direction: it looks from a point 5 input-lengths ahead
	/// back toward the root, then adds a 90-degree yaw. The x and z components are then replaced by
	/// a 0 to 0.15 tilt taken from the feet's separation.
	/// </summary>
	void FaceDir () 
	{
		Vector3 targetDir = Vector3.zero;
		Quaternion rotTarget = Quaternion.identity;

		if (!isPlayer) {
			targetDir = myTransform.position + new Vector3 (horInput * 5f, 0f, verInput * 5f);
			rotTarget = Quaternion.LookRotation (myTransform.position - targetDir) * Quaternion.Euler (0f, 90f, 0f);

			rotTarget.x = Mathf.Clamp ((legCurPosL - legCurPosR).x * 0.05f, 0.0f, 0.15f);
			rotTarget.z = Mathf.Clamp ((legCurPosL - legCurPosR).z * 0.05f, 0.0f, 0.15f);
		} else if (isPlayer) {
			targetDir = myTransform.position + new Vector3 (horInput * 5f, 0f, verInput * 5f);
			rotTarget = Quaternion.LookRotation (myTransform.position - targetDir) * Quaternion.Euler (0f, 90f, 0f);
			rotTarget.x = Mathf.Clamp ((legCurPosL - legCurPosR).x * 0.05f, 0.0f, 0.15f);
			rotTarget.z = Mathf.Clamp ((legCurPosL - legCurPosR).z * 0.05f, 0.0f, 0.15f);
		}

		// Closes 30% of the rotation gap per frame.
		myGraphics.localRotation = Quaternion.Lerp (myGraphics.localRotation, rotTarget, rotSpd);
	}

	//--Leg Movement--

	void LegMotion () 
	{
		// Places the body between the hips, leans it back against the input, and runs the
		// alternating step cycle that moves feet, hips and arms.
		Vector3 bodyBlendPos = Vector3.zero;

		if(!onBmx) 
		{
			bodyBlendPos = (legBasePosL + legBasePosR) * 0.5f - new Vector3 (horInput, 0.0f, verInput) * 0.2f;	
		}else 
		{
			bodyBlendPos = (legBasePosL + legBasePosR) * 0.5f;	
		}

		// For example, feet 1.2 units apart give feetDist 0.18, which stops ControlBiped's
		// translation until they close in.
		feetDist = Vector3.Distance (legCurPosL, legCurPosR) * 0.15f;

		float curFeetDist = Mathf.Clamp(feetDist, 0.0f, 0.3f);

		// For a human (legLength 0.75), the height is kept between 0.5625 and 0.675 above the
		// root, minus the clamped feet spread.
		bodyOffset.y = Mathf.Clamp ((gizmoPointL.y + gizmoPointR.y) * 0.5f + legLength, legLength * 0.75f, legLength * 0.9f);

		bodyBlendPos.y = myTransform.position.y - curFeetDist + bodyOffset.y;

		myBody.localScale = bodyCurScale;
		// The scale applied this frame is the previous one; the scale then eases back toward its
		// original size.
		bodyCurScale += (bodyMinScale - bodyCurScale) * (bodyPosSpd * 0.5f);

		myGraphics.position += (bodyBlendPos - myGraphics.position) * bodyPosSpd;

		//--Body--

		if(stepCounter >= stepDurationCur && !legUpL && !legUpR) 
		{
			// With both feet down and the swing time used up, both hips ease under the body
			// (humans offset ±0.2 along graphics forward) and the arms relax.
			Vector3 tempBasePosL = Vector3.zero;
			Vector3 tempBasePosR = Vector3.zero;

			if(!isHuman) 
			{
				tempBasePosL = myGraphics.position - (myTransform.up * 0.5f);
				tempBasePosR = myGraphics.position - (myTransform.up * 0.5f);
			}else if(isHuman) 
			{
				tempBasePosL = myGraphics.position + (myGraphics.forward * 0.2f) - (myTransform.up * 0.5f);
				tempBasePosR = myGraphics.position - (myGraphics.forward * 0.2f)- (myTransform.up * 0.5f);
			}

			legBasePosL += ((tempBasePosL - legBasePosL) * legBaseSpd);
			legBasePosR += ((tempBasePosR - legBasePosR) * legBaseSpd);

			if(isHuman) 
			{
				armCurPosL += (armRelaxPosL - armCurPosL) * armSpd;
				armCurPosR += (armRelaxPosR - armCurPosR) * armSpd;
			}
		}

		if(legUpR) 
		{
			if(stepCounter < stepDurationCur) 
			{
				// While the right foot swings, its hip is pulled toward a point one leg length
				// above the foot, shifted by the input, while the other hip eases under the body.
				Vector3 targetPos = legCurPosR + new Vector3(0.0f, legLength, 0.0f) + new Vector3(horInput, 0.0f, verInput);
				legBasePosR += (targetPos - legBasePosR) * legBaseAcc;
			}

			Vector3 tempBasePosL = Vector3.zero;

			if(!isHuman) 
			{
				tempBasePosL = myGraphics.position - (myTransform.up * 0.5f);
			}else 
			{
				tempBasePosL = myGraphics.position + (myGraphics.forward * 0.2f) - (myTransform.up * 0.5f);
			}

			legBasePosL += ((tempBasePosL - legBasePosL) * legBaseSpd);

			if(isHuman) 
			{
				// Arms swing opposite to the legs: with the right leg up, the left hand moves
				// forward and the right hand back.
				armCurPosL += (armTargetPosL - armCurPosL) * armSpd;
				armCurPosR += (armBackPosR - armCurPosR) * armSpd;
			}
		}

		if(legUpL) 
		{
			if(stepCounter < stepDurationCur) 
			{
				Vector3 targetPos = legCurPosL + new Vector3(0.0f, legLength, 0.0f) + new Vector3(horInput, 0.0f, verInput);
				legBasePosL += (targetPos - legBasePosL) * legBaseAcc;
			}

			Vector3 tempBasePosR = Vector3.zero;

			if(!isHuman) 
			{
				tempBasePosR = myGraphics.position - (myTransform.up * 0.5f);
			}else 
			{
				tempBasePosR = myGraphics.position - (myGraphics.forward * 0.2f) - (myTransform.up * 0.5f);
			}

			legBasePosR += ((tempBasePosR - legBasePosR) * legBaseSpd);

			if(isHuman) 
			{
				armCurPosR += (armTargetPosR - armCurPosR) * armSpd;
				armCurPosL += (armBackPosL - armCurPosL) * armSpd;
			}
		}

		//Turn
		switch(legTurn) 
		{
		// Step state machine: a step starts only when both feet are down. While moving, steps are
		// unlimited; when stopped, up to two more steps run so the feet settle.
		case 1:
			if(!legUpR) 
			{
				if(!legUpL) 
				{
					if(moving) 
					{
						RightStep ();
						stopStepCounter = 0;
					}else 
					{
						if(stopStepCounter < maxStopStepCounter) 
						{
							RightStep ();
							stopStepCounter++;
						}
					}
				}
			}else 
			{
				// Swing phase: for stepDurationCur frames the foot closes 22.5% of the gap to its
				// air point per frame, and the landing height follows the latest ground ray.
				if(stepCounter < stepDurationCur) 
				{
					stepCounter++;
					legCurPosR += (legAirPosR - legCurPosR) * (legSpd * 1.5f);
					landCounter = 0;
					legGroundPosR.y = (gizmoPointR.y - legLength);
				}else 
				{
					// Landing phase: the foot eases 15% per frame toward the ground point, and
					// after landDurationCur extra frames the step ends and the turn passes to the
					// other leg.
					legCurPosR += (legGroundPosR - legCurPosR) * legSpd;

					if(landCounter >= landDurationCur) 
					{
						legUpR = false;
						legTurn *= -1;

						// Landing pushes the scale toward its maximum, which then decays each
						// frame, giving a bounce.
						bodyCurScale += (bodyMaxScale - bodyCurScale) * (bodyPosSpd * 1.5f);

						Vector3 layFlatRot = new Vector3(90.0f, 0.0f, 0.0f);
						// The footprint is placed just under the ray hit and laid flat by adding
						// 90 degrees of pitch to the surface-aligned rotation; audio plays only
						// for the player.
						GameObject footprint = Instantiate(footprintPrefab, gizmoPointR + new Vector3(0, -0.125f, 0), Quaternion.Euler(gizmoRotR + layFlatRot)) as GameObject;
						footprint.isStatic = true;
						if(isPlayer) 
						{
							PlayFootstepAudio ();
						}
					}else 
					{
						landCounter++;
					}
				}
			}
			break;
		// Mirror of the right-leg case, using the left leg's points and rays.
		case -1:
			if(!legUpL) 
			{
				if(!legUpR) 
				{
					if(moving) 
					{
						LeftStep ();
						stopStepCounter = 0;
					}else 
					{
						if(stopStepCounter < maxStopStepCounter) 
						{
							LeftStep ();
							stopStepCounter++;
						}
					}
				}
			}else 
			{
				if(stepCounter < stepDurationCur) 
				{
					stepCounter++;
					legCurPosL += (legAirPosL - legCurPosL) * (legSpd * 1.5f);
					landCounter = 0;
					legGroundPosL.y = (gizmoPointL.y - legLength);
				}else 
				{
					legCurPosL += (legGroundPosL - legCurPosL) * legSpd;

					if(landCounter >= landDurationCur) 
					{
						legUpL = false;
						legTurn *= -1;

						bodyCurScale += (bodyMaxScale - bodyCurScale) * (bodyPosSpd * 1.5f);

						Vector3 layFlatRot = new Vector3(90.0f, 0.0f, 0.0f);
						GameObject footprint = Instantiate(footprintPrefab, gizmoPointL + new Vector3(0, -0.125f, 0), Quaternion.Euler(gizmoRotL + layFlatRot)) as GameObject;
						footprint.isStatic = true;
						if(isPlayer) 
						{
							PlayFootstepAudio ();
						}
					}else 
					{
						landCounter++;
					}
				}
			}
			break;
		}
	}

	/// <summary>
	/// Empty body, so an onBmx biped skips all leg motion.
	/// </summary>
	void BmxMotion() 
	{
		
	}

	/// <summary>
	/// Writes the limb points into the line renderers. Each leg has three points (hip, foot, toe
	/// offset along graphics right); each human arm has two (shoulder, hand).
	/// </summary>
	void ApplyLegPoints() 
	{
		float curWidth;

		myLegRendererL.SetPosition (0, legBasePosL);
		myLegRendererR.SetPosition (0, legBasePosR);

		myLegRendererL.SetPosition (1, legCurPosL);
		myLegRendererR.SetPosition (1, legCurPosR);

		if(isHuman) 
		{
			//Arms

			float shoulderOffset = 0.30f;

			// Shoulders sit 0.4 up and ±0.3 along graphics forward from the body, recomputed each
			// frame so the arms follow the body.
			armBasePosL = myGraphics.position + (myGraphics.forward * shoulderOffset) + (myTransform.up * 0.4f);
			armBasePosR = myGraphics.position - (myGraphics.forward * shoulderOffset) + (myTransform.up * 0.4f);

			if(!flee) 
			{
				armRelaxPosL = myGraphics.position + (myGraphics.forward * shoulderOffset) - (myTransform.up * armLength);
				armRelaxPosR = myGraphics.position - (myGraphics.forward * shoulderOffset) - (myTransform.up * armLength);

				armTargetPosL = myGraphics.position + (myGraphics.forward * shoulderOffset) - (myTransform.up * armLength * 0.75f) + (myGraphics.right * armLength * 0.3f);
				armTargetPosR = myGraphics.position - (myGraphics.forward * shoulderOffset) - (myTransform.up * armLength * 0.75f) + (myGraphics.right * armLength * 0.3f);

				armBackPosL = myGraphics.position + (myGraphics.forward * shoulderOffset) - (myTransform.up * armLength * 0.75f) - (myGraphics.right * armLength * 0.3f);
				armBackPosR = myGraphics.position - (myGraphics.forward * shoulderOffset) - (myTransform.up * armLength * 0.75f) - (myGraphics.right * armLength * 0.3f);
			}else if(flee) 
			{
				// While fleeing, every arm pose is raised above the shoulders and swings wider,
				// 0.5 instead of 0.3 of the arm length.
				armRelaxPosL = myGraphics.position + (myGraphics.forward * shoulderOffset * 1.1f) + (myTransform.up * armLength);
				armRelaxPosR = myGraphics.position - (myGraphics.forward * shoulderOffset * 1.1f) + (myTransform.up * armLength);

				armTargetPosL = myGraphics.position + (myGraphics.forward * shoulderOffset * 1.1f) + (myTransform.up * armLength * 0.8f) + (myGraphics.right * armLength * 0.5f);
				armTargetPosR = myGraphics.position - (myGraphics.forward * shoulderOffset * 1.1f) + (myTransform.up * armLength * 0.8f) + (myGraphics.right * armLength * 0.5f);

				armBackPosL = myGraphics.position + (myGraphics.forward * shoulderOffset * 1.1f) + (myTransform.up * armLength * 0.8f) - (myGraphics.right * armLength * 0.5f);
				armBackPosR = myGraphics.position - (myGraphics.forward * shoulderOffset * 1.1f) + (myTransform.up * armLength * 0.8f) - (myGraphics.right * armLength * 0.5f);

			}

			myArmRendererL.SetPosition (0, armBasePosL);
			myArmRendererR.SetPosition (0, armBasePosR);

			myArmRendererL.SetPosition (1, armCurPosL);
			myArmRendererR.SetPosition (1, armCurPosR);

			// Toe offset: 0.4 for humans and 0.2 for others.
			curWidth = 0.4f;
		}else 
		{
			curWidth = 0.2f;
		}

		Vector3 pointL = legCurPosL + (myGraphics.right * curWidth);
		Vector3 pointR = legCurPosR + (myGraphics.right * curWidth);

		myLegRendererL.SetPosition (2, pointL);
		myLegRendererR.SetPosition (2, pointR);
	}

	/// <summary>
	/// Starts a left step: it raises the leg, restarts the shared swing counter, and picks random
	/// air and ground points ahead of the root along the input.
	/// </summary>
	void LeftStep() 
	{
		legUpL = true;
		stepCounter = 0;

		float stepLength = 0;
		if(!isHuman) 
		{
			if(!sprinting) 
			{
				// Non-humans (legLength 0.25) reach 4 to 5 × 0.5 = 2 to 2.5 per unit of input;
				// sprinting scales this by 0.01. Humans reach 4 to 5 × 0.6375, about 2.55 to 3.19.
				stepLength = Random.Range (stepLengthMin, stepLengthMax) * (legLength * 2f);
			}else 
			{
				stepLength = Random.Range (stepLengthMin, stepLengthMax) * (legLength * 2f) * 0.01f;
			}
		}else 
		{
			stepLength = Random.Range (stepLengthMin, stepLengthMax) * (legLength * 0.85f);
		}

		float stepHeight = Random.Range(stepHeightMin, stepHeightMax);

		// The left foot starts slightly ahead of the root in proportion to speed, plus a random
		// 0.1 to 0.3 along graphics forward.
		Vector3 tempBase = (myTransform.position + (myGraphics.forward * (0.15f * spdCur))) - (myTransform.up * 0.5f);

		legAirPosL = tempBase + new Vector3 (horInput * stepLength, stepHeight, verInput * stepLength) + 
			(myGraphics.forward * Random.Range(0.1f, 0.3f));

		// The ground y is a placeholder; the swing phase overwrites it from the ground ray.
		legGroundPosL = new Vector3 (legAirPosL.x, -legLength, legAirPosL.z);
	}

	/// <summary>
	/// Mirror of LeftStep, except the right foot is offset behind the root along graphics forward.
	/// </summary>
	void RightStep() {
		legUpR = true;
		stepCounter = 0;

		float stepLength = 0;
		if(!isHuman) 
		{
			if(!sprinting) 
			{
				stepLength = Random.Range (stepLengthMin, stepLengthMax) * (legLength * 2f);
			}else 
			{
				stepLength = Random.Range (stepLengthMin, stepLengthMax) * (legLength * 2f) * 0.01f;
			}
		}else 
		{
			stepLength = Random.Range (stepLengthMin, stepLengthMax) * (legLength * 0.85f);
		}

		float stepHeight = Random.Range(stepHeightMin, stepHeightMax);

		Vector3 tempBase = (myTransform.position - (myGraphics.forward * (0.15f * spdCur))) - (myTransform.up * 0.5f);

		legAirPosR = tempBase + new Vector3 (horInput * stepLength, stepHeight, verInput * stepLength) +
			(myGraphics.forward * -Random.Range(0.1f, 0.3f));

		legGroundPosR = new Vector3 (legAirPosR.x, -legLength, legAirPosR.z);
	}

	/// <summary>
	/// Spawns one big explosion, two small ones within ±1 on each axis, and one junk object 0.5 to
	/// 1 away on x and z and 0 to 2 up. It then adds ash and destroys this object.
	/// </summary>
	void Explode() 
	{
		Instantiate(bigExplosionPrefab, myTransform.position, Quaternion.identity);

		int spawnNum = 2;
		for (int i = 0; i < spawnNum; i++) 
		{
			float randX = 1;
			float randY = 1;
			float randZ = 1;

			Vector3 randVec = new Vector3(Random.Range(randX, -randX), Random.Range(randY, -randY), Random.Range(randZ, -randZ));
			Instantiate(smallExplosionPrefab, myTransform.position + randVec, Quaternion.identity);
		}

		spawnNum = 1;
		for (int i = 0; i < spawnNum; i++) 
		{
			Vector3 randVec = Vector3.zero;
			if(Random.value > 0.5f) 
			{
				randVec.x = Random.Range(0.5f, 1.0f);
			}else {
				randVec.x = -Random.Range(0.5f, 1.0f);
			}
			randVec.y = Random.Range(0.0f, 2.0f);
			if(Random.value > 0.5f) 
			{
				randVec.z = Random.Range(0.5f, 1.0f);
			}else {
				randVec.z = -Random.Range(0.5f, 1.0f);
			}

			Vector3 spawnPoint = myTransform.position + randVec;

			Instantiate(junkObjectPrefab, spawnPoint, Quaternion.identity);
		}

		Instantiate(ashParticlesPrefab, myTransform.position, Quaternion.identity);

		Destroy (gameObject);
	}

	/// <summary>
	/// Marks the biped dead and counts frames; once the count reaches explodeDuration, the exploded
	/// flag makes sure Explode runs once.
	/// </summary>
	void Die ()
	{
		died = true;

		if(explodeCounter >= explodeDuration) 
		{
			if(!exploded) 
			{
				Explode ();
				exploded = true;
			}
		}else 
		{
			explodeCounter++;	
		}
	}

	/// <summary>
	/// Casts a ray from each hip toward its landing target to find the ground under the foot.
	/// </summary>
	void CastFeetRays () 
	{
		Vector3 rayPointBegL = legBasePosL;
		Vector3 rayPointBegR = legBasePosR;

		Vector3 rayDirL = Vector3.zero;
		Vector3 rayDirR = Vector3.zero;

		// A ray direction is set only when the landing target is below the hip; otherwise it stays
		// zero.
		if(legGroundPosL.y < legBasePosL.y) 
		{
			rayDirL = (legGroundPosL - legBasePosL).normalized;
		}

		if(legGroundPosR.y < legBasePosR.y) 
		{
			rayDirR = (legGroundPosR - legBasePosR).normalized;
		}

		float legDist = legLength;

		// Ray stores a normalized direction, and the casts use an unlimited distance.
		Ray rayBegL = new Ray(rayPointBegL, rayDirL * legDist);
		Ray rayBegR = new Ray(rayPointBegR, rayDirR * legDist);

		RaycastHit rayHitL;
		if(Physics.Raycast(rayBegL, out rayHitL, Mathf.Infinity, inverseKinematicsLayerMask)) 
		{
			if(rayHitL.transform.CompareTag("ground")) 
			{
				// The stored point is replaced only while it lies below the graphics root, then
				// lifted 0.15 above the hit.
				if(gizmoPointL.y < myGraphics.position.y) 
				{
					gizmoPointL = rayHitL.point + new Vector3(0, 0.15f, 0);
					// Rotation that tilts the graphics' up axis onto the surface normal, applied
					// on top of the current rotation.
					gizmoRotL = (Quaternion.FromToRotation (myGraphics.up, rayHitL.normal) * myGraphics.rotation).eulerAngles;
				}
			}
		}

		RaycastHit rayHitR;
		if(Physics.Raycast(rayBegR, out rayHitR, Mathf.Infinity, inverseKinematicsLayerMask)) 
		{
			if(rayHitR.transform.CompareTag("ground")) 
			{
				if(gizmoPointR.y < myGraphics.position.y) 
				{
					gizmoPointR = rayHitR.point + new Vector3(0, 0.15f, 0);
					gizmoRotR = (Quaternion.FromToRotation (myGraphics.up, rayHitR.normal) * myGraphics.rotation).eulerAngles;
				}
			}
		}
	}

	void PlayFootstepAudio () 
	{
		// Random pitch from 0.4 to 0.9 and a random clip; integer Random.Range excludes the
		// length, so the index stays in range when clips exist.
		myAudioSource.pitch = Random.Range (0.4f, 0.9f);
		myAudioSource.PlayOneShot (audioFootsteps [Random.Range (0, audioFootsteps.Length)]);	
	}

	/// <summary>
	/// Empty, so nothing is drawn in the editor.
	/// </summary>
	void OnDrawGizmos () 
	{

	}
}
