// Stand-in for Wwise's AkSoundEngine (Wwise Unity integration): records and logs posted events, RTPC values and states; no sound.
// The callbacks a PostEvent asks for come on the frame loop, after LateUpdate (see AkCallbacks.cs).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public enum AKRESULT
{
    AK_NotImplemented = 0,
    AK_Success = 1,
    AK_Fail = 2
}

// Stand-in addition: one posted event as recorded by AkSoundEngine.PostedEvents.
public readonly struct AkPostedEvent
{
    public readonly uint EventId;
    public readonly string EventName;
    public readonly GameObject GameObject;
    public readonly uint PlayingId;

    public AkPostedEvent(uint eventId, string eventName, GameObject gameObject, uint playingId)
    {
        EventId = eventId;
        EventName = eventName;
        GameObject = gameObject;
        PlayingId = playingId;
    }
}

public static class AkSoundEngine
{
    public const uint AK_INVALID_PLAYING_ID = 0;

    private static readonly List<AkPostedEvent> s_posted = new List<AkPostedEvent>();
    private static readonly Dictionary<uint, float> s_globalRtpc = new Dictionary<uint, float>();
    private static readonly Dictionary<(uint, GameObject), float> s_objectRtpc = new Dictionary<(uint, GameObject), float>();
    private static readonly Dictionary<uint, uint> s_states = new Dictionary<uint, uint>();
    private static uint s_nextPlayingId = 1;

    // Stand-in addition: every event posted so far, in order.
    public static IReadOnlyList<AkPostedEvent> PostedEvents => s_posted;

    // Wwise's ID of a name: 32-bit FNV-1 hash of the lower-case name.
    public static uint GetIDFromString(string in_pszString)
    {
        uint hash = 2166136261;
        foreach (byte b in Encoding.UTF8.GetBytes((in_pszString ?? string.Empty).ToLowerInvariant()))
        {
            hash *= 16777619;
            hash ^= b;
        }
        return hash;
    }

    public static uint PostEvent(uint in_eventID, GameObject in_gameObjectID)
    {
        return Post(in_eventID, null, in_gameObjectID);
    }

    public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID)
    {
        return Post(GetIDFromString(in_pszEventName), in_pszEventName, in_gameObjectID);
    }

    public static uint PostEvent(uint in_eventID, GameObject in_gameObjectID, uint in_uFlags,
        AkCallbackManager.EventCallback in_pfnCallback, object in_pCookie)
    {
        uint playingId = Post(in_eventID, null, in_gameObjectID);
        if (playingId != AK_INVALID_PLAYING_ID && in_pfnCallback != null)
        {
            AkCallbackManager.Add(in_gameObjectID, in_uFlags, in_pfnCallback, in_pCookie);
        }
        return playingId;
    }

    internal static uint Post(uint eventId, string eventName, GameObject gameObject)
    {
        // Any non-zero id is recorded and given the next playing id, whether or not such an event
        // exists; Wwise answers AK_INVALID_PLAYING_ID for an event that is not in a loaded bank.
        if (eventId == 0)
        {
            Debug.Log("[Wwise] PostEvent failed: invalid event id 0");
            return AK_INVALID_PLAYING_ID;
        }
        uint playingId = s_nextPlayingId++;
        s_posted.Add(new AkPostedEvent(eventId, eventName, gameObject, playingId));
        string label = eventName != null ? eventName + " (" + eventId + ")" : eventId.ToString();
        Debug.Log("[Wwise] PostEvent " + label + " on " + ObjectName(gameObject));
        return playingId;
    }

    public static AKRESULT SetRTPCValue(uint in_rtpcID, float in_value)
    {
        if (!s_globalRtpc.TryGetValue(in_rtpcID, out float old) || old != in_value)
        {
            Debug.Log("[Wwise] SetRTPCValue " + in_rtpcID + " = " + in_value + " (global)");
        }
        s_globalRtpc[in_rtpcID] = in_value;
        return AKRESULT.AK_Success;
    }

    public static AKRESULT SetRTPCValue(uint in_rtpcID, float in_value, GameObject in_gameObjectID)
    {
        if (in_gameObjectID is null)
        {
            return SetRTPCValue(in_rtpcID, in_value);
        }
        var key = (in_rtpcID, in_gameObjectID);
        if (!s_objectRtpc.TryGetValue(key, out float old) || old != in_value)
        {
            Debug.Log("[Wwise] SetRTPCValue " + in_rtpcID + " = " + in_value + " on " + ObjectName(in_gameObjectID));
        }
        s_objectRtpc[key] = in_value;
        return AKRESULT.AK_Success;
    }

    public static AKRESULT SetRTPCValue(string in_pszRtpcName, float in_value, GameObject in_gameObjectID)
    {
        return SetRTPCValue(GetIDFromString(in_pszRtpcName), in_value, in_gameObjectID);
    }

    // Stand-in addition: the last value set for the RTPC on the object (or globally when gameObject is null);
    // an object without its own value answers the global one.
    public static bool TryGetRTPCValue(uint rtpcId, GameObject gameObject, out float value)
    {
        if (!(gameObject is null) && s_objectRtpc.TryGetValue((rtpcId, gameObject), out value))
        {
            return true;
        }
        return s_globalRtpc.TryGetValue(rtpcId, out value);
    }

    public static AKRESULT SetState(uint in_stateGroup, uint in_state)
    {
        s_states[in_stateGroup] = in_state;
        Debug.Log("[Wwise] SetState " + in_stateGroup + " = " + in_state);
        return AKRESULT.AK_Success;
    }

    public static AKRESULT GetState(uint in_stateGroup, out uint out_rState)
    {
        return s_states.TryGetValue(in_stateGroup, out out_rState) ? AKRESULT.AK_Success : AKRESULT.AK_Fail;
    }

    public static void StopAll()
    {
        Debug.Log("[Wwise] StopAll");
        AkCallbackManager.StopAll();
    }

    public static AKRESULT WakeupFromSuspend()
    {
        // Returns success with no effect, whereas Wwise resumes the rendering that a suspend
        // stopped.
        return AKRESULT.AK_Success;
    }

    public static AKRESULT RenderAudio()
    {
        // Returns success with no effect. Every call above takes effect at once, while Wwise holds
        // queued calls until RenderAudio processes them.
        return AKRESULT.AK_Success;
    }

    // Stand-in addition: forgets everything recorded (tests call it between runs).
    public static void ClearRecords()
    {
        s_posted.Clear();
        s_globalRtpc.Clear();
        s_objectRtpc.Clear();
        s_states.Clear();
        s_nextPlayingId = 1;
    }

    private static string ObjectName(GameObject gameObject)
    {
        return gameObject ? gameObject.name : "(no object)";
    }
}
