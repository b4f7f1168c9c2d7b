// Stand-in for Unity Analytics (Unity.Services.Analytics): callable, sends nothing.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Unity.Services.Analytics
{
    public interface IAnalyticsService
    {
        Task<List<string>> CheckForRequiredConsents();
        void CustomData(string eventName, IDictionary<string, object> eventParams);
    }

    public static class AnalyticsService
    {
        public static IAnalyticsService Instance { get; } = new OfflineAnalyticsService();

        private sealed class OfflineAnalyticsService : IAnalyticsService
        {
            public Task<List<string>> CheckForRequiredConsents()
            {
                return Task.FromResult(new List<string>());
            }

            /// <summary>
            /// The empty body drops the event, whereas Unity Analytics queues it for upload.
            /// </summary>
            public void CustomData(string eventName, IDictionary<string, object> eventParams)
            {
            }
        }
    }

    public class ConsentCheckException : Exception
    {
        public ConsentCheckException(string message) : base(message)
        {
        }
    }
}
