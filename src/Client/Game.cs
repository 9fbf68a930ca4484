/*
 * Acts as the scene's start script. Start loads the "GameData" JSON resource into
 * GameData.Instance, copies its colors into Colors, and lists this assembly's types in Hotfix,
 * where UIManager looks up UI types by name. Update then handles server messages and refreshes the
 * UI each frame. The static members keep the login state and the PlayerPrefs settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XiuZhen.Data;

namespace XiuZhen.Client
{
    /// <summary>
    /// 场景的启动脚本，保存客户端的全局状态和玩家配置（PlayerPrefs）
    /// </summary>
    public class Game : MonoBehaviour
    {
        public static string Version = "1.0.0";

        public static bool UpdateVersion = true;

        public static bool Login;

        public static HotfixHost Hotfix;

        private static string password = string.Empty;

        public void Start()
        {
            var gameData = LitJson.JsonMapper.ToObject<GameData>(Resources.Load<TextAsset>("GameData").text);
            gameData.LoadMoreData();
            GameData.Instance = gameData;
            // Colors are taken by position, White at 0 through Gold at 6, so GameData needs at
            // least seven entries in this order.
            Colors.White = gameData.Colors[0];
            Colors.Green = gameData.Colors[1];
            Colors.Blue = gameData.Colors[2];
            Colors.Purple = gameData.Colors[3];
            Colors.Orange = gameData.Colors[4];
            Colors.Red = gameData.Colors[5];
            Colors.Gold = gameData.Colors[6];

            Hotfix = new HotfixHost { AllTyples = new List<Type>(typeof(Game).Assembly.GetTypes()) };
            ClientHotfix.Init();
        }

        /// <summary>
        /// 在主线程处理收到的服务器消息，再刷新显示中的界面
        /// </summary>
        public void Update()
        {
            // Messages are handled first, so the UI updated in the same frame already reflects
            // them.
            NetworkManager.HandleMessages();
            UIManager.Update();
        }

        public static string Username
        {
            get { return PlayerPrefs.GetString("Username", string.Empty); }
        }

        /// <summary>
        /// 密码只留在内存中，不写入 PlayerPrefs
        /// </summary>
        public static string Password
        {
            get { return password; }
        }

        public static void SaveUser(string username, string password)
        {
            PlayerPrefs.SetString("Username", username);
            // Any password saved earlier under this key is removed, which leaves it only in the
            // static field.
            PlayerPrefs.DeleteKey("Password");
            Game.password = password;
            PlayerPrefs.Save();
        }

        public static Dictionary<string, string> GetPlayerConfigItem(string key)
        {
            // Settings are stored as one "subKey=value" per line; a missing key gives null, not an
            // empty dictionary.
            var text = PlayerPrefs.GetString(key, null);
            if (text == null)
            {
                return null;
            }

            var item = new Dictionary<string, string>();
            foreach (var line in text.Split('\n', StringSplitOptions.RemoveEmptyEntries))
            {
                var index = line.IndexOf('=');
                // Each line is split at its first '=', so a value may contain '='; when a subKey
                // repeats, its last value wins.
                item[line.Substring(0, index)] = line.Substring(index + 1);
            }
            return item;
        }

        public static void UpdatePlayerConfig(string key, string subKey, string value)
        {
            // Reads the settings, changes one entry and writes them back: stored lines a=1 and
            // b=2, with b set to 3, become a=1 and b=3. SubKeys must not contain '=', and neither
            // part may contain a newline.
            var item = GetPlayerConfigItem(key) ?? new Dictionary<string, string>();
            item[subKey] = value;
            var lines = new List<string>();
            foreach (var kv in item)
            {
                lines.Add(kv.Key + "=" + kv.Value);
            }
            PlayerPrefs.SetString(key, string.Join("\n", lines));
            PlayerPrefs.Save();
        }

        public static void Quit()
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// 热更新域：其中的全部类型
    /// </summary>
    public class HotfixHost
    {
        public List<Type> AllTyples;
    }
}
