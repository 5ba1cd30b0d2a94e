/*
 * Plays one randomly chosen explosion clip as soon as the object is created, at volume 0.8 and a
 * random pitch from 0.5 to 0.9, if an AudioSource is present.
 */
using UnityEngine;

public class ExplosionAudio : MonoBehaviour
{
    private AudioSource myAudioSource;

    void Awake()
    {
        myAudioSource = GetComponent<AudioSource>();
        PlayExplosionSound();
    }

    private void PlayExplosionSound()
    {
        if (myAudioSource != null)
        {
            myAudioSource.volume = 0.8f;
            myAudioSource.pitch = Random.Range(0.5f, 0.9f);
            myAudioSource.PlayOneShot(GameManager.audioManagerScript.audioExplosion[Random.Range(0, GameManager.audioManagerScript.audioExplosion.Length)]);
        }
    }
}
