/*
 * Sends a named event to a chosen PlayMaker state machine when Execute is called.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class SendFsmEvent : MonoBehaviour
{
    public PlayMakerFSM FsmOwner;

    public string EventName;

    public void Execute()
    {
        FsmOwner.Fsm.Event(EventName);
    }
}
