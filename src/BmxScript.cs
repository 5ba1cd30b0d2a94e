/*
 * Runs a rideable bike. The player mounts or leaves it by pressing a button within 4 units of it.
 * While mounted, the bike pins the player to its saddle, sets the leg targets on its pedals, and
 * moves and tilts itself from the player's input. Every speed eases toward a max or min by a
 * fraction of the remaining gap each frame, so it approaches the target without landing on it
 * exactly. Update reads input and shared state on GameManager.playerScript, then calls Movement,
 * which writes one rotation into both the bike graphics and the player graphics.
 */
using UnityEngine;

public class BmxScript : MonoBehaviour
{   
    private Transform myTransform;
    private Transform myGraphics;

    private Transform steer;
    private Transform wheelF;
    private Transform wheelB;
    private Transform zadel;
    private Transform trapperL;
    private Transform trapperR;
    private Transform bmxSpin;

    private FirstPersonController myController;

    /// <summary>
    /// Holds the graphics rotation between frames; the idle branch of Movement eases from this
    /// stored value rather than from the transform.
    /// </summary>
    private Quaternion curRot;

    private float wheelRotSpdMin;
    private float wheelRotSpdMax;
    private float wheelRotSpdCur;
    private float wheelRotSpdAcc;

    private float steerSpdMin;
    private float steerSpdMax;
    private float steerSpdAcc;

    private float rotSpdMin;
    private float rotSpdMax;
    private float rotSpdCur;
    private float rotSpdAcc;

    private float wheelieRotSpdMin;
    private float wheelieRotSpdMax;
    private float wheelieRotSpdCur;
    private float wheelieRotSpdAcc;

    private float bmxSpdMin;
    private float bmxSpdMax;
    private float bmxSpdCur;
    private float bmxSpdAcc;

    void Start()
    {
        myTransform = transform;
        // Each lookup expects the named child to exist; wheelFront sits under steer and the pedals
        // under bmxSpin, so they turn with those parents.
        myGraphics = myTransform.FindChild("graphics").transform;

        myController = GetComponent<FirstPersonController>();

        steer = myGraphics.FindChild("steer").transform;
        wheelF = steer.FindChild("wheelFront").transform;
        wheelB = myGraphics.FindChild("wheelBack").transform;
        wheelRotSpdMin = 0;
        wheelRotSpdMax = 8f;
        wheelRotSpdCur = wheelRotSpdMin;
        // The step is a fraction of the remaining gap: from rest, the first pedalling frame sets
        // the wheel speed to 8 * 0.075 = 0.6 degrees per frame.
        wheelRotSpdAcc = 0.075f;

        zadel = myGraphics.FindChild("zadel").transform;
        bmxSpin = myGraphics.FindChild("bmxSpin").transform;
        trapperL = bmxSpin.FindChild("trapperL").transform;
        trapperR = bmxSpin.FindChild("trapperR").transform;

        steerSpdMin = 0f;
        steerSpdMax = 1f;
        steerSpdAcc = 0.1f;

        rotSpdMin = 0f;
        rotSpdMax = 0.2f;
        rotSpdCur = rotSpdMin;
        rotSpdAcc = 0.025f;

        wheelieRotSpdMin = 0f;
        wheelieRotSpdMax = 30f;
        wheelieRotSpdCur = wheelieRotSpdMin;
        wheelieRotSpdAcc = 0.1f;

        bmxSpdMin = 0;
        bmxSpdMax = 0.175f;
        bmxSpdCur = bmxSpdMin;
        bmxSpdAcc = 0.15f;

        curRot = myGraphics.localRotation;
    }

