/*
 * Bobs an object around its starting local position along any chosen axes, and oneDir axes are
 * folded to one side by Mathf.Abs. Start overwrites whatever startPos held.
 */
using UnityEngine;

public class SinMovement : MonoBehaviour
{
    private Transform myTransform;
    
	private Vector3 offsetPos;
	public Vector3 startPos;
	public Vector3 moveSpd;
	
	public bool moveOnX;
	public bool moveOnY;
    public bool moveOnZ;
    
	public bool oneDirX;
	public bool oneDirY;
    public bool oneDirZ;
	
    public float amplitude = 0.02f;
    public float omega = 2.0f;

    private float index;
    
	private float sinOffset;

    void Start()
    {
        myTransform = transform;

        startPos = myTransform.localPosition;
    }

    void Update()
    {
        myTransform.localPosition = startPos + offsetPos;
        
		if (moveOnX)
		{
			if (!oneDirX)
			{
				// The offset peaks at amplitude × 0.1 × moveSpd. With the defaults and a moveSpd.x
				// of 10 that is ±0.02, repeating every 2π/omega ≈ 3.14 seconds.
				offsetPos.x = sinOffset*0.1f*moveSpd.x;
			}
			else
			{
				// Abs keeps the offset on the side given by the sign of moveSpd and doubles the
				// bounce rate.
				offsetPos.x = Mathf.Abs (sinOffset*0.1f)*moveSpd.x;
			}
		}
		if (moveOnY)
		{
			if (!oneDirY)
			{
				offsetPos.y = sinOffset*0.1f*moveSpd.y;
			}
			else
			{
				offsetPos.y = Mathf.Abs (sinOffset*0.1f)*moveSpd.y;
			}
		}
        if (moveOnZ)
		{
			if (!oneDirZ)
			{
				offsetPos.z = sinOffset*0.1f*moveSpd.z;
			}
			else
			{
				offsetPos.z = Mathf.Abs (sinOffset*0.1f)*moveSpd.z;
			}
		}
        index += Time.deltaTime;

        sinOffset = amplitude*Mathf.Cos (omega*index);
    }
}
