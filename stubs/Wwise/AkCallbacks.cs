// Stand-in for Wwise's callback types (Wwise Unity integration): the shapes only; nothing ever calls back.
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
}
