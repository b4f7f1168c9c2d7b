// Stand-in for Wwise's callback types and AkCallbackManager (Wwise Unity integration): the callbacks a PostEvent
// asks for are called on the frame loop. Nothing sounds, so an event that asks for music-sync beats plays as music
// at a steady tempo until it is stopped (StopAll, or its game object destroyed) and any other event ends at once.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AkCallbackType
{
    AK_EndOfEvent = 0x0001,
    AK_MusicSyncBeat = 0x0100
}

public class AkCallbackInfo
{
}

public class AkEventCallbackInfo : AkCallbackInfo
{
}

public class AkMusicSyncCallbackInfo : AkEventCallbackInfo
{
    public AkCallbackType musicSyncType;
}

public static class AkCallbackManager
{
    public delegate void EventCallback(object in_cookie, AkCallbackType in_type, AkCallbackInfo in_info);

    // The steady tempo of the music: 120 beats a minute.
    private const double BeatSeconds = 0.5;

    private sealed class Playing
    {
        public GameObject gameObject;
        public uint flags;
        public EventCallback callback;
        public object cookie;
        public double startTime;
        public int beats;
    }

    private static readonly List<Playing> s_playing = new List<Playing>();

    internal static void Add(GameObject gameObject, uint flags, EventCallback callback, object cookie)
    {
        s_playing.Add(new Playing { gameObject = gameObject, flags = flags, callback = callback, cookie = cookie,
            startTime = Time.unscaledTimeD });
        Engine.AfterFrame -= PostCallbacks;
        Engine.AfterFrame += PostCallbacks;
    }

    internal static void StopAll()
    {
        foreach (Playing p in s_playing.ToArray())
        {
            End(p);
        }
    }

    // Audio runs on real time: each beat that has come since the last frame is called back (the first when the
    // music starts); a music event whose game object is gone ends, as does any other event.
    private static void PostCallbacks()
    {
        foreach (Playing p in s_playing.ToArray())
        {
            bool music = (p.flags & (uint)AkCallbackType.AK_MusicSyncBeat) != 0;
            if (!music || !p.gameObject)
            {
                End(p);
                continue;
            }
            while (s_playing.Contains(p) && p.beats * BeatSeconds <= Time.unscaledTimeD - p.startTime + Time.Epsilon)
            {
                p.beats++;
                Call(p, AkCallbackType.AK_MusicSyncBeat, new AkMusicSyncCallbackInfo { musicSyncType = AkCallbackType.AK_MusicSyncBeat });
            }
        }
    }

    private static void End(Playing p)
    {
        if (s_playing.Remove(p) && (p.flags & (uint)AkCallbackType.AK_EndOfEvent) != 0)
        {
            Call(p, AkCallbackType.AK_EndOfEvent, new AkEventCallbackInfo());
        }
    }

    // A callback whose target is a destroyed Unity object is dropped; an exception is logged.
    private static void Call(Playing p, AkCallbackType type, AkCallbackInfo info)
    {
        if (p.callback.Target is UnityEngine.Object target && !target)
        {
            s_playing.Remove(p);
            return;
        }
        try
        {
            p.callback(p.cookie, type, info);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
}
