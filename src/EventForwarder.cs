/*
 * Relays jump-end and death calls from this object to the PlayerTriggerScript that Awake finds on
 * itself or a parent.
 */
using UnityEngine;

public class EventForwarder : MonoBehaviour
{
    private PlayerTriggerScript triggerScript;

    private void Awake()
    {
        triggerScript = GetComponentInParent<PlayerTriggerScript>();
    }

    public void JumpEndedEvent()
    {
        triggerScript.JumpEndedEvent();
    }

    public void PlayerDieEvent()
    {
        triggerScript.PlayerDieEvent();
    }
}
