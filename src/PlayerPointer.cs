/*
 * Searches each frame for an object tagged Car until one is found, then copies its position and
 * rotation onto this marker every frame.
 */
using UnityEngine;

public class PlayerPointer : MonoBehaviour {

    Transform player;
	// Update is called once per frame
	void Update () {
        if(!player)
        {
            player = GameObject.FindGameObjectWithTag("Car")?.transform;
        }
        else
        {
            transform.position = player.position;
            transform.rotation = player.rotation;
        }
	}
}
