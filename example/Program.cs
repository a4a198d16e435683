// The host's part: what Unity would do for one scene. It builds the scene's objects, runs the frame
// loop and reads the player's typed commands from standard input until "quit" or the end of input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Example
{
    /// <summary>One scene of the project: the objects a Unity scene file would hold, and its own commands.</summary>
    public abstract class Scene
    {
        /// <summary>The name typed at the start.</summary>
        public abstract string Name { get; }

        /// <summary>The name the scripts load it by.</summary>
        public virtual string UnityName { get { return Name; } }

        /// <summary>Creates the GameObjects and components, and sets the fields a scene would set.</summary>
        public abstract void Build();

        /// <summary>The scene's own typed commands; false when the words are not one of them.</summary>
        public virtual bool Command(string[] words) { return false; }

        /// <summary>One line a command, for "help".</summary>
        public virtual string Help { get { return ""; } }
    }

    public static class Program
    {
        public static readonly List<Scene> Scenes = typeof(Program).Assembly.GetTypes()
            .Where(t => t.IsSubclassOf(typeof(Scene)) && !t.IsAbstract)
            .Select(t => (Scene)Activator.CreateInstance(t)).ToList();

        const string CommonHelp =
            "wait N         run N seconds of game time\n" +
            "step N         run N frames\n" +
            "gui            what OnGUI drew last frame\n" +
            "press LABEL    press the OnGUI button with that label\n" +
            "click NAME     click the UI button on the object of that name\n" +
            "help | quit";

        /// <summary>A fresh player with every scene registered, then the named scene loaded.</summary>
        public static Scene Start(string name, string playerPrefsFile = null)
        {
            Host.Reset();
            Host.UsePlayerPrefsFile(playerPrefsFile);
            foreach (Scene s in Scenes) Host.RegisterScene(s.UnityName, s.Build);
            Scene scene = Scenes.FirstOrDefault(s => s.Name == name);
            if (scene == null) throw new ArgumentException("no scene " + name + "; scenes: " + string.Join(", ", Scenes.Select(s => s.Name)));
            Host.LoadScene(scene.UnityName, false);
            Host.Settle();
            return scene;
        }

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: dotnet run --project example -- <scene>; scenes: " + string.Join(", ", Scenes.Select(s => s.Name)));
                return 2;
            }
            Start(args[0], Path.Combine(Directory.GetCurrentDirectory(), ".playerprefs.json"));
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#")) continue;
                Console.WriteLine("> " + line.Trim());
                if (words[0] == "quit") break;
                try { Run(words); }
                catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            }
            return 0;
        }

        static void Run(string[] words)
        {
            Scene active = Scenes.FirstOrDefault(s => s.UnityName == Host.ActiveScene);
            string rest = string.Join(" ", words.Skip(1));
            switch (words[0])
            {
                case "wait": Host.Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); break;
                case "step": Host.Step(words.Length > 1 ? int.Parse(words[1]) : 1); break;
                case "gui": foreach (string s in GUI.Drawn) Console.WriteLine("  " + s); break;
                case "press": if (!Host.PressGui(rest)) Console.WriteLine("no button \"" + rest + "\" on screen"); break;
                case "click": if (!Host.Click(rest)) Console.WriteLine("no button to click on \"" + rest + "\""); break;
                case "help": Console.WriteLine(CommonHelp + (active == null ? "" : "\n" + active.Help)); break;
                default:
                    if (active == null || !active.Command(words)) Console.WriteLine("unknown command; type help");
                    break;
            }
            Host.Settle();
        }
    }
}
