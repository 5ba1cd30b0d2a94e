/*
 * Polls keyboard and gamepad once per frame and publishes each action as a static bool, so other
 * scripts can read flags such as InputManager.sprintButtonHold without holding a reference.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
	private static InputManager instance;
	
	public static bool getInput;
	
	public static bool sprintButtonHold;
	public static bool jumpButtonHold;
	public static bool attackButtonHold;
	public static bool fireButtonHold;
    public static bool wheelieButtonHold;
	
	void Awake()
	{
		instance = this;
		getInput = true;
	}
	
	void Update()
	{
		// When getInput is false, the flags keep whatever they held at the last poll instead of
		// dropping to false.
		if (getInput)
		{
			GetInput();
		}
	}
	
	void GetInput()
	{
        sprintButtonHold = Input.GetButton("sprintGamepad") || Input.GetKey(KeyCode.X);

        attackButtonHold = Input.GetButton("attackGamepad");
        fireButtonHold = Input.GetAxisRaw("fireGamepad") > 0 || Input.GetKey(KeyCode.Z);
        wheelieButtonHold = Input.GetAxisRaw("wheelieGamepad") > 0 || Input.GetKey(KeyCode.Space);
	}
}
