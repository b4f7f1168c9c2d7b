/*
 * Reports each consumed pick to HyAnalytics as a bing pickup, while breaking or creating the pick
 * reports nothing.
 */
using UnityEngine;

public class RlBingAnalytics : MonoBehaviour, IPick
{
    public void OnConsume(PickItem pickItem)
    {
        HyAnalytics.HandleGetBingPick();
    }

    public void OnBreak(PickItem pickItem)
    {
    }

    public void OnCreate(PickItem pickItem)
    {
    }
}
