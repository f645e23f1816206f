// Stand-in for the script host's own part, as it runs scripts in the game, and the start program:
// loads a script DLL, constructs each Script subclass in it on a fresh world, runs frames (the clock
// moves on a fixed step, Tick is raised where Interval has passed), raises KeyDown and holds the
// controls pressed for the next frame. Run: mono stubs.exe Main.dll, then one command a line.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using GTA.Math;

namespace GTA
{
    public static class Host
    {
        /// <summary>
        /// Every frame moves game time by exactly 10 ms, while in the game the step between frames
        /// varies with the frame rate.
        /// </summary>
        public const int FrameTime = 10;

        internal static readonly List<string> Drawn = new List<string>();
        internal static HashSet<Control> Pressed = new HashSet<Control>();
        private static HashSet<Control> held = new HashSet<Control>();
        private static readonly List<Script> scripts = new List<Script>();

        public static void Main(string[] args)
        {
            Load(Assembly.LoadFrom(args[0]));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Command(line);
            }
        }

        public static void Load(Assembly assembly)
        {
            World.Peds.Clear();
            World.Blips.Clear();
            Drawn.Clear();
            held.Clear();
            scripts.Clear();
            Game.GameTime = 0;
            Game.Player = new Player();
            foreach (Type type in assembly.GetTypes())
            {
                if (type.IsSubclassOf(typeof(Script)) && !type.IsAbstract)
                {
                    scripts.Add((Script)Activator.CreateInstance(type));
                }
            }
        }

        public static void Frame()
        {
            Game.GameTime += FrameTime;
            Drawn.Clear();
            Pressed = held;
            held = new HashSet<Control>();
            foreach (Script script in scripts)
            {
                if (Game.GameTime - script.LastTick >= script.Interval)
                {
                    script.LastTick = Game.GameTime;
                    script.RaiseTick();
                }
            }
        }

        // Each command acts, then one frame runs; show prints what that frame left.
        public static void Command(string line)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (words[0])
                {
                    case "goto":
                        Game.Player.Character.Position = new Vector3(float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3]));
                        break;
                    case "money":
                        Game.Player.Money = int.Parse(words[1]);
                        break;
                    case "key":
                        KeyEventArgs key = new KeyEventArgs((Keys)Enum.Parse(typeof(Keys), words[1]));
                        scripts.ForEach(script => script.RaiseKeyDown(key));
                        break;
                    case "press":
                        held.Add((Control)Enum.Parse(typeof(Control), words[1]));
                        break;
                    case "wait":
                        for (int end = Game.GameTime + int.Parse(words[1]); Game.GameTime + FrameTime < end;)
                        {
                            Frame();
                        }
                        break;
                    case "show":
                        break;
                    default:
                        throw new FormatException();
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("usage: goto X Y Z | money N | key NAME | press NAME | wait MS | show");
                return;
            }
            Frame();
            if (words[0] == "show")
            {
                Show();
            }
        }

        private static void Show()
        {
            Console.WriteLine("player at " + Game.Player.Character.Position + ", cash " + Game.Player.Money + ", wanted level " + Game.Player.WantedLevel);
            foreach (Ped ped in World.GetAllPeds())
            {
                Console.WriteLine("ped " + ped.Model + " at " + ped.Position + ", heading " + ped.Heading + (ped.IsInvincible ? ", invincible" : "") + (ped.IsPersistent ? ", mission entity" : ""));
            }
            foreach (Blip blip in World.GetActiveBlips())
            {
                Console.WriteLine("blip " + blip.Name + " (" + blip.Sprite + ") at " + blip.Position + (blip.IsShortRange ? ", short-range" : "") + (blip.IsFlashing ? ", flashing" : "") + (blip.ShowRoute ? ", route" : ""));
            }
            foreach (string text in Drawn)
            {
                Console.WriteLine("drawn: " + text);
            }
        }
    }
}
