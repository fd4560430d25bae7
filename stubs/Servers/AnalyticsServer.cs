// Stand-in for the game's analytics server (JAnalytics): it reads the MessageWraps of user actions
// and profiles and keeps them in Received, answering nothing, as JAnalytics expects. Start() runs one
// for the process and points the game's setting (ANALYTICS_HOST/PORT) at it.
using System;
using System.Collections.Concurrent;

namespace Servers
{
    public class AnalyticsServer : FramedServer
    {
        public readonly ConcurrentQueue<object> Received = new ConcurrentQueue<object>();

        static AnalyticsServer running;

        public static AnalyticsServer Start()
        {
            if (running == null)
            {
                running = new AnalyticsServer();
                Environment.SetEnvironmentVariable("ANALYTICS_HOST", "127.0.0.1");
                Environment.SetEnvironmentVariable("ANALYTICS_PORT", running.Port.ToString());
            }
            return running;
        }

        protected override byte[] Answer(byte[] request)
        {
            Received.Enqueue(Read(Record("MessageWrap", "Action"), request));
            return null;
        }
    }
}
