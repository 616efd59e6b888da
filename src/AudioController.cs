/*
 * Each frame lowers PlaySoundCrash by one and plays the attached AudioSource for that count only
 * while Music.SoundOn equals 1.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
    public static int PlaySoundCrash;
    AudioSource SoundCrash;

    void Start()
    {
        SoundCrash = GetComponent<AudioSource>();       
    }
    void Update()
    {
        if(PlaySoundCrash > 0)
        {
            if (Music.SoundOn == 1)
            {
                SoundCrash.Play();
            }
            PlaySoundCrash--;
        }
    }
}
