/*
 * Moves a marker to the next parking spot based on GameManager.achieved: Park1 at 0, Park2 at 1,
 * and its sprite is hidden for any other count. Both spots are looked up by name every frame.
 */
using UnityEngine;

public class TargetPointer : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        if (GameManager.Instance.achieved == 0)
        {
            GetComponentInChildren<SpriteRenderer>().enabled = true;
            transform.position = GameObject.Find("Park1").transform.position;
        }
        else if (GameManager.Instance.achieved == 1)
        {
            GetComponentInChildren<SpriteRenderer>().enabled = true;
            transform.position = GameObject.Find("Park2").transform.position;
        }
        else
        {
            GetComponentInChildren<SpriteRenderer>().enabled = false;
        }
	}
}
