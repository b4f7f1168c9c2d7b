// Stand-in for Unity Gaming Services Core (Unity.Services.Core): options are held, initialisation completes at once and connects to nothing.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Unity.Services.Core
{
    public class InitializationOptions
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public InitializationOptions SetOption(string key, object value)
        {
            Values[key] = value;
            return this;
        }
    }

    public static class UnityServices
    {
        public static Task InitializeAsync(InitializationOptions options)
        {
            // Completes at once and ignores the options, whereas Unity initialises each installed
            // service asynchronously.
            return Task.CompletedTask;
        }
    }
}

namespace Unity.Services.Core.Environments
{
    public static class EnvironmentsOptionsExtensions
    {
        public static InitializationOptions SetEnvironmentName(this InitializationOptions self, string environmentName)
        {
            return self.SetOption("com.unity.services.core.environment-name", environmentName);
        }
    }
}
