/*
 * Each frame, eases the AudioSource volume toward volMax while fire is held and back toward volMin
 * otherwise.
 */
using UnityEngine;

public class AudioPlayerFire : MonoBehaviour
{
	private AudioSource myAudioSource;

	public float volMin;

	public float volMax;

	public float volAdd;

	private float volCur;

	private void Start()
	{
		this.myAudioSource = base.GetComponent<AudioSource>();
		this.volCur = this.volMin;
	}

	private void Update()
	{
		if (InputManager.fireButtonHold)
		{
			this.volCur += (this.volMax - this.volCur) * this.volAdd;
		}
		else
		{
			// Release eases a quarter slower: with volAdd 0.2, volume 1 falls toward 0 as 0.85.
			this.volCur += (this.volMin - this.volCur) * (this.volAdd * 0.75f);
		}
		this.myAudioSource.volume = this.volCur;
	}
}
