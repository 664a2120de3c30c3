/*
 * Vehicle shop carousel. listIndex starts at the saved SelectedVehicle; Next and Prev step it and
 * show only that vehicle and its matching states entry. BuyVehicle spends Earning to unlock the
 * current vehicle, and SelectVehicle saves it as the choice. The vehicles, states and price arrays
 * are indexed together, so they need at least the same length.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehicleSelect : MonoBehaviour
{

    public GameObject[] vehicles;

    public GameObject[] states;

    public Animator stateAnim;

    public int[] price;

    public Text priceTxt;

    public GameObject lockImg;

    public GameObject SelButton;

    public GameObject cashDialog;

    public GameObject selectedText;

    public int listIndex;

	// Use this for initialization
	void Start ()
	{

	    lockImg.SetActive(false);
        cashDialog.SetActive(false);

        // Defaults to 0 when nothing is saved, so the first vehicle starts as the choice.
        listIndex = PlayerPrefs.GetInt("SelectedVehicle");

        for (int i = 0; i < vehicles.Length; i++)
        {
            if (listIndex == i)
            {
                vehicles[i].SetActive(true);
                states[i].SetActive(true);
            }
            else
            {
                vehicles[i].SetActive(false);
                states[i].SetActive(false);
            }
        }

        // Always true here, since listIndex was just read from this key.
        if (PlayerPrefs.GetInt("SelectedVehicle") == listIndex)
        {
            SelButton.SetActive(false);
            selectedText.SetActive(true);
        }
        else
        {
            selectedText.SetActive(false);
        }

	}

    public void Next()
    {

        // The index stops at the last vehicle. The Show animation is rebound and replayed only
        // when the index actually moves.
        if (listIndex < vehicles.Length - 1)
        {
            listIndex = listIndex + 1;
            stateAnim.Rebind();
            stateAnim.Play("Show");
        }


        if (listIndex > 0)
        {
            // Ownership is stored under the vehicle GameObject's name, with 1 meaning owned. Index
            // 0 skips this check and is never shown locked.
            if (PlayerPrefs.GetInt(vehicles[listIndex].gameObject.name, 0) == 1)
            {
                lockImg.SetActive(false);
                SelButton.SetActive(true);
            }
            else
            {
                lockImg.SetActive(true);
                SelButton.SetActive(false);
                priceTxt.text = "Buy: " + price[listIndex].ToString();
            }
        }
        else
        {
            lockImg.SetActive(false);
        }

        for (int i = 0; i < vehicles.Length; i++)
        {
            if (listIndex == i)
            {
				vehicles[i].SetActive(true);
                states[i].SetActive(true);
            }
            else
            {
                vehicles[i].SetActive(false);
                states[i].SetActive(false);
            }
        }

        // Rewritten on every step, even for owned vehicles, where the lock image hiding it decides
        // whether it shows.
        priceTxt.text = "Buy: " + price[listIndex].ToString();
        if (PlayerPrefs.GetInt("SelectedVehicle") == listIndex)
        {
            SelButton.SetActive(false);
            selectedText.SetActive(true);
        }
        else
        {
            selectedText.SetActive(false);
        }
    }

    public void Prev()
    {

        if (listIndex > 0)
        {
            listIndex = listIndex -1;
            stateAnim.Rebind();
            stateAnim.Play("Show");
        }


        if (listIndex > 0)
        {
            if (PlayerPrefs.GetInt(vehicles[listIndex].gameObject.name, 0) == 1)
            {
                lockImg.SetActive(false);
                SelButton.SetActive(true);
            }
            else
            {
                lockImg.SetActive(true);
                SelButton.SetActive(false);
                priceTxt.text = "Buy: " + price[listIndex].ToString();
            }
        }
        else
        {
            lockImg.SetActive(false);
            // Vehicle 0 is always offered for selection; the check below hides the button again if
            // it is already the saved choice.
            SelButton.SetActive(true);
        }

        for (int i = 0; i < vehicles.Length; i++)
        {
            if (listIndex == i)
            {
                vehicles[i].SetActive(true);
                states[i].SetActive(true);
            }
            else
            {
                vehicles[i].SetActive(false);
                states[i].SetActive(false);
            }
        }

        priceTxt.text = "Buy: " + price[listIndex].ToString();
        if (PlayerPrefs.GetInt("SelectedVehicle") == listIndex)
        {
            SelButton.SetActive(false);
            selectedText.SetActive(true);
        }
        else
        {
            selectedText.SetActive(false);
        }

    }

    public void BuyVehicle()
    {

        // Earnings that cover the price buy the vehicle; less opens the cash dialog.
        if (PlayerPrefs.GetInt("Earning") >= price[listIndex])
        {
            // Example: Earning 500 and price 300 leave 200, and the vehicle is then marked owned.
            PlayerPrefs.SetInt("Earning", PlayerPrefs.GetInt("Earning") - price[listIndex]);

            lockImg.SetActive(false);
            SelButton.SetActive(true);

            PlayerPrefs.SetInt(vehicles[listIndex].gameObject.name, 1);
        }
        else
        {
            //insufficient cash
            cashDialog.SetActive(true);
        }
    }

    public void SelectVehicle()
    {
        // The saved index becomes the listIndex that Start restores next time.
        PlayerPrefs.SetInt("SelectedVehicle", listIndex);
        SelButton.SetActive(false);
        selectedText.SetActive(true);
    }
}
