/*
 * Maps generic UI types to UIManager calls keyed by the type's full name, and fits the root canvas
 * to the device safe area and a saved zoom. LoadUI creates the instance and attaches its loaded
 * prefab, and ShowInputDialog follows the order load, configure, Start, show.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using XiuZhen.Data;

namespace XiuZhen.Client.UI
{
    public class UIManagerAdaptor
    {
        public static void ShowUI<T>()
        {
            UIManager.ShowIUI(typeof(T).FullName);
        }

        public static T LoadUI<T>() where T : IUI
        {
            T ui = Activator.CreateInstance<T>();
            GameObject go = LoadPrefabControl<T>();
            ui.SetGameObject(go);
            return ui;
        }

        private static GameObject LoadPrefabControl<T>()
        {
            return UIManager.LoadPrefabControl(typeof(T).FullName);
        }

        public static void ApplySafeArea()
        {
            RectTransform canvas = GameObject.Find(Config.Canvas).transform as RectTransform;
            Rect safeArea = Screen.safeArea;

            // Converts screen pixels to canvas units: canvas width 1080 over safe width 2160 px
            // gives 0.5, so a safe height of 1000 and y of 80 become 500 and 40.
            float ratio = canvas.rect.width / safeArea.width;

            float delta = (ratio * safeArea.height);

            float bottomOffset = ratio * safeArea.y;

            // Continuing the example, a canvas height of 600 leaves 600 - 500 - 40 = 60 units of
            // top inset.
            float topOffset = canvas.rect.height - delta - bottomOffset;

            // The negative top offset pulls the upper edge down, and the bottom offset raises the
            // lower edge.
            canvas.offsetMax = new Vector2(0, -topOffset);
            canvas.offsetMin = new Vector2(0, bottomOffset);

            var config = Game.GetPlayerConfigItem(Global.Settings);
            if(config != null)
            {
                if(config.ContainsKey(Constant.UIZoom))
                {
                    // Applied only when the setting is stored; int.Parse throws if the stored text
                    // is not an integer.
                    int zoom = int.Parse(config[Constant.UIZoom]);
                    ChangeUIZoom(zoom);
                }
            }
        }

        public static void ChangeUIZoom(int percentage)
        {
            RectTransform canvas = GameObject.Find(Config.Canvas).transform as RectTransform;
            Vector3 v = canvas.localScale;
            // The percentage becomes a scale factor, so 100 gives 1 and 80 gives 0.8 on x and y,
            // while z is kept.
            canvas.localScale = new Vector3(percentage / 100.0f, percentage / 100.0f, v.z);
        }

        public static void ShowInputDialog(string message, UnityAction<string> action = null)
        {
            var ui = LoadUI<InputDialogUI>();
            ui.Set("title", message);
            ui.OnConfirmed = action;
            // Start runs before showing, so the dialog's widgets and handlers exist when it
            // appears.
            ui.Start();
            UIManager.ShowIUI(ui);
        }
    }
}
