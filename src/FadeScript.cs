/*
 * Waits fadeDuration frames, then eases the material colour toward a transparent-black target at
 * 0.001 per frame and destroys the object 240 frames later.
 */
using UnityEngine;

public class FadeScript : MonoBehaviour
{
    private Renderer myRenderer;

    private int fadeCounter;
    public int fadeDuration;
    private int removeCounter;
    private int removeDuration;

    private Color fadeCol;
    private float fadeSpd;

    void Awake()
    {
        myRenderer = GetComponent<Renderer>();

        // Awake sets this to 150, replacing any value given in the inspector.
        fadeDuration = 150;
        fadeCounter = 0;
        removeDuration = 240;
        removeCounter = 0;

        fadeCol = new Color(0, 0, 0, -1);
        fadeSpd = 0.001f;
    }

    void Update()
    {
        if (fadeCounter < fadeDuration)
        {
            fadeCounter++;
        }
        else
        {
            myRenderer.material.color = Color.Lerp(myRenderer.material.color, fadeCol, fadeSpd);

            removeCounter++;
            // Counts only after the wait, so the object lives 150 + 240 = 390 frames.
            if (removeCounter >= removeDuration) { Destroy(gameObject); }
        }
    }
}
