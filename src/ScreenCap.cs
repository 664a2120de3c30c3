using UnityEngine;

public class ScreenCap : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        if(Input.GetKeyDown(KeyCode.C))
        {
            // Saved at triple resolution; the stored counter numbers files across sessions.
            Application.CaptureScreenshot("Screenshot"+PlayerPrefs.GetInt("Screen")+".png",3);
            PlayerPrefs.SetInt("Screen",PlayerPrefs.GetInt("Screen")+1);
        }
	}
}
