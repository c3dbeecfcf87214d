// The start: does the engine's part and no more. It builds the scene (Scene.cs), runs the frame
// loop and takes typed commands from standard input, one a line:
//   wait <seconds>            run the game for that many seconds
//   tap <object path>         tap the object (its Button)
//   drag <from path> <to path> drag the object and drop it on the other
//   type <object path> <text> type the text into the InputField
//   screen                    print the active UI objects and their texts
//   quit                      quit the game (also at the end of input)
// Paths are "A/B/C" from a root object; a path not found there is looked up under the "UI" root.
// A part "Name#N" is the N-th of the siblings with that name (pack items, skin pages).
// Debug.Log writes to standard output.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Scene.Build();
            EngineHost.Frame();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line);
                if (line == "quit")
                    break;
                try
                {
                    Command(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Exception: " + e);
                }
            }
            EngineHost.Quit();
        }

        /// <summary>
        /// Runs one command line other than quit; every command runs at least one frame.
        /// </summary>
        public static void Command(string line)
        {
            string[] parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "wait":
                    EngineHost.Run(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                    return;
                case "tap":
                    Tap(rest);
                    break;
                case "drag":
                    string[] paths = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (paths.Length != 2)
                    {
                        Console.WriteLine("usage: drag <from path> <to path>");
                        break;
                    }
                    GameObject from = Find(paths[0]);
                    GameObject to = Find(paths[1]);
                    if (from != null && to != null)
                        EngineHost.Drag(from, to);
                    break;
                case "type":
                    string[] pathAndText = rest.Split(' ', 2);
                    GameObject field = Find(pathAndText[0]);
                    if (field == null)
                        break;
                    InputField input = field.GetComponent<InputField>();
                    if (input == null)
                        Console.WriteLine("no InputField at " + pathAndText[0]);
                    else if (!input.TypeText(pathAndText.Length > 1 ? pathAndText[1] : ""))
                        Console.WriteLine(pathAndText[0] + " does not take typing now");
                    break;
                case "screen":
                    Console.Write(ScreenText());
                    break;
                default:
                    Console.WriteLine("unknown command: " + parts[0] + " (wait, tap, drag, type, screen, quit)");
                    break;
            }
            EngineHost.Frame();
        }

        static void Tap(string path)
        {
            GameObject go = Find(path);
            if (go != null && !EngineHost.Click(go))
                Console.WriteLine("nothing at " + path + " takes the tap");
        }

        static GameObject Find(string path)
        {
            GameObject go = Walk(path) ?? Walk("UI/" + path);
            if (go == null)
                Console.WriteLine("no object at " + path);
            return go;
        }

        /// <summary>
        /// A path from a root object; a part "Name#N" is the N-th (1-based) of the siblings with
        /// that name, for lists whose items share a name.
        /// </summary>
        static GameObject Walk(string path)
        {
            if (!path.Contains('#'))
                return EngineHost.FindPath(path);
            Transform node = null;
            foreach (string part in path.Trim('/').Split('/'))
            {
                string[] nameAndIndex = part.Split('#');
                int wanted = nameAndIndex.Length > 1 ? int.Parse(nameAndIndex[1]) : 1;
                IEnumerable<Transform> candidates = node == null
                    ? EngineHost.Roots.Select(r => r.transform)
                    : Enumerable.Range(0, node.childCount).Select(node.GetChild);
                node = candidates.Where(c => c.name == nameAndIndex[0]).Skip(wanted - 1).FirstOrDefault();
                if (node == null)
                    return null;
            }
            return node.gameObject;
        }

        /// <summary>
        /// The headless screen: the active objects under the UI root, indented by depth, with
        /// their texts and the controls they carry.
        /// </summary>
        public static string ScreenText()
        {
            var text = new StringBuilder();
            GameObject root = EngineHost.FindPath("UI");
            if (root != null)
                Describe(root.transform, 0, text);
            return text.ToString();
        }

        static void Describe(Transform node, int depth, StringBuilder text)
        {
            if (!node.gameObject.activeSelf)
                return;
            text.Append(' ', depth * 2).Append(node.name);
            if (node.GetComponent<Button>() != null)
                text.Append(" [Button]");
            if (node.GetComponent<InputField>() != null)
                text.Append(" [InputField]");
            Text label = node.GetComponent<Text>();
            if (label != null && !string.IsNullOrEmpty(label.text))
                text.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
            text.Append('\n');
            for (int i = 0; i < node.childCount; i++)
                Describe(node.GetChild(i), depth + 1, text);
        }
    }
}
