/*
 * Builds GameData.Instance at most once per process and returns the same instance on every call.
 */
using System;
using System.IO;
using XiuZhen.Data;

namespace XiuZhen.Tests
{
    /// <summary>
    /// Loads the shipped GameData.json the way the start does (LitJson, then LoadMoreData).
    /// </summary>
    public static class TestGameData
    {
        private static readonly object locker = new object();

        public static GameData Load()
        {
            // The lock makes the null check and the assignment one step, so tests that start at
            // the same time cannot both load the file.
            lock (locker)
            {
                if (GameData.Instance == null)
                {
                    var json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "GameData.json"));
                    var data = LitJson.JsonMapper.ToObject<GameData>(json);
                    data.LoadMoreData();
                    // Instance is set only after LoadMoreData returns.
                    GameData.Instance = data;
                }
                return GameData.Instance;
            }
        }
    }
}
