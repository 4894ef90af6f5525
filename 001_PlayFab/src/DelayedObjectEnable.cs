/*
 * Hides the target object on wake, then a coroutine reactivates it after SecondsToWait seconds.
 */
using UnityEngine;
using System.Collections;

public class DelayedObjectEnable : MonoBehaviour
{
    public float SecondsToWait;
    public GameObject ToEnable;

    public DelayedObjectEnable() { }

	void Awake () 
    {
        ToEnable.SetActive(false);
        StartCoroutine("DelayedEnable");
	}

    IEnumerator DelayedEnable()
    {
        yield return new WaitForSeconds(SecondsToWait);
        ToEnable.SetActive(true);
    }
}
