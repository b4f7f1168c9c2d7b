// Stand-in for Wwise's AK.Wwise types (Wwise Unity integration): Event and RTPC references by name / id.
using System;
using UnityEngine;

namespace AK.Wwise
{
    [Serializable]
    public abstract class BaseType
    {
        [SerializeField] private string name;
        [SerializeField] private uint id;

        // Setting the name also sets the id Wwise gives that name.
        public string Name
        {
            get => name;
            set
            {
                name = value;
                id = string.IsNullOrEmpty(value) ? 0 : AkSoundEngine.GetIDFromString(value);
            }
        }

        public uint Id
        {
            get => id;
            set => id = value;
        }

        public bool IsValid()
        {
            return id != 0;
        }
    }

    [Serializable]
    public class Event : BaseType
    {
        public uint Post(GameObject gameObject)
        {
            if (!IsValid())
            {
                return AkSoundEngine.AK_INVALID_PLAYING_ID;
            }
            return AkSoundEngine.Post(Id, Name, gameObject);
        }
    }

    [Serializable]
    public class RTPC : BaseType
    {
        // The last value set globally for this RTPC; 0 when none was set (no sound engine answers here).
        public float GetGlobalValue()
        {
            return AkSoundEngine.TryGetRTPCValue(Id, null, out float value) ? value : 0f;
        }
    }
}
