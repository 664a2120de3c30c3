/*
 * Vehicle selection menu that shows the saved Earning total and plays a click and shows a loading
 * panel before changing scene. The P key adds 500 earnings and the O key deletes every saved
 * preference.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class VehicleSeletion : MonoBehaviour {

    public GameObject loading;
    public AudioSource click;
    public Text earningText;

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        click = GetComponent<AudioSource>();

        earningText.text = "Earning: " + PlayerPrefs.GetInt("Earning").ToString();

        if (Input.GetKeyDown(KeyCode.P))
        {
            PlayerPrefs.SetInt("Earning", PlayerPrefs.GetInt("Earning") + 500);
        }
        else if (Input.GetKeyDown(KeyCode.O))
        {
            // Clears all keys, including Earning and the BGM music setting.
            PlayerPrefs.DeleteAll();
        }
	}

    public void Back()
    {
        if (click)
        {
            click.Play();
        }

        loading.SetActive(true);

        Application.LoadLevel(0);
    }

    public void play()
    {
        if (click)
        {
            click.Play();
        }

        loading.SetActive(true);

        Application.LoadLevel("LevelSelection");
    }
}
