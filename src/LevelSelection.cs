/*
 * Builds the level menu from saved progress, keeps the total earnings label current each frame,
 * and loads the scene a level button names.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelection : MonoBehaviour
{

	public Text earningText;

	public GameObject loadingImage;
	public GameObject grandLockImage;

	public GameObject adButton;

	public AudioSource click;

	public Button[] levels;

	// Use this for initialization
    void Start()
    {

        click = GetComponent<AudioSource>();

        UpdateMenu();

        AdsManager.Instance.ShowAdMobBaner();
    }

    void UpdateMenu()
    {

        for (int i=0; i < levels.Length; i++)
        {
			// Example: with LevelCompleted at 2, buttons 0 to 2 are playable and the rest show
			// their lock.
			if(i <= PlayerPrefs.GetInt("LevelCompleted",0))
			{
				levels[i].interactable = true;
				levels[i].transform.FindChild("lock").gameObject.SetActive(false);
				levels[i].transform.FindChild("Text").gameObject.SetActive(true);
			}
			else
			{
				levels[i].interactable = false;
				levels[i].transform.FindChild("lock").gameObject.SetActive(true);
				levels[i].transform.FindChild("Text").gameObject.SetActive(false);
			}
        }


        // Highlights the button whose index equals LevelCompleted. The levels array must be longer
        // than that value.
        levels[PlayerPrefs.GetInt("LevelCompleted", 0)].gameObject.GetComponent<Image>().color = Color.yellow;
        

    }

	// Update is called once per frame
	void Update ()
	{
		earningText.text = "Total            " + PlayerPrefs.GetInt("Earning").ToString();
	}

	public void LoadNewLevel(string name)
	{

        if (click)
        {
            click.Play();
        }
        loadingImage.SetActive(true);
		Application.LoadLevel(name);



	}

}
