/*
 * Attaches a car to the fork while the fork is raised and releases it when lowered. The car is
 * tracked through trigger enter and exit, which also switch ForkLift.canLift so the lift buttons
 * appear only while a car is in reach.
 */
using UnityEngine;

public class Fork : MonoBehaviour {

    public GameObject car;

	// Update is called once per frame
	void Update () {
        // Raised fork: the car is made kinematic and parented here so it rides with the fork
        // without physics pulling it off.
        if (transform.localPosition.y != 0)
        {
            if (car && car.gameObject.GetComponent<Rigidbody>())
            {
                car.gameObject.GetComponent<Rigidbody>().isKinematic = true;
                car.gameObject.transform.parent = this.transform;
            }
        }
        else if (transform.localPosition.y <= 0)
        {
            if (car && car.gameObject.GetComponent<Rigidbody>())
            {
                car.gameObject.GetComponent<Rigidbody>().isKinematic = false;
                car.gameObject.transform.parent = null;
            }
        }
	}

    void OnTriggerEnter(Collider c)
    {
        Debug.Log("trigger to car");

        if (c.gameObject.tag == "Car")
        {
            ForkLift.Instance.canLift = true;
            car = c.gameObject;
        }
    }

    void OnTriggerExit(Collider c)
    {
        Debug.Log("trigger to car exit");
        if (c.gameObject.tag == "Car")
        {
            ForkLift.Instance.canLift = false;
            car = null;
        }
    }

}
