/*
 * Holds a renderer at startCol for 120 frames, then blends its colour toward fadeCol by spd each
 * frame. It destroys the object at frame 150, so the visible fade lasts about 30 frames.
 */
using UnityEngine;

public class FadeScreen : MonoBehaviour
{
    private Renderer myRenderer;

    public Color startCol;
    public Color fadeCol;
    public float spd;

    private int fadeCounter;
    private int fadeDuration;
    private int removeCounter;
    private int removeDuration;

    void Start()
    {
        myRenderer = GetComponent<Renderer>();
        myRenderer.material.color = startCol;

        fadeDuration = 120;
        fadeCounter = 0;
        removeDuration = 150;
        removeCounter = 0;
    }

    void Update()
    {
        if (fadeCounter >= fadeDuration)
        {
            // spd is the fraction of the remaining colour gap closed per frame; at 1 or above the
            // colour jumps straight to fadeCol.
            myRenderer.material.color = Color.Lerp(myRenderer.material.color, fadeCol, spd);
        }
        else
        {
            myRenderer.material.color = startCol;
            fadeCounter++;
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
