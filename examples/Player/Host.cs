// The Unity player's part, and no more: it makes the canvas and the GameObject with the scene's
// start script (Game), calls Start once and Update every frame, and carries out a user's
// commands on the UI under the canvas.
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using XiuZhen.Client;

namespace UnityPlayer
{
    public class Host
    {
        private readonly Game game;

        /// <summary>
        /// The canvas is created before Game starts and is named by Config.Canvas, the name
        /// UIManager looks up when it parents prefabs; Start runs once here, before any frame.
        /// </summary>
        public Host()
        {
            Canvas = new GameObject(Config.Canvas, typeof(RectTransform));
            game = new GameObject("Game").AddComponent<Game>();
            game.Start();
        }

        public GameObject Canvas { get; }

        public void Frame(float deltaTime)
        {
            // Set before Update, so game code that reads Time.deltaTime this frame sees the
            // seconds since the last frame.
            Time.deltaTime = deltaTime;
            game.Update();
        }

        /// <summary>
        /// click PATH, type PATH TEXT, toggle PATH on|off, screen; paths as in Transform.Find, from the canvas.
        /// </summary>
        public string Execute(string line)
        {
            // Splits into at most three parts, so the text for type may hold spaces: "type
            // Login/Name my name" gives type, Login/Name and "my name".
            var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return string.Empty;
            }
            if (parts[0] == "screen")
            {
                return Screen();
            }
            // Only click works with a path alone; type and toggle also need a value.
            if (parts.Length < 2 || (parts[0] != "click" && parts.Length < 3))
            {
                return "usage: click PATH | type PATH TEXT | toggle PATH on|off | wait SECONDS | screen | quit";
            }

            var target = Find(parts[1]);
            // Find checks each object's own active flag from the canvas down; activeInHierarchy
            // also covers the canvas itself.
            if (target == null || !target.gameObject.activeInHierarchy)
            {
                return "not shown: " + parts[1];
            }
            switch (parts[0])
            {
                case "click":
                    // A disabled Button component is reported as not a button.
                    if (!target.gameObject.TryGetComponent(out Button button) || !button.enabled)
                    {
                        return "not a button: " + parts[1];
                    }
                    button.onClick.Invoke();
                    return string.Empty;
                case "type":
                    if (!target.gameObject.TryGetComponent(out InputField input))
                    {
                        return "not an input field: " + parts[1];
                    }
                    // The text is set before onEndEdit fires, so listeners that read input.text
                    // see the same value they are passed.
                    input.text = parts[2];
                    input.onEndEdit.Invoke(parts[2]);
                    return string.Empty;
                case "toggle":
                    if (!target.gameObject.TryGetComponent(out Toggle toggle))
                    {
                        return "not a toggle: " + parts[1];
                    }
                    // Any value other than exactly "on" turns the toggle off.
                    toggle.isOn = parts[2] == "on";
                    return string.Empty;
            }
            // Reached only with a shown target, so an unknown command on a hidden path reports
            // "not shown" instead.
            return "unknown command: " + parts[0];
        }

        /// <summary>
        /// The shown object at the path; unlike Transform.Find, it never makes one.
        /// </summary>
        public Transform Find(string path)
        {
            // Paths start below the canvas, so a prefab placed there by
            // UIManager.LoadPrefabControl is reached by its short name first.
            var current = Canvas.transform;
            foreach (var name in path.Split('/'))
            {
                Transform next = null;
                for (var i = 0; i < current.childCount && next == null; i++)
                {
                    var child = current.GetChild(i);
                    // The first child with this name and its own active flag set wins; an inactive
                    // child of the same name is skipped, so a later active one can still match.
                    if (child.gameObject.name == name && child.gameObject.activeSelf)
                    {
                        next = child;
                    }
                }
                // One missing segment returns null at once.
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        /// <summary>
        /// Every shown Text, InputField and Toggle under the canvas, with its path.
        /// </summary>
        public string Screen()
        {
            var builder = new StringBuilder();
            for (var i = 0; i < Canvas.transform.childCount; i++)
            {
                Print(Canvas.transform.GetChild(i), string.Empty, builder);
            }
            return builder.ToString();
        }

        private static void Print(Transform transform, string parentPath, StringBuilder builder)
        {
            // An inactive object hides its whole subtree, as in Find.
            if (!transform.gameObject.activeSelf)
            {
                return;
            }
            var path = parentPath + transform.gameObject.name;
            // One kind is printed per object, checked as input, then toggle, then text. Children
            // are still visited, so a Text inside an InputField gets its own line, e.g.
            // "Login/Name [input] abc".
            if (transform.gameObject.TryGetComponent(out InputField input))
            {
                builder.AppendLine(path + " [input] " + input.text);
            }
            else if (transform.gameObject.TryGetComponent(out Toggle toggle))
            {
                builder.AppendLine(path + " [toggle] " + (toggle.isOn ? "on" : "off"));
            }
            else if (transform.gameObject.TryGetComponent(out Text text))
            {
                // Newlines become " / " to keep each entry on one line.
                builder.AppendLine(path + ": " + text.text.Replace("\n", " / "));
            }
            for (var i = 0; i < transform.childCount; i++)
            {
                Print(transform.GetChild(i), path + "/", builder);
            }
        }
    }
}
