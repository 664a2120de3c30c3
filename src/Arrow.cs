/*
 * Turns this object each frame to face either the object tagged "Car" or the one tagged "Target",
 * switched by SetOnTarget and SetOnCar.
 */
using UnityEngine;

public class Arrow : MonoBehaviour {

	public static Arrow Instance;

	public Transform car;
	public Transform target;

	[HideInInspector] public bool onTarget = false;
	// Use this for initialization
	void Start () {

		Instance = this;

		// Both tags are looked up once, in Start, so each tagged object must already exist.
		car = GameObject.FindGameObjectWithTag("Car").transform;
		target = GameObject.FindGameObjectWithTag("Target").transform;

		SetOnCar ();
	}
	
	// Update is called once per frame
	void Update () {

		if (onTarget) {
			
			transform.LookAt (target.position);
		}
		else {

			transform.LookAt (car.position);
		}

	}

	public void SetOnTarget () {
	
		onTarget = true;

	}

	public void SetOnCar () {

		onTarget = false;

	}



}
