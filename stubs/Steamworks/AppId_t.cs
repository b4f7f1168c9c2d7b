// Stand-in for Steamworks.NET's AppId_t (Steamworks.NET): a Steam app id as a value type.
using System;

namespace Steamworks
{
    /// <summary>
    /// Unlike Steamworks.NET's AppId_t, this stub does not implement IComparable&lt;AppId_t&gt; and
    /// has no CompareTo method.
    /// </summary>
    [Serializable]
    public struct AppId_t : IEquatable<AppId_t>
    {
        public static readonly AppId_t Invalid = new AppId_t(0x0);

        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }

        public static explicit operator AppId_t(uint value) => new AppId_t(value);
        public static explicit operator uint(AppId_t that) => that.m_AppId;
        public static bool operator ==(AppId_t x, AppId_t y) => x.m_AppId == y.m_AppId;
        public static bool operator !=(AppId_t x, AppId_t y) => x.m_AppId != y.m_AppId;

        public bool Equals(AppId_t other) => m_AppId == other.m_AppId;
        public override bool Equals(object other) => other is AppId_t id && Equals(id);
        public override int GetHashCode() => m_AppId.GetHashCode();
        public override string ToString() => m_AppId.ToString();
    }
}
