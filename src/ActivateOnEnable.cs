/*
 * On each enable, turns on one group of objects at once and starts a coroutine that activates a
 * second group.
 */
using System.Collections;
using UnityEngine;

public class ActivateOnEnable : MonoBehaviour
{
    public GameObject[] immediateActivation;
    public GameObject[] activationOverTime;

    private void OnEnable()
    {
        foreach (var obj in immediateActivation)
            obj.SetActive(true);
        if (activationOverTime.Length == 0)
            return;
        StartCoroutine(enEnable());
    }

    private IEnumerator enEnable()
    {
        foreach (var obj in activationOverTime)
        {
            obj.SetActive(true);

            // Waiting for frame end spreads the second group over frames, one object per frame.
            yield return new WaitForEndOfFrame();
        }
    }
}
