/*
 * Queues analytics events from any thread and sends them in one batch when ExecuteEvents runs.
 * Player values are read when the batch is sent, not when an event was queued.
 */
using System.Collections.Generic;

namespace XiuZhen.Client
{
    public class AnalysisAdaptor
    {
        static List<AnalysisType> events = new List<AnalysisType>();

        public static void AddEvent(AnalysisType analysisType)
        {
            // The list itself is the lock object, so AddEvent and ExecuteEvents never change it at
            // the same time.
            lock (events)
            {
                events.Add(analysisType);
            }
        }

        public static void ExecuteEvents()
        {
            lock (events)
            {
                foreach (var item in events)
                {
                    switch (item)
                    {
                        case AnalysisType.Register:
                            // Gender 1 is sent as Male; any other value is sent as Female.
                            Analysis.Register(Game.Username, Global.Player.Gender == 1 ? Gender.Male : Gender.Female);
                            break;
                        case AnalysisType.Login:
                            Analysis.Login(Game.Username);
                            break;
                        case AnalysisType.Upgrade:
                            Analysis.Upgrade(Game.Username, Global.Player.Level);
                            break;
                        case AnalysisType.WatchAd:
                            Analysis.Ad(Global.Player.DaoXin.RequestedCount);
                            break;
                        case AnalysisType.XianYuan:
                            Analysis.XianYuan(Global.Player.XianYuan.Count);
                            break;
                    }
                }

                // Clearing inside the same lock sends each queued event once. Events added while
                // sending wait for the lock and go out in the next batch.
                events.Clear();
            }
        }
    }
}
