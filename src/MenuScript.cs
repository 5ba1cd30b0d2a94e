/*
 * Runs the title screen. The meeuw object drifts toward a raised target while yawing back and
 * forth on a cosine. After a fixed delay, any key press stops the sway, nudges the object sideways
 * and loads scene 1 some frames later. All timers count frames, and Start pins the frame rate to
 * 60 so they map to time. Update applies the previous frame's position before computing the next
 * one.
 */
using UnityEngine;

public class MenuScript : MonoBehaviour
{
    private Transform meeuwObj;
    private AudioSource myAudioSource;
	
	private GameObject headClosed;
	private GameObject headOpen;
    
    private Vector3 startPos;
    private Vector3 targetPos;
    private Vector3 curPos;
    
	private Vector3 scarePos;
	
    private float posSpd;
    
    private int startCounter;
    private int startDuration;
    
    private int canGoCounter;
    private int canGoDuration;
    
    private int movingCounter;
    private int movingDuration;
	
	private int scareCounter;
	private int scareDuration;
    
	public float amplitude = 0.8f;
	public float omega = 2.0f;

    private float index;
	private float sinOffset;

    private float rotSpdMin;
    private float rotSpdMax;
    
	private float rotSpdCur;
    private float rotAcc;
	
	private bool pressed;
	
	void Start ()
    {
		Application.targetFrameRate = 60;
        QualitySettings.vSyncCount = 1;

        meeuwObj = GameObject.Find ("meeuw").transform;
        myAudioSource = GetComponent<AudioSource>();

        headClosed = meeuwObj.FindChild("headClosed").gameObject;
        headOpen = meeuwObj.FindChild("headOpen").gameObject;
        headOpen.SetActive(false);
        
        startPos = meeuwObj.localPosition;
        // The target is 2.75 units along the object's right and up axes from where it started, and
        // scarePos lies a further 0.4 units against its right axis.
        targetPos = startPos - (meeuwObj.right * 2.75f) + (meeuwObj.up * 2.75f);
		scarePos = targetPos - (meeuwObj.right * 0.4f);
        
        curPos = startPos;
		
		posSpd = 0.005f;
        
		startDuration = 120;
		startCounter = 0;
		
		canGoDuration = 240;
		canGoCounter = 0;
		
		movingDuration = 150;
		movingCounter = 0;
		
		scareDuration = 10;
		scareCounter = 0;
		
        rotSpdMin = 0.0f;
        rotSpdMax = 1.0f;
        rotSpdCur = rotSpdMin;
        rotAcc = 0.05f;
        
		pressed = false;
    }
	
	void Update ()
    {
        meeuwObj.localPosition = curPos;
        
        if (scareCounter < scareDuration)
        {
            scareCounter++;
            
            // This runs for the first 10 frames after Start and again for 10 frames after a key
            // press, each frame closing 1.75% (0.005 × 3.5) of the gap to scarePos.
            curPos += (scarePos - curPos)*(posSpd*3.5f);
        }
        
        if (!pressed)
        {
            // Rotate takes degrees, so the yaw per frame is at most 0.8 once rotSpdCur has eased
            // up to 1. rotSpdCur starts at 0, so the object holds still for the first 120 frames.
            meeuwObj.Rotate (0, sinOffset*rotSpdCur, 0);
        }
        
		index += Time.deltaTime;
		
		sinOffset = amplitude*Mathf.Cos (omega*index);
        
        if (startCounter >= startDuration)
        {
            curPos += (targetPos - curPos)*posSpd;

            rotSpdCur += (rotSpdMax - rotSpdCur)*rotAcc;
            
            // Input is accepted only after 120 + 240 = 360 frames, about six seconds at 60 fps.
            // After the press, 150 more frames pass before the scene loads.
            if (canGoCounter >= canGoDuration)
            {
                if (!pressed)
                {
                    if (Input.anyKey)
					{
						pressed = true;
						
						scareCounter = 0;
						
						if (myAudioSource.isPlaying)
						{
							myAudioSource.Stop ();
						}
					}
                }
                else
                {
                    if (movingCounter >= movingDuration)
                    {
                        Application.LoadLevel (1);
                    }
                    else
                    {
                        movingCounter++;
                    }
                }
            }
            else
            {
                canGoCounter++;
            }
        }
        else
        {
            startCounter++;
        }
	}
}
