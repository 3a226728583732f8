// Stand-in for the Unity engine: its one class of its own, not Unity's. It keeps the level list and runs the frame loop,
// and it is the device: typed commands are its keyboard and touch screen, printed lines its screen and speaker.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Device
    {
        public static readonly Dictionary<int, Action> Levels = new Dictionary<int, Action>();
        public static TextWriter Out = Console.Out;
        static int frameCount;
        public static bool Quitting;
        internal static int NextLevel = -1;
        internal static readonly List<GameObject> Scene = new List<GameObject>();
        static readonly List<(string Kind, string Name, Rect Rect)> shown = new List<(string, string, Rect)>();

        internal static void Print(string line)
        {
            Out.WriteLine("[frame " + frameCount + "] " + line);
        }

        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            Scene.Remove(prefab);
            return prefab;
        }

        public static void Load(int level)
        {
            NextLevel = -1;
            Quitting = false;
            Scene.Clear();
            shown.Clear();
            // A level index with no builder throws KeyNotFoundException here, whereas Unity's
            // Application.LoadLevel only logs an error.
            Levels[level]();
            foreach (var o in Scene.ToList())
            {
                o.Wake();
            }
            Print("level " + level + " loaded");
        }

        public static void Frame(KeyCode[] keys = null, Vector2? mouse = null, bool click = false, Touch[] touches = null)
        {
            frameCount++;
            Input.lastKeys = Input.keys;
            Input.keys = keys ?? new KeyCode[0];
            Input.mouse = mouse;
            Input.click = click;
            Input.touches = touches ?? new Touch[0];
            List<MonoBehaviour> fresh;
            while ((fresh = Scene.Where(o => o.live).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(s => !s.started && s.enabled).ToList()).Count > 0)
            {
                foreach (var script in fresh)
                {
                    script.started = true;
                    Send(script, "Start");
                }
            }
            var now = Scene.SelectMany(o => o.components).ToList();
            foreach (var c in now.OfType<MonoBehaviour>().Where(Active))
            {
                Send(c, "Update");
            }
            foreach (var c in now.Where(Alive))
            {
                c.Tick();
            }
            if (click)
            {
                Draw(now);
                Input.mouse = null;
                Input.click = false;
            }
            Draw(now);
            if (NextLevel >= 0)
            {
                Load(NextLevel);
            }
        }

        // Each event calls OnGUI once: a click's event first, then the repaint that the screen shows.
        static void Draw(List<Component> now)
        {
            shown.Clear();
            GUI.clickTaken = false;
            foreach (var c in now.OfType<MonoBehaviour>().Where(Active))
            {
                Send(c, "OnGUI");
            }
        }

        public static void Frames(int count, params KeyCode[] keys)
        {
            for (int i = 0; i < count && !Quitting; i++)
            {
                Frame(keys);
            }
        }

        public static bool Click(string texture)
        {
            var at = Centre(texture);
            if (at != null)
            {
                Frame(mouse: at, click: true);
            }
            return at != null;
        }

        public static bool Hold(string texture, int count)
        {
            var at = Centre(texture);
            for (int i = 0; at != null && i < count && !Quitting; i++)
            {
                Frame(touches: new[] { new Touch { position = new Vector2(at.Value.x, Screen.height - at.Value.y) } });
            }
            return at != null;
        }

        public static List<string> Display()
        {
            var lines = shown.Select(s => s.Kind + " " + s.Name + " " + s.Rect).ToList();
            foreach (var o in Scene.Where(o => o.live))
            {
                var line = o.name + " at " + o.transform.position + " turned " + o.transform.rotation.eulerAngles;
                var text = o.GetComponent<GUIText>();
                var anim = o.GetComponent<Animation>();
                var audio = o.GetComponent<AudioSource>();
                line += text != null ? " text \"" + text.text + "\"" : "";
                line += anim != null && anim.IsPlaying(anim.clip) ? " playing " + anim.clip : "";
                line += audio != null ? " audio " + (audio.enabled ? "on" : "off") : "";
                lines.Add(line);
            }
            return lines.GroupBy(l => l).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key).ToList();
        }

        public static void Run(TextReader input)
        {
            Load(0);
            Frame();
            string line;
            while (!Quitting && (line = input.ReadLine()) != null)
            {
                var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                var name = words.Length > 1 ? words[1] : "";
                int count;
                KeyCode key;
                bool counted = int.TryParse(words.Length > 0 && words[0] == "frames" ? name : words.Length > 2 ? words[2] : "1", out count);
                switch (words.Length > 0 ? words[0] : "")
                {
                    case "": break;
                    case "frames" when counted: Frames(count); break;
                    case "key" when counted && Enum.TryParse(name, out key): Frames(count, key); break;
                    case "click": Report(Click(name), name); break;
                    case "hold" when counted: Report(Hold(name, count), name); break;
                    case "screen": Display().ForEach(Out.WriteLine); break;
                    case "quit": return;
                    default: Out.WriteLine("commands: frames N, key NAME [N], click NAME, hold NAME N, screen, quit"); break;
                }
            }
        }

        static void Report(bool found, string texture)
        {
            if (!found)
            {
                Out.WriteLine("the last frame showed no button " + texture);
            }
        }

        // A texture covers what the frame drew before it inside its rect.
        internal static void Show(string kind, string name, Rect rect)
        {
            if (kind == "Texture")
            {
                shown.RemoveAll(s => s.Rect.x >= rect.x && s.Rect.y >= rect.y && s.Rect.x + s.Rect.width <= rect.x + rect.width && s.Rect.y + s.Rect.height <= rect.y + rect.height);
            }
            shown.Add((kind, name, rect));
        }

        internal static void Send(Component c, string message)
        {
            var method = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null)
            {
                // An exception thrown by a script's Start, Update or OnGUI propagates out of the
                // frame loop and ends the run, whereas Unity logs such an exception and goes on
                // calling the other scripts.
                method.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }

        static bool Active(MonoBehaviour script)
        {
            return script.enabled && Alive(script);
        }

        static bool Alive(Component c)
        {
            return !c.destroyed && !c.gameObject.destroyed;
        }

        static Vector2? Centre(string texture)
        {
            var found = shown.Where(s => s.Kind.EndsWith("Button") && s.Name == texture).ToList();
            return found.Count == 0 ? (Vector2?)null : new Vector2(found[0].Rect.x + found[0].Rect.width / 2, found[0].Rect.y + found[0].Rect.height / 2);
        }
    }
}
