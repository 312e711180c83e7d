// Stand-in for the Facebook SDK's analytics: an app event is printed, not sent.
using System;

namespace Facebook.Unity
{
    public static class FB
    {
        public static void LogAppEvent(string logEvent)
        {
            Console.WriteLine("[Facebook] app event " + logEvent);
        }
    }
}
