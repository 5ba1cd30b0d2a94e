/*
 * Runs a collectible that spins slowly and pulses in size. When the player comes within 2 units,
 * it plays a sound once, grows, shifts its colour toward collectCol and destroys itself 30 frames
 * later.
 */
using UnityEngine;

public class Frietje : MonoBehaviour
{
    // Vibration Amplitude
     
    public float amplitude = 0.2f;
     
    // Vibration Speed

    public float omega = 2f;

    private Transform myTransform;
    private Transform myGraphics;

    private Renderer myGraphicsRenderer;

    private AudioSource myAudioSource;

    private bool collected;

    private int removeCounter;
    private int removeDuration;

    private Vector3 minScale;
    private Vector3 maxScale;
    private Vector3 curScale;
    private float scaleSpd;

    public Color collectCol;
    private float colSpd;

    /// <summary>
    /// Seconds since spawn, which drive the pulse.
    /// </summary>
    private float index;
    private float sinOffset;

    private float rotSpd;

    void Start()
    {
        myTransform = transform;
        myGraphics = myTransform.FindChild("graphics").transform;
        myGraphicsRenderer = myTransform.FindChild("graphics").GetComponent<Renderer>();
        myAudioSource = GetComponent<AudioSource>();

        collected = false;

        colSpd = 1.25f;

        minScale = myGraphics.localScale;
        maxScale = minScale * 1.5f;
        curScale = minScale;
        scaleSpd = 0.75f;

        removeDuration = 30;
        removeCounter = 0;

        // These values replace those set a few lines above, so the grow target is 1.25 times the
        // size at a step of 0.5.
        minScale = myGraphics.localScale;
        maxScale = minScale * 1.25f;
        curScale = minScale;
        scaleSpd = 0.5f;

        rotSpd = 0.1f;
    }

    void Update()
    {
        index += Time.deltaTime;

        sinOffset = amplitude * Mathf.Cos(omega * index);
        // Taking the absolute value makes the pulse only add size, on x and y: with amplitude 0.2,
        // x gains 0 to 0.2 and y gains 0 to 0.15.
        myGraphics.localScale = curScale + new Vector3(Mathf.Abs(sinOffset), Mathf.Abs(sinOffset * 0.75f), 0);

        // 0.1 degrees per frame, so the spin speed follows the frame rate.
        myTransform.Rotate(0, rotSpd, 0);

        if (!collected)
        {
            curScale += (minScale - curScale) * (scaleSpd * 0.75f);

            float _distance = Vector3.Distance(myTransform.position, GameManager.player.position);
            float _range = 2f;

            if (_distance <= _range)
            {
                // Set once, so the sound plays only on the first frame in range.
                collected = true;

                PlayFrietjeSound();
            }
        }
        else
        {
            curScale += (maxScale - curScale) * (scaleSpd * 1f);

            foreach (Material _mat in myGraphicsRenderer.materials)
            {
                // Color.Lerp clamps t to 1, so colSpd 1.25 sets each material to collectCol at
                // once.
                _mat.color = Color.Lerp(_mat.color, collectCol, colSpd);
            }

            if (removeCounter >= removeDuration)
            {
                Destroy(gameObject);
            }
            else
            {
                removeCounter++;
            }
        }
    }

    private void PlayFrietjeSound()
    {
        if (myAudioSource != null)
        {
            myAudioSource.volume = 0.8f;
            myAudioSource.pitch = Random.Range(0.7f, 0.9f);
            myAudioSource.PlayOneShot(GameManager.audioManagerScript.audioFrietje[Random.Range(0, GameManager.audioManagerScript.audioFrietje.Length)]);
        }
    }
}
