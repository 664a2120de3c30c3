/*
 * Toggles the Player-tagged object's local yaw between 0 and 180 degrees.
 */
using UnityEngine;

public class SwitchCamera : MonoBehaviour {

    public Transform player;
	// Use this for initialization
	void Start () {
        player = GameObject.FindGameObjectWithTag("Player").transform;
	}
	
	public void ChangeCam()
    {
        // This is the quaternion y component, which is 0 at identity and nonzero at a 180-degree
        // yaw, so it tells the two states apart.
        if(player.localRotation.y == 0)
        {
            player.localRotation = Quaternion.Euler(new Vector3(0,180,0));
        }
        else
        {
            player.localRotation = Quaternion.Euler(Vector3.zero);
        }
    }
}
