// Stand-in for UnityEngine.Social (Google Play Games leaderboards): best scores kept in memory, the UI prints them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Social
    {
        static readonly Dictionary<string, long> best = new Dictionary<string, long>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            long old;
            if (!best.TryGetValue(board, out old) || score > old)
                best[board] = score;
            if (callback != null)
                callback(true);
        }

        // Stand-in only: forgets the reported scores, so a test can start over.
        public static void Reset()
        {
            best.Clear();
        }

        public static void ShowLeaderboardUI()
        {
            if (best.Count == 0)
                Console.WriteLine("leaderboard: empty");
            foreach (var pair in best.OrderBy(p => p.Key, StringComparer.Ordinal))
                Console.WriteLine("leaderboard " + pair.Key + ": " + pair.Value);
        }
    }
}
