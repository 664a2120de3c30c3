/*
 * Trigger zone that marks the level failed when a zombie reaches it, unless the level is already
 * finished.
 */
using UnityEngine;

public class Target : MonoBehaviour {

    void OnTriggerEnter(Collider c)
    {
        if (c.gameObject.tag == "Zombie")
        {
            if (!GameManager.Instance.isFinished)
            {
                GameManager.Instance.isFailed = true;
            }
        }
    }
}
