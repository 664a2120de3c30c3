/*
 * Keeps one background-music player alive across scenes and toggles it. The on/off choice is
 * stored in the PlayerPrefs key BGM: 2 means off, and any other value, including the unset default
 * 0, means on. The stopped image is shown while the music is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class BGMusic : MonoBehaviour {

    public AudioSource bgm;
    public Image stopped;

    private static BGMusic Instance;

	void Start () {
        if (!Instance)
        {
            Instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this.gameObject);

        bgm = GetComponent<AudioSource>();
        if (PlayerPrefs.GetInt("BGM") != 2)
        {
            bgm.Play();
            stopped.gameObject.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("BGM") != 1)
        {
            bgm.Stop();
            stopped.gameObject.SetActive(true);
        }
	}

    public void PlayStop()
    {
        // Flips the stored state: any value other than 2 pauses the music and writes 2, while 2
        // resumes it and writes 1.
        if (PlayerPrefs.GetInt("BGM") != 2)
        {
            bgm.Pause();
            stopped.gameObject.SetActive(true);
            PlayerPrefs.SetInt("BGM", 2);
        }
        else if (PlayerPrefs.GetInt("BGM") != 1)
        {
            bgm.Play();
            stopped.gameObject.SetActive(false);
            PlayerPrefs.SetInt("BGM", 1);
        }
    }
}
