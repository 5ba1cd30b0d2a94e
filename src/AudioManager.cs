/*
 * Stores inspector-assigned arrays of sound clips, grouped by event, with no behaviour.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	public AudioClip[] audioDamage;

	public AudioClip[] audioExplosion;

	public AudioClip[] audioHumanHurt;

	public AudioClip[] audioSeagullHurt;

	public AudioClip[] audioFrietje;
}
