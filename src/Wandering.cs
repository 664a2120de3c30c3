/*
 * Walks a NavMeshAgent through the children of path in order, looping back to the first, and
 * advances when within 1 unit for objects tagged Ped or 2 units otherwise. Touching a Car stops
 * the agent and freezes its body; leaving the car re-enables physics and resumes walking five
 * seconds later.
 */
using UnityEngine;

public class Wandering : MonoBehaviour {

    public Transform path;
    public Transform[] navDes;
    public NavMeshAgent nav;
    int currentDes;

	// Use this for initialization
	void Start () {
        nav = GetComponent<NavMeshAgent>();
        // path needs at least one child, since navDes[0] is used right after.
        navDes = new Transform[path.childCount];
        for (int i = 0; i < path.childCount; i++)
        {
            navDes[i] = path.GetChild(i);
        }

        nav.SetDestination(navDes[0].position);
        currentDes = 0;
	}
	
	// Update is called once per frame
	void Update () {
        if(gameObject.tag=="Ped")
        {
            // The infinity and complete-path checks keep it from advancing before a route is
            // computed.
            if (nav.remainingDistance != Mathf.Infinity &&
                nav.pathStatus == NavMeshPathStatus.PathComplete &&
               nav.remainingDistance < 1)
            {
                SetNewDes();
            }
        }
        else
        {
            if (nav.remainingDistance != Mathf.Infinity &&
                nav.pathStatus == NavMeshPathStatus.PathComplete &&
                nav.remainingDistance < 2)
            {
                SetNewDes();
            }
        }
	}

    void SetNewDes()
    {
        // With four children, index 3 wraps to 0; otherwise the index steps up by one.
        if(currentDes >= path.childCount -1)
        {
            currentDes = 0;
        }
        else
        {
            currentDes += 1;
        }

        nav.SetDestination(navDes[currentDes].position);
    }

    void OnCollisionEnter(Collision c)
    {
        if(c.gameObject.tag=="Car")
        {
            nav.Stop();
            GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    void OnCollisionExit(Collision c)
    {
        if(c.gameObject.tag=="Car")
        {
            GetComponent<Rigidbody>().isKinematic = false;
            Invoke("Resume",5f);
        }
    }

    void Resume()
    {
        nav.Resume();
    }
}
