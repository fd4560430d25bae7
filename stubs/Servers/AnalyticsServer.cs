// Stand-in for the game's analytics server (JAnalytics): it reads the MessageWraps of user actions
// and profiles and keeps them in Received, answering nothing, as JAnalytics expects. Start() points
// the game's setting (ANALYTICS_HOST/PORT) at it.
using System;
using System.Collections.Concurrent;

namespace Servers
{
    public class AnalyticsServer : FramedServer
    {
        public readonly ConcurrentQueue<object> Received = new ConcurrentQueue<object>();

        public static AnalyticsServer Start()
        {
            var server = new AnalyticsServer();
            Environment.SetEnvironmentVariable("ANALYTICS_HOST", "127.0.0.1");
            Environment.SetEnvironmentVariable("ANALYTICS_PORT", server.Port.ToString());
            return server;
        }

        protected override byte[] Answer(byte[] request)
        {
            Received.Enqueue(Read(Record("MessageWrap", "Action"), request));
            return null;
        }
    }
}
