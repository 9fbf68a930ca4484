/*
 * Keeps two lists: uis, for screens and dialogs shown through ShowIUI, and popups, for floating
 * messages; Update refreshes both each frame. Showing a UI may first close or hide others
 * according to its UIShowMode, and hiddenUIs remembers which ones it hid so HideIUI can bring them
 * back. HideIUI destroys the UI and marks it, so a repeated hide does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XiuZhen.Client.UI;

namespace XiuZhen.Client
{
    /// <summary>
    /// 界面的加载、显示和关闭；界面的预制体按类型全名从Resources加载到画布下
    /// </summary>
    public static class UIManager
    {
        private static readonly List<BaseUI> uis = new List<BaseUI>();
        private static readonly List<BaseUI> popups = new List<BaseUI>();
        private static readonly Dictionary<BaseUI, List<BaseUI>> hiddenUIs = new Dictionary<BaseUI, List<BaseUI>>();
        private static LoadingUI loadingUI;

        public static GameObject LoadPrefabControl(string name)
        {
            var gameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(name));
            // Keeps the part after the last '.', so "XiuZhen.Client.UI.NormalDialogUI" becomes
            // "NormalDialogUI", the first segment of paths under the canvas.
            gameObject.name = name.Substring(name.LastIndexOf('.') + 1);
            // The canvas is found by its Config.Canvas name, and the prefab is parented without
            // keeping its world position, so its own layout applies under the canvas.
            gameObject.transform.SetParent(GameObject.Find(Config.Canvas).transform, false);
            return gameObject;
        }

        public static void ShowIUI(string name)
        {
            // The type is looked up by full name in Game.Hotfix.AllTyples, so Game.Start must have
            // run; the same name also loads the prefab.
            var ui = (IUI)Activator.CreateInstance(Game.Hotfix.AllTyples.Find(t => t.FullName == name));
            ui.SetGameObject(LoadPrefabControl(name));
            ui.Start();
            ShowIUI(ui);
        }

        public static void ShowIUI(IUI ui)
        {
            var baseUI = (BaseUI)ui;
            switch (baseUI.GetShowMode())
            {
                case UIShowMode.Single:
                    // Loops over a copy, because HideIUI removes entries from uis.
                    foreach (var shown in uis.ToArray())
                    {
                        HideIUI(shown);
                    }
                    break;
                case UIShowMode.HideOther:
                case UIShowMode.MultiFullScreen:
                    // Only the UIs active now are hidden and remembered; ones already hidden stay
                    // in the list of the UI that hid them.
                    var hidden = uis.FindAll(u => u.GetActive());
                    hidden.ForEach(u => u.SetActive(false));
                    hiddenUIs[baseUI] = hidden;
                    break;
            }
            // The other modes only add the UI, without touching the others.
            uis.Add(baseUI);
        }

        /// <summary>
        /// 飘字显示在所有界面之上，不影响其他界面
        /// </summary>
        internal static void ShowPopup(BaseUI ui)
        {
            popups.Add(ui);
        }

        public static void HideIUI(IUI ui)
        {
            var baseUI = (BaseUI)ui;
            // A second hide of the same UI returns here.
            if (baseUI.Destroyed)
            {
                return;
            }
            uis.Remove(baseUI);
            popups.Remove(baseUI);
            if (hiddenUIs.TryGetValue(baseUI, out var hidden))
            {
                hiddenUIs.Remove(baseUI);
                foreach (var u in hidden)
                {
                    u.SetActive(true);
                    // Restored UIs are flagged so they refresh after being hidden.
                    u.NeedUpdate = true;
                }
            }
            baseUI.Destroy();
            baseUI.Destroyed = true;
        }

        /// <summary>
        /// 每帧刷新显示中的界面
        /// </summary>
        public static void Update()
        {
            // Loops over copies, so a UI's Update may show or hide UIs.
            foreach (var ui in uis.ToArray())
            {
                ui.Update();
            }
            foreach (var popup in popups.ToArray())
            {
                popup.Update();
            }
        }

        public static void ShowNormalDialog(string message, DialogButtons buttons = DialogButtons.OK, Action callback = null)
        {
            var ui = UIManagerAdaptor.LoadUI<NormalDialogUI>();
            ui.Set("message", message);
            ui.Set("buttons", buttons);
            ui.Set("callback", callback);
            ui.Start();
            ShowIUI(ui);
        }

        public static void ShowLoadingUI()
        {
            // Allows at most one loading mask at a time; a destroyed one is replaced.
            if (loadingUI == null || loadingUI.Destroyed)
            {
                loadingUI = UIManagerAdaptor.LoadUI<LoadingUI>();
                loadingUI.Start();
                ShowIUI(loadingUI);
            }
        }

        public static void HideLoadingUI()
        {
            if (loadingUI != null)
            {
                HideIUI(loadingUI);
                loadingUI = null;
            }
        }

        public static void RemoveChildren(Transform parent)
        {
            for (var i = parent.childCount - 1; i >= 0; i--)
            {
                UnityEngine.Object.Destroy(parent.GetChild(i).gameObject);
            }
        }

        public static T GetChildComponent<T>(GameObject parent, string childName) where T : Component
        {
            // Uses Transform.Find, so childName may be a slash path; the result is null when the
            // child is missing.
            var child = parent.transform.Find(childName);
            return child == null ? null : child.GetComponent<T>();
        }

        public static GameObject GetChildComponent(GameObject parent, string childName)
        {
            var child = parent.transform.Find(childName);
            return child == null ? null : child.gameObject;
        }
    }
}
