/*
 * Shows Interior while a collider tagged LocalAvatar is inside this trigger, enabling it on enter
 * and disabling it on exit.
 */
using UnityEngine;

public class InteriorTrigger : MonoBehaviour {

	[Header("Interior")]
	public GameObject Interior;

    void OnTriggerEnter(Collider entity)
    {
        if (entity.tag == "LocalAvatar")
        {
            Interior.SetActive(true);
        }
    }

    void OnTriggerExit(Collider entity)
    {
        if (entity.tag == "LocalAvatar")
        {
            Interior.SetActive(false);
        }
    }

}
