/*
 * Runs a destructible car. Each hit pulses its scale up and sometimes flashes its materials white.
 * Once curHp reaches zero, it counts down explodeDuration frames, spawns one big and four small
 * explosions, and 0.075 seconds later swaps to the destroyed body, wheels and smoke, shakes the
 * camera and throws junk. GetHit is the outside entry point; this class only reads curHp and never
 * lowers it. The exploding and exploded flags only move forward, so the destruction runs once.
 * Start caches each material with its original colour so later flashes can be undone.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarScript : MonoBehaviour 
{
    private Transform myTransform;
    private Transform myGraphics;

    private GameObject smallExplosionPrefab;
    private GameObject bigExplosionPrefab;
    private GameObject junkObjectPrefab;

    private GameObject carBaseNormal;
    private GameObject carBaseDestroyed;

    /// <summary>
    /// Parallel lists: the colour at each index is the original colour of the material at that
    /// index.
    /// </summary>
    private List<Color> myColors = new List<Color>();
    private List<Material> myMaterials = new List<Material>();
    private List<GameObject> myWheelsNormal = new List<GameObject>();
    private List<GameObject> myWheelsDestroyed = new List<GameObject>();

    private Renderer carBaseNormalRenderer;

    private AudioSource myAudioSource;

    private GameObject mySmokeParticles;

    private bool exploding;
    private bool exploded;
    private int explodeCounter;
    private int explodeDuration;

    /// <summary>
    /// Toggles between 1 and -1; only at 1 does a hit enlarge the car.
    /// </summary>
    private int canGetHit;
    private int canGetHitCounter;
    private int canGetHitRate;
    private int maxHp;
    public int curHp;

    private Vector3 minScale;
    private Vector3 maxScale;
    private Vector3 curScale;
    private float scaleSpd;

    /// <summary>
    /// GetHit sets this to 0, opening a 10-frame window that Update counts through.
    /// </summary>
    public int growCounter;
    private int growDuration;

	private void Start () 
    {
        myTransform = transform;
        myGraphics = myTransform.FindChild("graphics").transform;

        carBaseNormal = myGraphics.FindChild("carBaseNormal").gameObject;
        carBaseDestroyed = myGraphics.FindChild("carBaseDestroyed").gameObject;

        myAudioSource = GetComponent<AudioSource>();

        mySmokeParticles = myTransform.FindChild("smokeParticles").gameObject;
        mySmokeParticles.SetActive(false);

        carBaseNormalRenderer = carBaseNormal.GetComponent<Renderer>();

		exploding = false;
        exploded = false;
		explodeDuration = 10;
		explodeCounter = 0;

        growDuration = 10;
        growCounter = 0;

        canGetHit = 1;
        canGetHitCounter = 0;
        canGetHitRate = 2;
        maxHp = 100;
        curHp = maxHp;

        bigExplosionPrefab = Resources.Load("Prefabs/Particles/fireExplosion2") as GameObject;
        smallExplosionPrefab = Resources.Load("Prefabs/Particles/fireExplosion1") as GameObject;

        junkObjectPrefab = Resources.Load("Prefabs/junkObject1") as GameObject;

        minScale = myTransform.localScale;
        maxScale = minScale * 1.05f;
        curScale = minScale;
        scaleSpd = 0.8f;

        // Saves every body material and its colour so ColorNormal can restore them by index.
        foreach (Material _tempMat in carBaseNormalRenderer.materials)
        {
            myColors.Add(_tempMat.color);
            myMaterials.Add(_tempMat);
        }

        // Only direct children of graphics named exactly "wheel" or "wheelDestroyed" are taken.
        // Explode pairs the two lists by index, so they must match in count and order.
        foreach (Transform _child in myGraphics)
        {
            if (_child.name == "wheel")
            {
                myWheelsNormal.Add(_child.gameObject);
            }
            else if (_child.name == "wheelDestroyed")
            {
                myWheelsDestroyed.Add(_child.gameObject);
                _child.gameObject.SetActive(false);
            }
        }
	}

	void Update () 
    {
        myTransform.localScale = curScale;

        // During the window, canGetHit flips every 2 frames, so hits land only on alternating
        // pairs of frames.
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

        if ((canGetHit == -1) || (growCounter >= growDuration))
        {
            // While hits are blocked or the window is over, scale moves 60% of the way back to
            // normal each frame and colours are restored.
            curScale += (minScale - curScale) * (scaleSpd * 0.75f);
            ColorNormal();
        }


        if (!exploded)
        {
            // Until destruction, the normal body is forced visible and the wrecked one hidden each
            // frame.
            if (!carBaseNormal.activeSelf)
            {
                carBaseNormal.SetActive(true);
            }
            if (carBaseDestroyed.activeSelf)
            {
                carBaseDestroyed.SetActive(false);
            }

            if (!exploding)
            {
                if (curHp <= 0)
                {
                    exploding = true;
                }
            }
            else if (exploding)
            {
                explodeCounter++;

                // With 10 frames of delay; exploded becomes true here, so this block and the
                // spawns below run once.
                if (explodeCounter >= explodeDuration)
                {
                    exploded = true;

                    Instantiate(bigExplosionPrefab, myTransform.position, Quaternion.identity);

                    float _explosionNum = 4;

                    for (int _counter = 0; _counter < _explosionNum; _counter++)
                    {
                        float _explosionOffsetX = 2;
                        float _explosionOffsetY = 2;
                        float _explosionOffsetZ = 4;
                            
                        // Small blasts land within ±2 on x and y and ±4 on z of the car.
                        Vector3 _explosionOffset = new Vector3(Random.Range(_explosionOffsetX, -_explosionOffsetX),
                            Random.Range(_explosionOffsetY, -_explosionOffsetY),
                            Random.Range(_explosionOffsetZ, -_explosionOffsetZ));

                        Instantiate(smallExplosionPrefab, myTransform.position + _explosionOffset, Quaternion.identity);
                    }

                    ColorFlash();
                    // Invoke finds the method by its name string, so renaming Explode breaks the
                    // delayed swap.
                    Invoke("Explode", 0.075f);
                }
            }
        }
    }
        
    private void Explode()
    {
        if (!carBaseDestroyed.activeSelf)
        {
            carBaseDestroyed.SetActive(true);
        }
        if (carBaseNormal.activeSelf)
        {
            carBaseNormal.SetActive(false);
        }

        for (int _counter = 0; _counter < myWheelsNormal.Count; _counter++)
        {
            myWheelsNormal[_counter].SetActive(false);
            // Indexes both lists with the normal count; there must be at least as many destroyed
            // wheels.
            myWheelsDestroyed[_counter].SetActive(true);
        }

        if (!mySmokeParticles.activeSelf)
        {
            mySmokeParticles.SetActive(true);
        }

        CameraScript.Screenshake(6);

        // The 35% pop is eased back to normal by Update afterwards, since the grow window has
        // ended.
        curScale += curScale * 0.35f;

        int _junkObjectNum = 3;

        for (int _counter = 0; _counter < _junkObjectNum; _counter++)
        {
            Vector3 _junkOffset = Vector3.zero;

            // Junk lands 0.5 to 1 away on x and on z with a random sign, and 0 to 2 up, so it
            // never starts within 0.5 of the centre on those axes.
            if (Random.value > 0.5f)
            {
                _junkOffset.x = Random.Range(0.5f, 1f);
            }
            else
            {
                _junkOffset.x = -Random.Range(0.5f, 1f);
            }
            _junkOffset.y = Random.Range(0, 2f);
            if (Random.value > 0.5f)
            {
                _junkOffset.z = Random.Range(0.5f, 1f);
            }
            else
            {
                _junkOffset.z = -Random.Range(0.5f, 1f);
            }
            Vector3 _junkPos = myTransform.position + _junkOffset;

            Instantiate(junkObjectPrefab, _junkPos, Quaternion.identity);
        }
    }

    public void GetHit()
    {
        if (!exploded)
        {
            // Every hit reopens the grow window, even when canGetHit is -1 and the scale is not
            // changed.
            growCounter = 0;

            if (canGetHit == 1)
            {
                // Moves 80% of the way toward 1.05 times the original scale; about 45% of hits
                // also flash white.
                curScale += (maxScale - curScale) * scaleSpd;
                if (Random.value > 0.55f)
                    ColorFlash();
            }
        }
    }

    private void ColorFlash()
    {
        foreach (Material _tempMat in carBaseNormalRenderer.materials)
        {
            // The white lasts until the next frame that runs ColorNormal.
            _tempMat.color = Color.white;
        }
    }

    private void ColorNormal()
    {
        for (int _counter = 0; _counter < myMaterials.Count; _counter++)
        {
            myMaterials[_counter].color = myColors[_counter];
        }
    }

    private void PlayDamageSound()
    {
        if (myAudioSource != null)
        {
            myAudioSource.volume = 0.25f;
            myAudioSource.pitch = Random.Range(0.5f, 0.9f);
            // Integer Random.Range excludes its upper bound, so any index into audioDamage is
            // valid.
            myAudioSource.PlayOneShot(GameManager.audioManagerScript.audioDamage[Random.Range(0, GameManager.audioManagerScript.audioDamage.Length)]);
        }
    }
}
