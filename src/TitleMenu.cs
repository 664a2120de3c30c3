/*
 * Title screen buttons: play opens level selection, more opens a store page, and exit drives a
 * confirmation dialog.
 */
using UnityEngine;

public class TitleMenu : MonoBehaviour
{

	public GameObject exitDialog;
	public GameObject loading;
	public AudioSource click;

    void Start()
    {
        click = GetComponent<AudioSource>();
        AdsManager.Instance.ShowAdMobBaner();
    }

	public void Play()
	{

        if (click)
        {
            click.Play();
        }
        loading.SetActive(true);
		
		Application.LoadLevel("LevelSelection");
	}

	public void More()
	{
        if (click)
        {
            click.Play();
        }
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Miroro");
	}

	public void Exit(string x)
	{
        if (click)
        {
            click.Play();
        }

		// Yes quits and no closes the dialog. Any other string opens it.
		if(x == "yes")
		{
			Application.Quit();
		}else if(x == "no")
		{
			exitDialog.SetActive(false);
		}else{
			
			exitDialog.SetActive(true);
			
		}
	}

}
