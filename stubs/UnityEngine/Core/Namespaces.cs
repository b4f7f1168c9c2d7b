// Stand-in for UnityEngine namespaces that src only imports (Unity engine): one small real Unity type in each so
// that `using UnityEngine.AI;`, `.Experimental.AI`, `.SocialPlatforms` and `.Assertions` resolve.
using System;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }
}

namespace UnityEngine.Experimental.AI
{
    [Flags]
    public enum PathQueryStatus
    {
        Failure = -2147483648,
        Success = 1073741824,
        InProgress = 536870912
    }
}

namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope
    {
        Today = 0,
        Week = 1,
        AllTime = 2
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(message + (userMessage == null ? "" : "\n" + userMessage))
        {
        }
    }
}
