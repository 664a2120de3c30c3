/*
 * Fires automatically at zombies. Each physics step casts a 500-unit ray forward, and if it hits a
 * zombie-tagged collider it plays the shot sound, spawns a muzzle flash and counts down a delay
 * before spawning a bullet at origin.
 */
using UnityEngine;

public class Gun : MonoBehaviour {

    bool canShoot;
    public GameObject bullet;
    public GameObject origin;
    public GameObject muzzle;
    float shootDelay = 0.1f;

	// Update is called once per frame
	void FixedUpdate () {
        RaycastHit h;
        Vector3 fwd = transform.TransformDirection(Vector3.forward);
        if (Physics.Raycast(transform.position, fwd, out h, 500))
        {
           Debug.DrawRay(transform.position, fwd * 500, Color.cyan);
           if (h.collider.transform.tag == "Zombie")
           {
               Debug.Log("Collided with zombie");
               Shoot();
           }
        }
	}

    void Shoot()
    {
        if(!GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().Play();
        }

        GameObject g = Instantiate(muzzle, transform.position, transform.rotation) as GameObject;
        g.transform.parent = transform;

        // Called from FixedUpdate, so deltaTime is the fixed step; with a 0.02 s step, a bullet
        // comes about every fifth step on target.
        shootDelay -= Time.deltaTime;
        if(shootDelay <= 0)
        {
            shootDelay = 0.1f;
            Instantiate(bullet, origin.transform.position,origin.transform.rotation);
        }
    }
}
