/*
 * Finds the player, its head, its BipedMovement and the AudioManager in Awake and stores them in
 * statics that the other scripts read. Those scripts rely on this Awake having run before their
 * own Start or Update. Each frame, R reloads scene 0 and Escape quits.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static int gameState;

    public static Transform player;
    public static Transform playerHead;
    public static Transform audioManagerObj;
    public static AudioManager audioManagerScript;
    public static BipedMovement playerScript;

    void Awake()
    {
        gameState = 0;

        player = GameObject.Find("player").transform;
        // Expects the path graphics/body/head under the player.
        playerHead = player.FindChild("graphics").FindChild("body").FindChild("head").transform;
        playerScript = player.GetComponent<BipedMovement>();

        audioManagerObj = GameObject.Find("AudioManager").transform;
        audioManagerScript = audioManagerObj.GetComponent<AudioManager>();

        // Both branches set the same values, so editor and builds get a 60 frame target with vSync
        // on every refresh.
        if (!Application.isEditor)
        {
            Application.targetFrameRate = 60;
            QualitySettings.vSyncCount = 1;
        }
        else if (Application.isEditor)
        {
            Application.targetFrameRate = 60;
            QualitySettings.vSyncCount = 1;
        }
    }

    void Update()
    {
        ControlGame();
    }

    private void ControlGame()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            // Loads the first scene in the build list again, which reruns this Awake and refills
            // the statics.
            Application.LoadLevel(0);
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
