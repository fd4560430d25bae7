// Stand-in for the Flurry Analytics SDK (FlurryAnalytics.Flurry): a session starts and events are
// accepted and dropped.
using System.Collections.Generic;

namespace FlurryAnalytics
{
    public sealed class Flurry
    {
        public static Flurry Instance { get; } = new Flurry();

        public bool SessionStarted { get; private set; }

        public void StartSession(string apiKey)
        {
            SessionStarted = true;
        }

        public void LogEvent(string eventName)
        {
        }

        public void LogEvent(string eventName, Dictionary<string, string> parameters)
        {
        }
    }
}
