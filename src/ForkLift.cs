/*
 * Singleton that owns the fork animation and shows the lift buttons while Fork reports a car in
 * reach; LiftUp and LiftDown play the Up and Down states.
 */
using UnityEngine;

public class ForkLift : MonoBehaviour {

    public static ForkLift Instance;
    public Animator forkAnim;
    public bool isUp, canLift;
    public GameObject buttons;

    void Awake()
    {
        // Set in Awake so other scripts can use Instance from their Start onward.
        Instance = this;
    }

	// Use this for initialization
	void Start () {
        isUp = false;
        canLift = false;
        forkAnim = GameObject.FindGameObjectWithTag("ForkLift").GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
        if (canLift)
        {
            buttons.SetActive(true);
        }
        else
        {
            buttons.SetActive(false);
        }
	}

    public void LiftUp()
    {
        isUp = true;
        Arrow.Instance.SetOnTarget();
        forkAnim.Play("Up");
    }

    public void LiftDown()
    {
        isUp = false;
        forkAnim.Play("Down");
    }
}
