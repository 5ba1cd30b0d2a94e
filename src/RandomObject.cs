/*
 * Makes a scenery prop react to damage. Each GetHit call swells it slightly and may flash it
 * white. Once curHp reaches zero, it waits a few frames and spawns fire bursts, then darkens,
 * jumps on a random impulse, pops larger and plays a sound. Start records the starting scale and
 * every material's color so Update can ease the scale back and restore the colors between hits.
 * Audio is enabled only while the player is within 15 units.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
 
public class RandomObject : MonoBehaviour
{
	private Transform myTransform;
    private Renderer myRenderer;
	
	private Rigidbody myRigidbody;
	
	private AudioSource myAudioSource;

    private GameObject onSmokeParticlePrefab;
	private GameObject onFireParticlePrefab;
	
	private GameObject smallExplosionPrefab;
	private GameObject bigExplosionPrefab;
	
	private ParticleSystem onSmokeParticleSystem;
	private ParticleSystem onFireParticleSystem;
	
    public bool beSilent;
    public bool onFire;
    
    private Vector3 minScale;
    private Vector3 maxScale;
    
    private Vector3 curScale;
    private float scaleSpd;

    public int growCounter;
    private int growDuration;
	
	private bool exploding;
	private bool exploded;
	
	private int explodeCounter;
	private int explodeDuration;

    private int canGetHit;
    private int canGetHitCounter;
    private int canGetHitRate;
    
	private int maxHp;
	public int curHp;
    
	List<Color> myColors = new List<Color> ();
	List<Material> myMaterials = new List<Material> ();
	
	Color colExploded;
 
	void Start()
	{
		myTransform = transform;
		myRenderer = GetComponent<Renderer>();
		myRigidbody = GetComponent<Rigidbody>();
		
		if (!beSilent)
		{
			myAudioSource = GetComponent<AudioSource>();
			
			// A spatial blend of 0 plays the source as 2D, so distance matters only through the
			// on/off check in Update.
			myAudioSource.spatialBlend = 0.0f;
		}
		
		onSmokeParticlePrefab = Resources.Load("Prefabs/Particles/smokeParticles1") as GameObject;
		onFireParticlePrefab = Resources.Load("Prefabs/Particles/onActorFireParticles") as GameObject;
		
		bigExplosionPrefab = Resources.Load("Prefabs/Particles/fireExplosion2") as GameObject;
		smallExplosionPrefab = Resources.Load("Prefabs/Particles/fireExplosion1") as GameObject;
		
		onFire = false;
		
		exploding = false;
		exploded = false;
		
		explodeDuration = 5;
		explodeCounter = 0;

        growDuration = 10;
        growCounter = 0;
        
        canGetHit = 1;
        canGetHitCounter = 0;
        canGetHitRate = 2;
        
		minScale = myTransform.localScale;
		maxScale = minScale*1.05f;
        
        curScale = minScale;
        scaleSpd = 0.8f;
        
		maxHp = 4;
		curHp = maxHp;
		
		// Colors are stored by index alongside their materials, so ColorNormal and ColorExploded
		// can restore or overwrite them in the same order.
		foreach (Material mat in myRenderer.materials)
		{	
			myColors.Add (mat.color);
			myMaterials.Add (mat);
		}
		
		colExploded = new Color (0.15f, 0.15f, 0.15f, 1.0f);
	}
	public void GoOnFire()
	{
		if (!onFire)
		{
			onFire = true;
			
			GameObject tempOnFire = Instantiate (onFireParticlePrefab, myTransform.position, Quaternion.identity) as GameObject;
			
			tempOnFire.transform.parent = myTransform;
			
			onFireParticleSystem = tempOnFire.GetComponent<ParticleSystem> ();
			
			// The particle system is started 0.025 seconds later through Invoke, which finds
			// StartFire by its name string.
			Invoke ("StartFire", 0.025f);
		}
	}
	void StartFire()
	{
		if (!onFireParticleSystem.isPlaying)
		{
			onFireParticleSystem.Play ();
		}
	}
	void StartSmoke()
	{
		GameObject tempOnSmoke = Instantiate (onSmokeParticlePrefab, myTransform.position, Quaternion.identity) as GameObject;
			
		tempOnSmoke.transform.parent = myTransform;
			
		onSmokeParticleSystem = tempOnSmoke.GetComponent<ParticleSystem> ();
		
		if (!onSmokeParticleSystem.isPlaying)
		{
			onSmokeParticleSystem.Play ();
		}
	}
	void Update()
	{
        if (!beSilent)
		{
            float dist = Vector3.Distance(myTransform.position, GameManager.player.position);

            if (dist <= 15.0f)
            {
                myAudioSource.enabled = true;
            }
            else
            {
                myAudioSource.enabled = false;
            }
        }
        myTransform.localScale = curScale;
        
        // For the 10 frames after a hit, canGetHit flips between 1 and -1 every 2 frames. GetHit
        // only grows the prop while it is 1, and after those frames it stays at 1.
        if (growCounter < growDuration)
        {
            growCounter++;
            
            canGetHitCounter++;
            
            if (canGetHitCounter >= canGetHitRate)
            {
                canGetHitCounter = 0;
                
                canGetHit *= -1;
            }
        }
        else
        {
            canGetHit = 1;
        }
        
        if (canGetHit == -1 || growCounter >= growDuration)
        {
            // Each shrinking frame closes 60% of the gap to minScale (0.8 × 0.75). For example, a
            // scale 4% above the start drops to 1.6% above, then 0.64%. This still runs after the
            // explosion, so the 35% pop from Explode also fades back.
            curScale += (minScale - curScale)*(scaleSpd*0.75f);
            
            if (!exploded)
            {
                ColorNormal ();
            }
        }
        
		if (!exploded)
		{
			if (!exploding)
			{
				// curHp is public and is set from outside, for example to 0 by JunkObject.Explode.
				if (curHp <= 0)
                {
					exploding = true;
				}
			}
			else
			{
				// This counts 5 frames from the moment hp ran out before the bursts appear.
				explodeCounter++;
				
				if (explodeCounter >= explodeDuration)
				{
					exploded = true;
					
					Instantiate (bigExplosionPrefab, myTransform.position, Quaternion.identity);
					
					float maxSmallExplosions = 2.0f;
					
					// maxSmallExplosions is a float, so the loop runs for i = 0 and 1, giving two
					// extra bursts, each within ±2 on x and y and ±4 on z of the prop.
					for (int i = 0; i < maxSmallExplosions; i++)
					{
						float randomX = 2.0f;
						float randomY = 2.0f;
						float randomZ = 4.0f;
						
						Vector3 randomPos = new Vector3 (UnityEngine.Random.Range (randomX, -randomX), UnityEngine.Random.Range (randomY, -randomY), UnityEngine.Random.Range (randomZ, -randomZ));

						Instantiate (smallExplosionPrefab, myTransform.position + randomPos, Quaternion.identity);
					}
					
					ColorFlash ();
					
					// The darkening, impulse and pop follow 0.075 seconds after the white flash.
					// Because exploded is already true, Update no longer restores the normal
					// colors in between.
					Invoke ("Explode", 0.075f);
				}
			}
		}
	}

    void Explode()
	{
		ColorExploded ();
		
		Vector3 forceToAdd = new Vector3(UnityEngine.Random.Range(6.0f, -6.0f),UnityEngine.Random.Range(3.0f, -3.0f),UnityEngine.Random.Range(6.0f, -6.0f));
		myRigidbody.AddForce(myTransform.forward*forceToAdd.x, ForceMode.Impulse);
		myRigidbody.AddForce(myTransform.up*forceToAdd.y, ForceMode.Impulse);
		myRigidbody.AddForce(myTransform.right*forceToAdd.z, ForceMode.Impulse);
		
		CameraScript.Screenshake(UnityEngine.Random.Range(1.0f, 2.5f));
		
		curScale += curScale*0.35f;
		
		if (!beSilent)
		{
			PlayExplosionSound ();
		}
	}
	public void GetHit()
	{
		if (!exploded)
		{
			growCounter = 0;
			
			if (canGetHit == 1)
			{
				// This closes 80% of the gap to 1.05 times the start scale, so from the start
				// scale it jumps to 1.04 times it.
				curScale += (maxScale - curScale)*(scaleSpd);
				
				if (UnityEngine.Random.value > 0.65f)
				{
					ColorFlash ();
				}
			}
		}
	}
	void ColorFlash()
	{
		foreach (Material mat in myRenderer.materials)
		{	
			mat.color = Color.white;
		}
	}
	void ColorNormal()
	{
		for (int i = 0; i < myMaterials.Count; i++)
		{
			myMaterials [i].color = myColors [i];
		}
	}
	void ColorExploded()
	{
		for (int i = 0; i < myMaterials.Count; i++)
		{
			myMaterials [i].color = colExploded;
		}
	}
	void PlayExplosionSound()
	{
		// myAudioSource is only assigned when beSilent is false, hence the null check.
		if (myAudioSource != null)
		{
			myAudioSource.volume = 0.5f;
			myAudioSource.pitch = UnityEngine.Random.Range (0.5f, 0.9f);
			
			// The integer Random.Range excludes its upper bound, so the index stays within
			// audioExplosion whenever the array holds clips.
			myAudioSource.PlayOneShot (GameManager.audioManagerScript.audioExplosion [UnityEngine.Random.Range (0, GameManager.audioManagerScript.audioExplosion.Length)]);
		}
	}
}