    void Update()
    {
        float _distance = Vector3.Distance(myTransform.position, GameManager.player.position);
        float _range = 4f;

        // GetButtonDown and GetKeyDown report only the frame of the press, so one press flips
        // onBmx once, and only within 4 units.
        if (_distance <= _range)
        {
            if (Input.GetButtonDown("triggerGamepad") || Input.GetKeyDown(KeyCode.C))
            {
                GameManager.playerScript.onBmx = !GameManager.playerScript.onBmx;
            }
        }

        // Wheels and the pedal spinner turn every frame, even after dismounting, so they spin down
        // instead of stopping.
        wheelF.Rotate(0, -wheelRotSpdCur, 0);
        wheelB.Rotate(0, -wheelRotSpdCur, 0);
        bmxSpin.Rotate(0, -wheelRotSpdCur, 0);

        if (!GameManager.playerScript.onBmx)
        {
            // Without a rider, wheel speed decays at half rate: 0.0375 of the remaining speed per
            // frame.
            wheelRotSpdCur += (wheelRotSpdMin - wheelRotSpdCur) * (wheelRotSpdAcc * 0.5f);
        }
        else if (GameManager.playerScript.onBmx)
        {
            float _inputThreshold = 0.15f;

            // Input above 0.15 on either axis counts as pedalling.
            if (Mathf.Abs(GameManager.playerScript.horInput) > _inputThreshold || 
                Mathf.Abs(GameManager.playerScript.verInput) > _inputThreshold)
            {
                wheelRotSpdCur += (wheelRotSpdMax - wheelRotSpdCur) * wheelRotSpdAcc;
                rotSpdCur += (rotSpdMax - rotSpdCur) * rotSpdAcc;
                bmxSpdCur += (bmxSpdMax - bmxSpdCur) * bmxSpdAcc;
            }
            else
            {
                wheelRotSpdCur += (wheelRotSpdMin - wheelRotSpdCur) * (wheelRotSpdAcc * 0.5f);
                rotSpdCur += (rotSpdMin - rotSpdCur) * (rotSpdAcc * 0.75f);
                // Coasting slows at 0.15 * 0.15 = 0.0225 per frame against 0.15 when pedalling, so
                // the bike rolls much longer than it takes to reach speed.
                bmxSpdCur += (bmxSpdMin - bmxSpdCur) * (bmxSpdAcc * 0.15f);
            }

            Vector3 hipOffset = new Vector3(0, 0.4f, 0);
            Vector3 footOffset = new Vector3(0, 0.05f, 0);
            // The player is overwritten to 0.4 above the saddle each frame. The feet go 0.05 above
            // each pedal, and both leg bases 0.5 below the player graphics along its up axis.
            GameManager.player.position = zadel.position + hipOffset;
            GameManager.playerScript.legCurPosL = trapperL.position + footOffset;
            GameManager.playerScript.legCurPosR = trapperR.position + footOffset;
            GameManager.playerScript.legBasePosL = GameManager.playerScript.myGraphics.position - GameManager.playerScript.myGraphics.up * 0.5f;
            GameManager.playerScript.legBasePosR = GameManager.playerScript.myGraphics.position - GameManager.playerScript.myGraphics.up * 0.5f;

            Movement();
        }
    }

    private void Movement()
    {
        myController.desiredMove = new Vector3(GameManager.playerScript.horInput, 0, GameManager.playerScript.verInput);
        // Translate with plain numbers moves in the bike's local axes, scaled by a tenth of the
        // player's current speed.
        myTransform.Translate(GameManager.playerScript.horInput * (GameManager.playerScript.spdCur * 0.1f), 
                              0, 
                              GameManager.playerScript.verInput * (GameManager.playerScript.spdCur * 0.1f));

        // Adds the eased bike speed, at most 0.175 per frame, along the graphics' right axis.
        myTransform.Translate(myGraphics.right * bmxSpdCur);

        // Aims 5 units along the input direction. The facing is built looking from that point back
        // toward the bike, then turned 90 degrees about up.
        Vector3 _dirTarget = myTransform.position + new Vector3(GameManager.playerScript.horInput * 5, 0, GameManager.playerScript.verInput * 5);
        Quaternion _tilt = Quaternion.LookRotation(myTransform.position - _dirTarget) * Quaternion.Euler(0, 90, 0);

        Vector3 offsetFeet = (GameManager.playerScript.legCurPosL - GameManager.playerScript.legCurPosR);
        // Overwrites the quaternion's x and z parts directly with the foot spread times 0.05,
        // clamped to 0..0.15; a spread of 2 on x gives 0.1.
        _tilt.x = Mathf.Clamp(offsetFeet.x * 0.05f, 0, 0.15f);
        _tilt.z = Mathf.Clamp(offsetFeet.z * 0.05f, 0, 0.15f);


        float _inputThreshold = 0.15f;

        if (Mathf.Abs(GameManager.playerScript.horInput) > _inputThreshold || 
            Mathf.Abs(GameManager.playerScript.verInput) > _inputThreshold)
        {
            if (InputManager.wheelieButtonHold)
            {
                // Holding wheelie while moving eases the lift toward 30 degrees at 0.075 of the
                // gap per frame, and letting go eases it back toward 0.
                wheelieRotSpdCur += (wheelieRotSpdMax - wheelieRotSpdCur) * (wheelieRotSpdAcc * 0.75f);
            }
            else
            {
                wheelieRotSpdCur += (wheelieRotSpdMin - wheelieRotSpdCur) * (wheelieRotSpdAcc * 0.75f);
            }

            // Blends toward the facing plus the wheelie roll about z, by rotSpdCur, which is at
            // most 0.2 per frame.
            curRot = Quaternion.Lerp(myGraphics.localRotation, 
                                     _tilt * Quaternion.Euler(new Vector3(0, 0, wheelieRotSpdCur)), 
                                     rotSpdCur);
        }
        else
        {
            // When idle, x and y are kept and z eases toward 0 at 0.1 per frame. wheelieRotSpdCur
            // is left unchanged, so it resumes from its old value.
            curRot = Quaternion.Lerp(curRot, Quaternion.Euler(curRot.eulerAngles.x, curRot.eulerAngles.y, wheelieRotSpdMin), wheelieRotSpdAcc);
        }

        myGraphics.localRotation = curRot;
        // The same rotation goes to the player's graphics so the rider leans with the bike.
        GameManager.playerScript.myGraphics.localRotation = curRot;
    }
}
