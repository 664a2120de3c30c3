/*
 * Runs one level. Start counts the Zombie-tagged objects as targets and holds play behind the
 * objective dialog until StartLevel. Each unpaused frame then counts down the timer, refreshes the
 * HUD and turns the target, life and time checks into a pass or a fail. The first outcome sets
 * isFinished and schedules LevelComplete or Failed two seconds later; these show dialogs and ads,
 * and LevelComplete saves earnings and progress to PlayerPrefs. The other public methods serve the
 * menu buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour
{


	public GameObject loading;

	public Text coinText;
	public Text totalEarningText;
	public Text earningText;
	public Text timeBonusText;

	public GameObject objectiveDialog;
	public GameObject failedDialog;
	public GameObject pauseDialog;
	public GameObject passedDialog;

	public GameObject exitDialog;

    public int totalTargets;
	public int achieved;
    public int life;
	public int coin;

	public bool isPassed;
	public bool isPaused;
	public bool isFailed;
	public bool isFinished;

	public Text timeText;
	public Text targetText;

	public float maxtime;
	
	/// <summary>
	/// Assigned in Awake so that other scripts can reach this scene's manager from their Start or
	/// later.
	/// </summary>
	public static GameManager Instance { get; set; }

    public GameObject menuBgi;

    void Awake()
    {
        GameManager.Instance = this;
    }

    AudioSource click;


	// Use this for initialization
	void Start ()
	{

        coin = 0;
        life = 1;

        click = GetComponent<AudioSource>();

        totalTargets = 1;
        // Overwrites the 1 above. With no Zombie-tagged objects it is 0, and Update marks the
        // level passed on its first frame.
        totalTargets = GameObject.FindGameObjectsWithTag("Zombie").Length;

		achieved = 0;
		isPassed = false;
		isFailed = false;
		isFinished = false;

        AdsManager.Instance.ShowAdMobBaner();
        AdsManager.Instance.LoadAdMobIntertitial();

        pauseDialog.SetActive(false);
        // The timer stays frozen while the objective dialog is open; StartLevel clears this flag.
        isPaused = true;
        objectiveDialog.SetActive(true);
	}

    public void StartLevel()
    {

        if (click)
        {
            click.Play();
        }

        objectiveDialog.SetActive(false);
        failedDialog.SetActive(false);
        passedDialog.SetActive(false);
        isPaused = false;
    }

	void ManageTime()
	{
		maxtime -= Time.deltaTime;

		if(!isFinished)
		{
		    // Example: maxtime 125.4 rounds to 125, which gives minutes 2 and seconds 5 and is
		    // shown as 2:5 with no zero padding.
		    float minutes = Mathf.Floor(Mathf.RoundToInt(maxtime)/60f);
	    	float seconds = Mathf.RoundToInt(maxtime)%60;
			timeText.text = "Time Left: " + minutes.ToString() + ":" + seconds.ToString();
		}



        if (maxtime <= 0)
        {
            isFailed = true;
        }
	}
	
	// Update is called once per frame
	void Update ()
	{

		if(!isPaused)
		{
			ManageTime ();
		}


        targetText.text = "Target Left: " + (totalTargets - achieved) + "/" + totalTargets;


        coinText.text = " X " + coin;

        // Pass is checked before life, so if both change in one frame the pass branch below sets
        // isFinished first and Failed is never scheduled.
        if (!isPassed && !isFailed)
        {
            if (achieved >= totalTargets)
            {
                isPassed = true;
            }
        }

        //checks player life
        if (life <= 0)
        {
            isFailed = true;
        }

        //Level Complete
        if (isPassed && !isFinished)
        {
            // The isFinished guard schedules each outcome only once per level.
            isFinished = true;
            Invoke("LevelComplete", 2);
        }


        //player failed
        if (isFailed && !isFinished)
        {
            isFinished = true;
            Invoke("Failed", 2);
        }

	}

    //Player Failed
    void Failed()
    {
        failedDialog.SetActive(true);

        menuBgi.SetActive(true);

        AdsManager.Instance.ShowAdMobIntertitial();
    }

    //Level Completed
    public void LevelComplete()
    {


        ShowAds();

        // Pays 20 per build index, so level 3 gives 60. The time bonus is half the remaining
        // seconds, truncated, read two seconds after the pass: 41.8 gives 20.
        coin = Application.loadedLevel * 10 *2;
        earningText.text = "Earning: " + coin.ToString();

        //Time bonus
        PlayerPrefs.SetInt("Earning", PlayerPrefs.GetInt("Earning") + coin + (int)(maxtime/2));

        totalEarningText.text = "Total Earning: " + PlayerPrefs.GetInt("Earning").ToString();
        timeBonusText.text = "Time Bonus: " + ((int) (maxtime/2)).ToString();
        passedDialog.SetActive(true);

        // Progress only rises, so replaying an earlier level never lowers what LevelSelection
        // unlocks.
        if (PlayerPrefs.GetInt("LevelCompleted", 0) < Application.loadedLevel)
        {
            PlayerPrefs.SetInt("LevelCompleted", Application.loadedLevel);
        }
        menuBgi.SetActive(true);
    }

    public void RestartLevel()
    {
        loading.SetActive(true);

        if (click)
        {
            click.Play();
        }
        Application.LoadLevel(Application.loadedLevel);
    }

    public void PauseLevel()
    {
        menuBgi.SetActive(true);
        if (click)
        {
            click.Play();
        }
        isPaused = true;
        pauseDialog.SetActive(true);
    }

	/// <summary>
	/// Strings not matching exit, yes or no are ignored.
	/// </summary>
	public void ExitDialog(string s)
	{
		if(s == "exit")
		{
			exitDialog.SetActive(true);
			pauseDialog.SetActive(false);
			
		}else if(s == "yes")
		{
			loading.SetActive(true);
			pauseDialog.SetActive(false);
			QuitLevel();
		}else if(s == "no")
		{
			exitDialog.SetActive(false);
			pauseDialog.SetActive(true);
		}
	}
	
	
    public void ResumeLevel()
    {
        menuBgi.SetActive(false);
        if (click)
        {
            click.Play();
        }
        isPaused = false;
        pauseDialog.SetActive(false);
    }

	public void QuitLevel()
	{
		loading.SetActive(true);
		if(click)
		{
			click.Play();
		}
		isPaused = false;
		
		Application.LoadLevel("LevelSelection");
	}

    public void ShowAds()
    {
        // Alternates per call. At 0 it shows an AdMob interstitial and stores 1. At 1 it stores 0
        // and tries Unity Ads, falling back to the interstitial if no Unity ad is ready.
        if (PlayerPrefs.GetInt("Ads", 0) == 0)
        {
            PlayerPrefs.SetInt("Ads", 1);

            AdsManager.Instance.ShowAdMobIntertitial();
        }
        else
        {
            PlayerPrefs.SetInt("Ads", 0);
            if (Advertisement.IsReady())
            {
                Advertisement.Show();
            }
            else
            {
                AdsManager.Instance.ShowAdMobIntertitial();
            }
        }
    }

    public void NextLevel()
    {
		loading.SetActive(true);
		if(click)
		{
			click.Play();
		}
		
        // Level scenes must sit in consecutive build order for this to reach the next one.
        Application.LoadLevel(Application.loadedLevel + 1);
    }
}
