/*
 * Zombie that heads for the position of the Target-tagged object, set once in Start, and dies on a
 * bullet trigger or a car collision.
 */
using UnityEngine;

public class Zombie : MonoBehaviour {

    Transform target;
    public GameObject blood;
    bool isDie;

	// Use this for initialization
	void Start () {
        target = GameObject.FindGameObjectWithTag("Target").transform;
        GetComponent<NavMeshAgent>().destination = target.position;
	}
	
	public void Dead () 
    {
        // The isDie guard counts each kill only once in achieved, even when Bullet and this script
        // both call Dead for the same hit.
        if (!isDie)
        {
            GameManager.Instance.achieved += 1;
            isDie = true;
            GetComponent<NavMeshAgent>().Stop();
            GetComponent<AudioSource>().Play();
            GetComponentInChildren<Animator>().Play("Dead");
            GetComponentInChildren<SpriteRenderer>().enabled = false;
            // Disabling the collider stops further bullet and car hits on the dead body.
            GetComponent<BoxCollider>().enabled = false;
        }
	}

    void OnTriggerEnter(Collider c)
    {
        if (c.gameObject.tag == "Bullet")
        {
            Instantiate(blood, transform.position, transform.rotation);
            Dead();
        }
    }

    void OnCollisionEnter(Collision c)
    {
        if (c.gameObject.tag == "Car")
        {
            Dead();
        }
    }
}
