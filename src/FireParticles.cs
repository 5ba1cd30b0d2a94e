/*
 * Reacts to particles from this fire emitter hitting other objects. Non-player bipeds catch fire
 * once, with hurt, bloom and an explosion. Random objects and cars lose one hp per collision and
 * sometimes spawn scrap. Objects tagged "hek" have their "graphics" child thrown loose with a
 * random impulse.
 */
using UnityEngine;

public class FireParticles : MonoBehaviour {

	private GameObject scrapParticlesPrefab;

	// Use this for initialization
	void Start () {
		// Loaded once here and reused by both scrap spawns below.
		scrapParticlesPrefab = Resources.Load("Prefabs/Particles/scrapParticles1") as GameObject;
	}
	
	void OnParticleCollision(GameObject hit){
		if(hit.GetComponent<BipedMovement>()){
			BipedMovement bipedMovement = hit.GetComponent<BipedMovement>();
			if(!bipedMovement.isPlayer){
				// Reset on every hit, even while already burning.
				bipedMovement.onFireCounter = 0;
				// The one-time effects run only when the biped first catches fire.
				if(!bipedMovement.onFire){
					bipedMovement.onFire = true;
					bipedMovement.moveDuration = 0;
					bipedMovement.GetHurt();
					CameraScript.BloomIncrease(0.15f);
					GameObject fireExplosionPrefab = Resources.Load("Prefabs/Particles/fireExplosion1") as GameObject;
					Instantiate (fireExplosionPrefab, hit.transform.position, hit.transform.rotation);
				}
			}
		}

		if(hit.GetComponent<RandomObject>()){
			RandomObject randomObject = hit.GetComponent<RandomObject>();
			
			randomObject.curHp-=1;
			
			randomObject.GetHit();
			
			randomObject.GoOnFire();

			// About a 20% chance of scrap per hit; cars below use 30%.
			if(Random.value>0.8f){
				Vector3 tempRot = new Vector3(0, Random.Range(360f, -360f), 0);
				Instantiate (scrapParticlesPrefab, hit.transform.position, Quaternion.Euler(tempRot));
			}
		}
		
		if(hit.GetComponent<CarScript>()){
			CarScript carScript =  hit.GetComponent<CarScript>();
			
			carScript.curHp-=1;

			carScript.GetHit();

			if(Random.value>0.7f){
				Vector3 tempRot = new Vector3(0, Random.Range(360f, -360f), 0);
				Instantiate (scrapParticlesPrefab, hit.transform.position, Quaternion.Euler(tempRot));
			}
		}
		
		if(hit.CompareTag("hek")){
			foreach (Transform child in hit.transform)
			{
				if(child.name=="graphics"){
					Rigidbody rb = child.GetComponent<Rigidbody>();
					rb.isKinematic = false;
					// Each component scales a different local axis: x along forward, y along up, z
					// along right.
					Vector3 force = new Vector3(Random.Range(3f, -3f), Random.Range(1f, -1f), Random.Range(3f, -3f));
					
					rb.AddForce(child.forward*force.x, ForceMode.Impulse);
					rb.AddForce(child.up*force.y, ForceMode.Impulse);
					rb.AddForce(child.right*force.z, ForceMode.Impulse);
					// Unparenting lets the freed body fall on its own, apart from the object.
					child.parent=null;
				}
			}
		}
	}
}
