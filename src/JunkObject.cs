/*
 * Launches a scrap piece with a random impulse, then waits at least 90 frames and until it has
 * touched something. After that it bursts into particles, pushes nearby rigidbodies, zeroes the hp
 * of any RandomObject in range and destroys itself. Start applies the launch, OnCollisionEnter
 * marks it grounded, and Update counts frames and calls Explode once.
 */
using UnityEngine;

public class JunkObject : MonoBehaviour
{
	private Transform myTransform;
    private Rigidbody myRigidbody;
    
    private GameObject bigExplosionPrefab;
	private GameObject scrapParticlesPrefab;
	
	private AudioSource myAudioSource;
	
	private int destroyCounter;
	private int destroyDuration;
	
	private bool exploded;
    private bool isGrounded;
	
	void Start()
	{
		myTransform = transform;
		myRigidbody = GetComponent<Rigidbody>();
		
		myAudioSource = GetComponent<AudioSource>();
		
		destroyDuration = 90;
		destroyCounter = 0;
		
		exploded = false;
        isGrounded = false;
        
        bigExplosionPrefab = Resources.Load("Prefabs/Particles/fireExplosion2") as GameObject;
		scrapParticlesPrefab = Resources.Load("Prefabs/Particles/scrapParticles1") as GameObject;
		
		// Random.Range returns a value between its two bounds in either order, so the forward and
		// right pushes span -8 to 8, while the upward push always falls between 7 and 12.
		Vector3 forceToAdd = new Vector3(Random.Range(8.0f, -8.0f),Random.Range(7.0f, 12.0f),Random.Range(8.0f, -8.0f));
		myRigidbody.AddForce(myTransform.forward*forceToAdd.x, ForceMode.Impulse);
		myRigidbody.AddForce(myTransform.up*forceToAdd.y, ForceMode.Impulse);
		myRigidbody.AddForce(myTransform.right*forceToAdd.z, ForceMode.Impulse);
	}
	
	void Update()
	{
		if (!exploded)
		{
			if (destroyCounter < destroyDuration)
			{
				destroyCounter++;
			}
			else
			{
                // Explode sets exploded first, so this branch runs at most once.
                if (isGrounded) 
                {
				    Explode();
                }
			}
		}
	}
	
	void Explode()
	{
		exploded = true;
		
		int scrapParticlesNum = 5;
		
		for (int i = 0; i < scrapParticlesNum; i++)
		{
			Vector3 randomRotation = new Vector3 (0, Random.Range (360.0f, -360.0f), 0);

			Instantiate (scrapParticlesPrefab, myTransform.position, Quaternion.Euler (randomRotation));
		}
		
		CameraScript.Screenshake (3);
		
		Instantiate (bigExplosionPrefab, myTransform.position, Quaternion.identity);
		
		Vector3 pos = myTransform.position;
		float radius = 4.0f;
		float power = 10.0f;
    
		Collider[] hits = Physics.OverlapSphere (pos, radius);
 
		foreach (Collider hit in hits)
		{
			Rigidbody rb = hit.GetComponent<Rigidbody>();
			
			if (rb != null)
			{
				rb.AddExplosionForce (power, pos, radius, 10.0f);
 
				// Setting curHp to 0 makes that RandomObject start its own explosion countdown on
				// its next Update.
				if (hit.GetComponent<RandomObject>() != null)
				{
                    hit.GetComponent<RandomObject>().curHp = 0;
                }
			}
		}
		
		Destroy (gameObject);
	}
	void OnCollisionEnter(Collision hit)
	{
		// Contacts in the first 11 frames after Start are ignored, and once isGrounded is set it
		// never clears.
		if (destroyCounter > 10)
        {
            isGrounded = true;
        }
	}
}
