/*
 * Fired projectile that flies forward from one impulse and lives one second. On any trigger
 * contact it spawns blood and kills a zombie, or spawns a ground effect for anything else.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

    public GameObject blood;
    public GameObject groundEffect;

	void Start () {
        GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * 200, ForceMode.Impulse);
        Destroy(gameObject, 1.0f);
	}

    void OnTriggerEnter(Collider c)
    {
        if (c.gameObject.tag == "Zombie")
        {
            Instantiate(blood, transform.position, transform.rotation);
            c.GetComponent<Zombie>().Dead();
        }
        else
        {
          Instantiate(groundEffect, transform.position, Quaternion.identity);
        }

        // Deactivating stops further trigger hits before the timed Destroy runs.
        gameObject.SetActive(false);
    }  
}
