// The Unity player's stand-in, part 2: runs the game's frames in real time at
// Application.targetFrameRate and lets a person use the game without a screen. Commands are read
// from standard input on a background thread and run on the frame thread between frames:
//   click NAME        a touch on the shown object whose name or path ends with NAME
//   type NAME TEXT    TEXT typed into that UIInput
//   wait SECONDS      frames keep running that long before the next command
//   show              the shown labels (enabled, with text), inputs and buttons, and the button the hint arrow points at
//   spawn PATH        a live copy of the Resources prefab PATH (e.g. Examples/Components), at the top
//   quit              (or the end of input) OnApplicationQuit, then the program ends
// The game's log goes to standard output.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        const int DefaultFrameRate = 30;
        const double MaximumDeltaTime = 1.0 / 3.0;

        public static void Main(string[] args)
        {
            var commands = new ConcurrentQueue<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) commands.Enqueue(line);
                commands.Enqueue("quit");
            });
            reader.IsBackground = true;

            Scene.Build();
            reader.Start();

            Stopwatch clock = Stopwatch.StartNew();
            double last = -1.0, waitUntil = 0.0;
            bool quit = false;
            while (!quit && !Application.isQuitting)
            {
                // A targetFrameRate of 0 or less runs 30 frames a second here on every platform,
                // unlike Unity, which at its default of -1 renders desktop builds as fast as it
                // can and uses 30 only on mobile.
                double period = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : DefaultFrameRate);
                double now = clock.Elapsed.TotalSeconds;
                double dt = last < 0.0 ? period : Math.Min(now - last, MaximumDeltaTime);
                last = now;
                PlayerLoop.Step((float)dt);

                string command;
                if (clock.Elapsed.TotalSeconds >= waitUntil && commands.TryDequeue(out command))
                {
                    double wait = 0.0;
                    quit = !Run(command, ref wait);
                    waitUntil = clock.Elapsed.TotalSeconds + wait;
                }

                double sleep = last + period - clock.Elapsed.TotalSeconds;
                if (sleep > 0) Thread.Sleep(TimeSpan.FromSeconds(sleep));
            }
            PlayerLoop.SendQuit();
            Console.Out.Flush();
            Environment.Exit(0);
        }

        // Runs one command; false for quit.
        static bool Run(string line, ref double wait)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            Console.WriteLine("> " + line);
            string[] parts = line.Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string verb = parts[0].ToLowerInvariant();
            try
            {
                switch (verb)
                {
                    case "quit":
                        return false;
                    case "wait":
                        double seconds;
                        if (parts.Length < 2 || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                            Console.WriteLine("usage: wait SECONDS");
                        else wait = seconds;
                        break;
                    case "show":
                        Show();
                        break;
                    case "click":
                        if (parts.Length < 2) { Console.WriteLine("usage: click NAME"); break; }
                        GameObject target = Find(line.Substring(line.IndexOf(parts[1], 5, StringComparison.Ordinal)).Trim(), false);
                        if (target != null) UICamera.Click(target);
                        break;
                    case "spawn":
                        if (parts.Length < 2) { Console.WriteLine("usage: spawn PATH"); break; }
                        var prefab = Resources.Load(parts[1]) as GameObject;
                        if (prefab == null) Console.WriteLine("no such prefab: " + parts[1]);
                        else UnityEngine.Object.Instantiate(prefab).name = prefab.name;
                        break;
                    case "type":
                        if (parts.Length < 2) { Console.WriteLine("usage: type NAME TEXT"); break; }
                        GameObject input = Find(parts[1], true);
                        if (input != null) UIInput.Type(input, parts.Length > 2 ? parts[2] : "");
                        break;
                    default:
                        Console.WriteLine("commands: click NAME, type NAME TEXT, wait SECONDS, show, spawn PATH, quit");
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("[exception] " + e);
            }
            return true;
        }

        // The shown object whose name or path ends with name: one that can be touched first, then one
        // whose own name is name. "NAME#N" takes the N-th of the objects that share that path, in the order
        // `show` prints them (the game names every stage icon "StageIcon").
        static GameObject Find(string name, bool input)
        {
            int nth = 1, mark = name.LastIndexOf('#');
            if (mark > 0 && int.TryParse(name.Substring(mark + 1), out nth)) name = name.Substring(0, mark);
            else nth = 1;
            var best = new List<GameObject>();
            int bestRank = -1;
            foreach (GameObject go in Shown())
            {
                string path = go.transform.GetPath();
                if (!path.EndsWith(name, StringComparison.Ordinal)) continue;
                bool fits = input ? go.GetComponent<UIInput>() != null : Touchable(go) || go.GetComponent<UIInput>() != null;
                int rank = (fits ? 2 : 0) + (go.name == name ? 1 : 0);
                if (rank > bestRank) { best.Clear(); bestRank = rank; }
                if (rank == bestRank) best.Add(go);
            }
            if (nth < 1 || best.Count < nth) { Console.WriteLine("no such object: " + name + (nth > 1 ? "#" + nth : "")); return null; }
            return best[nth - 1];
        }

        static bool Touchable(GameObject go)
        {
            return go.GetComponent<UIEventListener>() != null || go.GetComponent<UICheckbox>() != null
                || go.GetComponent<UIImageButton>() != null
                || (go.GetComponent<Collider>() != null && NGUITools.FindInParents<UIRoot>(go) != null);
        }

        static void Show()
        {
            foreach (GameObject go in Shown())
            {
                string path = go.transform.GetPath();
                UILabel label = go.GetComponent<UILabel>();
                UIPanel panel = NGUITools.FindInParents<UIPanel>(go);
                if (label != null && label.enabled && label.text.Length > 0 && (panel == null || panel.alpha > 0f))
                    Console.WriteLine("label " + path + " = " + label.text.Replace("\n", "\\n"));
                GUIText text = go.GetComponent<GUIText>();
                if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) Console.WriteLine("label " + path + " = " + text.text);
                UIInput input = go.GetComponent<UIInput>();
                if (input != null) Console.WriteLine("input " + path + " = " + input.text);
                if (Touchable(go)) Console.WriteLine("button " + path);
            }
            // The hint arrow (NGUIRoot's HintObj, placed by UIMgr.ShowHint) and the button it points at.
            GameObject pointed = App.Instance != null && App.UI != null && App.UI.Root != null && App.UI.Root.HintObj != null
                && App.UI.Root.HintObj.activeInHierarchy ? App.UI.HintDest : null;
            if (pointed != null) Console.WriteLine("pointer " + pointed.transform.GetPath());
        }

        // The shown objects, in hierarchy order: active, and not under a frame that BaseFrame.DeActive
        // has moved out of sight (to -100000).
        public static List<GameObject> Shown()
        {
            var result = new List<GameObject>();
            foreach (UnityEngine.Object found in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
            {
                var t = (Transform)found;
                if (t.parent == null) Collect(t, result);
            }
            return result;
        }

        static void Collect(Transform t, List<GameObject> result)
        {
            if (!t.gameObject.activeInHierarchy || t.localPosition.x <= -50000f) return;
            result.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), result);
        }
    }
}
