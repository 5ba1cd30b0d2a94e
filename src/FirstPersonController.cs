/*
 * Walks its object through the object's CharacterController along desiredMove, which the movement
 * scripts set each frame, at a walking pace and under gravity, so the object stands on the ground.
 */
using UnityEngine;

public class FirstPersonController : MonoBehaviour
{
	private CharacterController myCharacterController;

	public Vector3 desiredMove;

	public float walkSpd = 2.0f;

	private float fallSpdMin;
	private float fallSpdMax;
	private float fallSpdCur;

	void Start()
	{
		myCharacterController = GetComponent<CharacterController>();

		fallSpdMin = 1.0f;
		fallSpdMax = 20.0f;
		fallSpdCur = fallSpdMin;
	}

	void Update()
	{
		if (myCharacterController.isGrounded)
		{
			fallSpdCur = fallSpdMin;
		}
		else
		{
			fallSpdCur = Mathf.Clamp(fallSpdCur - Physics.gravity.y * Time.deltaTime, fallSpdMin, fallSpdMax);
		}

		Vector3 move = desiredMove * walkSpd;
		move.y = -fallSpdCur;

		myCharacterController.Move(move * Time.deltaTime);
	}
}
