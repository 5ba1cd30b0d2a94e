/*
 * Runs a follow camera that trails the player at offset (0, 7, -7). On top of that it adds a zoom
 * along its forward axis, a sideways view offset taken from the head, random shake and a bloom
 * pulse. The static instance set in Start lets other scripts call BloomIncrease and Screenshake,
 * which only reset counters; later FollowPlayer calls then play the effect out frame by frame.
 * Update moves toward the targetPos that FollowPlayer computed on the previous frame, so the
 * camera lags its target by a frame.
 */
using UnityEngine;

using UnityStandardAssets.ImageEffects;

public class CameraScript : MonoBehaviour 
{
    /// <summary>
    /// Assigned in Start; the static methods read it, so calling them before this Start has run
    /// dereferences null.
    /// </summary>
    private static CameraScript instance;

    private Transform myTransform;
    private BloomOptimized myBloomOptimized;

    private Vector3 targetPos;
    private Vector3 offset;
    private Vector3 curPos;

    private Vector3 zoomOffset;
    private Vector3 shakeOffsetTarget;
    private Vector3 shakeOffsetCur;
    private Vector3 viewOffsetCur;
    private Vector3 viewOffsetTarget;
    private float shakeOffsetSpd;
    private float zoomDistNormal;
    private float zoomDistStart;
    private float zoomDistFire;
    private float zoomDistCur;
    private float zoomDistSpd;
    private float viewOffsetSpd;
    private float posSpd;

    private int bloomCounter;
    private int bloomDuration;
    private float bloomIntensityMin;
    private float bloomIntensityMax;
    private float bloomIntensityCur;
    private float bloomIntensitySpd;

    private int screenshakeCounter;
    private int screenshakeDuration;
    private float screenshakeMagnitude;

	private void Start () 
    {
        instance = this;

        myTransform = transform;
        myBloomOptimized = GetComponent<BloomOptimized>();

        offset = new Vector3(0, 7, -7);

        posSpd = 0.065f;
        curPos = GameManager.player.position + offset;
        zoomOffset = Vector3.zero;
        // The camera starts 20 units back along its forward axis and eases in to 0 at 0.005 of the
        // gap per frame.
        zoomDistStart = -20f;
        zoomDistNormal = 0;
        zoomDistFire = 1.75f;
        zoomDistCur = zoomDistStart;
        zoomDistSpd = 0.01f;

        shakeOffsetCur = Vector3.zero;
        shakeOffsetTarget = shakeOffsetCur;
        shakeOffsetSpd = 0.5f;

        viewOffsetCur = Vector3.zero;
        viewOffsetTarget = viewOffsetCur;
        viewOffsetSpd = 0.1f;

        bloomDuration = 2;
        bloomCounter = bloomDuration;
        bloomIntensityMin = 0f;
        bloomIntensityMax = 0.75f;
        bloomIntensityCur = bloomIntensityMin;
        bloomIntensitySpd = 0;

        screenshakeDuration = 20;
        screenshakeCounter = screenshakeDuration;
    }

    void Update()
    {
        // The camera closes 6.5% of the remaining distance per frame.
        curPos += (targetPos - curPos) * posSpd;
        myTransform.position = curPos;

        FollowPlayer();
    }

    private void FollowPlayer()
    {
        // Shifts the view 2 units against the head's right axis.
        viewOffsetTarget = GameManager.playerHead.right * -2;
        viewOffsetCur += (viewOffsetTarget - viewOffsetCur) * viewOffsetSpd;

        if (!InputManager.fireButtonHold)
        {
            zoomDistCur += (zoomDistNormal - zoomDistCur) * (zoomDistSpd * 0.5f);
            shakeOffsetCur += (Vector3.zero - shakeOffsetCur) * (shakeOffsetSpd * 0.5f);
        }
        else if (InputManager.fireButtonHold)
        {
            zoomDistCur += (zoomDistFire - zoomDistCur) * zoomDistSpd;

            float _maxShake = 0.8f;
            // A fresh random point within ±0.8 on each axis every frame fire is held, chased at
            // half its distance per frame.
            shakeOffsetTarget = new Vector3(Random.Range(_maxShake, -_maxShake), 
                                            Random.Range(_maxShake, -_maxShake), 
                                            Random.Range(_maxShake, -_maxShake));
            shakeOffsetCur += (shakeOffsetTarget - shakeOffsetCur) * shakeOffsetSpd;
        }
            
        // A positive distance moves along the camera's forward axis, so 1.75 while firing pushes
        // it in toward the scene.
        zoomOffset = myTransform.forward * zoomDistCur;

        targetPos = GameManager.player.position + offset + zoomOffset + viewOffsetCur + shakeOffsetCur;
            
        // The intensity is applied before this frame's update, so the shown bloom trails the
        // computed value by a frame.
        myBloomOptimized.intensity = bloomIntensityCur;

        // After a reset, bloom rises for 2 frames, then decays at a quarter of the rise speed.
        // With speed 0.5 it goes 0, 0.375, 0.5625 and then falls by 12.5% of its value per frame.
        if (bloomCounter < bloomDuration)
        {
            bloomCounter++;
            bloomIntensityCur += (bloomIntensityMax - bloomIntensityCur) * bloomIntensitySpd;
        }
        else
        {
            bloomIntensityCur += (bloomIntensityMin - bloomIntensityCur) * (bloomIntensitySpd * 0.25f);
        }

        // For 20 frames after Screenshake, the offset chases random points within ±magnitude at
        // 0.625 of the gap per frame; this stacks with the firing shake.
        if (screenshakeCounter < screenshakeDuration)
        {
            screenshakeCounter++;
            shakeOffsetTarget = new Vector3(Random.Range(screenshakeMagnitude, -screenshakeMagnitude), 
                                            Random.Range(screenshakeMagnitude, -screenshakeMagnitude), 
                                            Random.Range(screenshakeMagnitude, -screenshakeMagnitude));
            shakeOffsetCur += (shakeOffsetTarget - shakeOffsetCur) * (shakeOffsetSpd * 1.25f);
        }
    }
        
    /// <summary>
    /// The speed sets the rise step and, quartered, the decay step; it stays at 0, with no bloom,
    /// until first called.
    /// </summary>
    public static void BloomIncrease(float speed)
    {
        instance.bloomIntensitySpd = speed;
        instance.bloomCounter = 0;
    }

    /// <summary>
    /// Every screenshake also starts a bloom pulse at speed 0.5.
    /// </summary>
    public static void Screenshake(float magnitude)
    {
        BloomIncrease(0.5f);
        instance.screenshakeMagnitude = magnitude;
        instance.screenshakeCounter = 0;
    }
}
