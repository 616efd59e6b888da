/*
 * Keeps one music player alive across scene loads. The first instance reads the saved music and
 * sound flags, starts playback if music is on and survives loads, while any later copy destroys
 * itself. Tick and Sound store new flag values in PlayerPrefs, but only Tick starts or stops the
 * audio.
 */
using UnityEngine;

public class Music : MonoBehaviour
{
    public static GameObject instance;
    /// <summary>
    /// 1 for on and 0 for off, defaulting to 1 when never saved.
    /// </summary>
    public static int MusicOn;
    public static int SoundOn;
    
    void Awake()
    {
        if (instance == null)
        {
            MusicOn = PlayerPrefs.GetInt("Music", 1);
            SoundOn = PlayerPrefs.GetInt("Sound", 1);

            instance = gameObject;

            if (MusicOn == 1)
            {
                GetComponent<AudioSource>().Play();
            }
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {

    }
    public void Tick(bool newvalue)
    {
        if (newvalue)
        {
            MusicOn = 1;
            PlayerPrefs.SetInt("Music", MusicOn);
            GetComponent<AudioSource>().Play();
        }
        else
        {
            MusicOn = 0;
            PlayerPrefs.SetInt("Music", MusicOn);
            GetComponent<AudioSource>().Stop();
        }
    }
    public void Sound(bool newvalue)
    {
        if (newvalue)
        {
            SoundOn = 1;
            PlayerPrefs.SetInt("Sound", SoundOn);

        }
        else
        {
            SoundOn = 0;
            PlayerPrefs.SetInt("Sound", SoundOn);
        }
    }
}
