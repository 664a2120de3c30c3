/*
 * Spins four wheel transforms about their local x axis at speed degrees per second; it only turns
 * the wheels and does not move the car.
 */
using UnityEngine;

public class NPCar : MonoBehaviour {

    public Transform wheel1;
    public Transform wheel2;
    public Transform wheel3;
    public Transform wheel4;
    public float speed;

	// Update is called once per frame
	void Update () {
        wheel1.Rotate(new Vector3(speed, 0, 0) * Time.deltaTime);
        wheel2.Rotate(new Vector3(speed, 0, 0) * Time.deltaTime);
        wheel3.Rotate(new Vector3(speed, 0, 0) * Time.deltaTime);
        wheel4.Rotate(new Vector3(speed, 0, 0) * Time.deltaTime);
	}
}
