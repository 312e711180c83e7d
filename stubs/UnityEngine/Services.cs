// Stand-ins for the platform services the engine reaches: Social (sign-in and leaderboard: signs
// in at once, keeps reported scores and prints them when a leaderboard is shown) and the Android
// bridge (AndroidJavaClass / AndroidJavaObject print each call with its arguments).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class LocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Console.WriteLine("[Social] signed in");
            callback(true);
        }
    }

    public static class Social
    {
        private static readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

        public static LocalUser localUser { get; private set; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!scores.ContainsKey(board))
            {
                scores[board] = new List<long>();
            }
            scores[board].Add(score);
            Console.WriteLine("[Social] score " + score + " reported to " + board);
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            foreach (string board in scores.Keys)
            {
                ShowLeaderboard(board);
            }
        }

        internal static void ShowLeaderboard(string board)
        {
            List<long> list;
            scores.TryGetValue(board, out list);
            Console.WriteLine("[Social] leaderboard " + board + ": " +
                string.Join(", ", (list ?? new List<long>()).OrderByDescending(s => s)));
        }
    }

    public class AndroidJavaObject
    {
        private readonly string name;

        public AndroidJavaObject(string className, params object[] args)
        {
            name = className;
            Console.WriteLine("[Android] new " + className + "(" + string.Join(", ", args) + ")");
        }

        protected AndroidJavaObject(string name, bool quiet)
        {
            this.name = name;
        }

        public void Call(string methodName, params object[] args)
        {
            Console.WriteLine("[Android] " + Describe(methodName, args));
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Console.WriteLine("[Android] " + Describe(methodName, args));
            return Result<T>(Describe(methodName, args));
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Call<T>(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Result<T>(name + "." + fieldName);
        }

        private string Describe(string methodName, object[] args)
        {
            return name + "." + methodName + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString())) + ")";
        }

        /// <summary>
        /// Java is never reached here: a string result is the call's text itself, and any other
        /// type gets a new AndroidJavaObject named by that text. Unity returns the real Java value.
        /// </summary>
        private static T Result<T>(string description)
        {
            if (typeof(T) == typeof(string))
            {
                return (T)(object)description;
            }
            return (T)(object)new AndroidJavaObject(description, true);
        }

        public override string ToString() { return name; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true)
        {
        }
    }
}
