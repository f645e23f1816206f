// Stand-in for the game's script host API (v2: namespaces GTA, GTA.Math, GTA.Native). The game is a
// host program that is not rebuilt here: this keeps a small world in memory (peds, blips on the map,
// the player, a game clock, the controls pressed and the text drawn this frame) with only the members
// that the script and the other stand-ins call. Host.cs runs it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GTA.Math;

namespace GTA
{
    public enum PedHash { Dealer01SMY }

    public enum BlipSprite { Standard, Drugs }

    public enum Control { FrontendUp, FrontendDown, FrontendLeft, FrontendRight, FrontendAccept, FrontendCancel, Phone, PhoneUp, PhoneDown, PhoneSelect, PhoneCancel }

    public abstract class Script
    {
        internal int LastTick;

        public event EventHandler Tick;
        public event KeyEventHandler KeyDown;

        public int Interval { get; set; }

        // The script pauses for ms of game time: here the game clock moves on by ms.
        public static void Wait(int ms)
        {
            Game.GameTime += ms;
        }

        internal void RaiseTick()
        {
            Tick?.Invoke(this, EventArgs.Empty);
        }

        internal void RaiseKeyDown(KeyEventArgs e)
        {
            KeyDown?.Invoke(this, e);
        }
    }

    public class Entity
    {
        internal Entity(int handle)
        {
            Handle = handle;
        }

        public int Handle { get; }
        public Vector3 Position { get; set; }
        public float Heading { get; set; }
        public bool IsPersistent { get; set; }
        public bool IsInvincible { get; set; }

        public bool IsInRangeOf(Vector3 position, float range)
        {
            return Position.DistanceTo(position) < range;
        }
    }

    public class Ped : Entity
    {
        internal Ped(int handle) : base(handle)
        {
        }

        public PedHash Model { get; internal set; }
        public Tasks Task { get; } = new Tasks();
    }

    public class Tasks
    {
        // Peds in this world never walk off by themselves, so standing still asks nothing more.
        public void StandStill(int duration)
        {
        }
    }

    public class Blip
    {
        public Vector3 Position { get; set; }
        public BlipSprite Sprite { get; set; }
        public string Name { get; set; }
        public bool IsShortRange { get; set; }
        public bool ShowRoute { get; set; }
        public bool IsFlashing { get; set; }
        public int Alpha { get; set; } = 255;

        public void Remove()
        {
            World.Blips.Remove(this);
        }
    }

    public class Player
    {
        public Ped Character { get; } = new Ped(0);
        public int Money { get; set; }
        public int WantedLevel { get; set; }
    }

    public static class World
    {
        internal static readonly List<Ped> Peds = new List<Ped>();
        internal static readonly List<Blip> Blips = new List<Blip>();

        public static Ped CreatePed(PedHash model, Vector3 position)
        {
            Ped ped = new Ped(Peds.Count + 1) { Model = model, Position = position };
            Peds.Add(ped);
            return ped;
        }

        public static Blip CreateBlip(Vector3 position)
        {
            Blip blip = new Blip { Position = position };
            Blips.Add(blip);
            return blip;
        }

        public static Ped[] GetAllPeds()
        {
            return Peds.ToArray();
        }

        public static Blip[] GetActiveBlips()
        {
            return Blips.ToArray();
        }
    }

    public static class Game
    {
        public static Player Player { get; internal set; }
        public static int GameTime { get; internal set; }

        public static bool IsControlJustPressed(int inputGroup, Control control)
        {
            return Host.Pressed.Contains(control);
        }
    }

    public static class UI
    {
        public static void Notify(string message)
        {
            Console.WriteLine("notification: " + message);
        }
    }

    public class UIText
    {
        private readonly string caption;

        // There is no renderer: the caption is kept as drawn in this frame, wherever it stands.
        public UIText(string caption, Point position, float scale)
        {
            this.caption = caption;
        }

        public void Draw()
        {
            Host.Drawn.Add(caption);
        }
    }
}

namespace GTA.Math
{
    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float DistanceTo(Vector3 position)
        {
            return (float)System.Math.Sqrt((X - position.X) * (X - position.X) + (Y - position.Y) * (Y - position.Y) + (Z - position.Z) * (Z - position.Z));
        }

        public static bool operator ==(Vector3 left, Vector3 right)
        {
            return left.X == right.X && left.Y == right.Y && left.Z == right.Z;
        }

        public static bool operator !=(Vector3 left, Vector3 right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            return X + " " + Y + " " + Z;
        }
    }
}

namespace GTA.Native
{
    public enum Hash { SET_ENTITY_AS_MISSION_ENTITY }

    public static class Function
    {
        public static void Call(Hash hash, params object[] arguments)
        {
            if (hash == Hash.SET_ENTITY_AS_MISSION_ENTITY)
            {
                World.Peds.First(ped => ped.Handle == (int)arguments[0]).IsPersistent = true;
            }
        }
    }
}
