using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

// One MonoGame Game at a time per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Asphalt_Jungle.Tests
{
    /// <summary>
    /// Runs the real Game1 as Program starts it, in a window, with a virtual SDL pad attached.
    /// Its frames are driven here with game time of their own, 60 a second, instead of waiting
    /// for the clock. Saves go to a home folder of the test's own.
    /// </summary>
    sealed class GameDriver : IDisposable
    {
        public enum Button { A = 0, B = 1, X = 2, Y = 3, Back = 4, Start = 6, LeftShoulder = 9, Up = 11, Down = 12, Left = 13, Right = 14 }

        public const int RightTrigger = 5;

        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport("libSDL2-2.0.so.0")] static extern IntPtr SDL_JoystickOpen(int index);
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        public readonly Game1 Game;
        public readonly string Home;
        private readonly bool ownHome;
        private readonly IntPtr pad;
        private readonly object platform;
        private readonly MethodInfo pollEvents;
        private TimeSpan totalTime;

        public GameDriver(string home = null)
        {
            ownHome = home == null;
            Home = home ?? Directory.CreateTempSubdirectory("asphalt").FullName;
            Environment.SetEnvironmentVariable("HOME", Home);

            Game = new Game1();
            // The game before this one shut the sound system down when it was disposed, and
            // MonoGame starts it only once a process unless told it isn't running.
            FieldInfo soundSystem = typeof(SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static);
            soundSystem.SetValue(null, Enum.ToObject(soundSystem.FieldType, 0));
            SoundEffect.Initialize();
            ((GraphicsDeviceManager)Game.Services.GetService(typeof(IGraphicsDeviceManager))).IsFullScreen = false;
            pad = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0));
            Game.RunOneFrame();

            // The SDL events that MonoGame's own run loop polls carry the pad's presses.
            platform = Get<object>(Game, "Platform");
            pollEvents = platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance);
        }

        public void Frames(int count, double milliseconds = 1000.0 / 60)
        {
            TimeSpan elapsed = TimeSpan.FromTicks((long)(milliseconds * TimeSpan.TicksPerMillisecond));
            for (int i = 0; i < count; i++)
            {
                pollEvents.Invoke(platform, null);
                totalTime += elapsed;
                Call(Game, "Update", new GameTime(totalTime, elapsed));
            }
        }

        /// <summary>
        /// Runs frames until the condition holds, at most the number given.
        /// </summary>
        public void FramesUntil(Func<bool> condition, int most)
        {
            for (int i = 0; i < most && !condition(); i++)
            {
                Frames(1);
            }
        }

        public void Set(Button button, bool down)
        {
            SDL_JoystickSetVirtualButton(pad, (int)button, (byte)(down ? 1 : 0));
        }

        /// <summary>
        /// Holds the button for 7 frames, long enough for the level's cursor, which looks every
        /// 100 ms, then leaves the game 10 more, past the menu's 150 ms wait after a choice.
        /// </summary>
        public void Tap(Button button, int times = 1)
        {
            for (int i = 0; i < times; i++)
            {
                Set(button, true);
                Frames(7);
                Set(button, false);
                Frames(10);
            }
        }

        /// <summary>
        /// Holds the key as long as Tap holds a button, in the list of held keys that MonoGame's
        /// keyboard reads.
        /// </summary>
        public void TapKey(Keys key)
        {
            List<Keys> keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            keys.Add(key);
            Frames(7);
            keys.Remove(key);
            Frames(10);
        }

        /// <summary>
        /// How many handles this process holds open on the file.
        /// </summary>
        public static int OpenHandles(string file)
        {
            return new DirectoryInfo("/proc/self/fd").GetFiles().Count(handle => handle.LinkTarget == file);
        }

        public void Axis(int axis, float value)
        {
            SDL_JoystickSetVirtualAxis(pad, axis, (short)(value * 32767));
        }

        /// <summary>
        /// Start on the opening screen, then the 2 s loading screen.
        /// </summary>
        public void StartToMainMenu()
        {
            Tap(Button.Start);
            Frames(120);
        }

        /// <summary>
        /// Start Game, then A on the quickstart screen: level 1 of a new game.
        /// </summary>
        public void StartNewGame()
        {
            StartToMainMenu();
            Tap(Button.A, 2);
        }

        /// <summary>
        /// Draws a frame and gives back what the window shows.
        /// </summary>
        public Color[] Screenshot()
        {
            Call(Game, "Draw", new GameTime(totalTime, TimeSpan.Zero));
            Color[] pixels = new Color[800 * 600];
            Game.GraphicsDevice.GetBackBufferData(pixels);
            return pixels;
        }

        public Menu Menu { get { return Get<Menu>(Game, "menu"); } }
        public Level Level { get { return Get<Level>(Game, "level"); } }
        public Settings Settings { get { return Get<Settings>(Game, "settings"); } }
        public FieldArray Board { get { return Get<FieldArray>(Level, "fieldArray"); } }
        public Puzzle_Car Car { get { return Get<Puzzle_Car>(Level, "car"); } }
        public Highscore Highscore { get { return Get<Highscore>(Menu, "highscore"); } }

        /// <summary>
        /// Lays a field of the test's own on the board in place of the random one.
        /// </summary>
        public Field Lay(int fieldNr, Field.FieldType type, Field.FieldRotation rotation, Field.BonusTypes bonus = Field.BonusTypes.NOTHING)
        {
            Field field = new Field();
            field.Initialize(Game);
            field.setPosition(Board.fieldArray[fieldNr].getPosition());
            field.setFieldTypeAndRotation(type, rotation);
            field.setBonusType(bonus);
            Board.fieldArray[fieldNr] = field;
            return field;
        }

        /// <summary>
        /// Gives the board the level's goal in points, then X completes the level and A starts the
        /// next one.
        /// </summary>
        public void CompleteLevel()
        {
            Put(Board, "points", Get<int>(Level, "levelGoal"));
            Tap(Button.X);
            Tap(Button.A);
        }

        public string SavedFile(string container, string file)
        {
            return Path.Combine(Home, "SavedGames", container, file);
        }

        /// <summary>
        /// Reads a field the game keeps to itself, for what the player sees but a test can't.
        /// </summary>
        public static T Get<T>(object owner, string name)
        {
            return (T)Find(owner, name).GetValue(owner);
        }

        public static void Put(object owner, string name, object value)
        {
            Find(owner, name).SetValue(owner, value);
        }

        public static object Call(object owner, string name, params object[] arguments)
        {
            return owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, arguments);
        }

        private static FieldInfo Find(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (field != null) return field;
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        /// <summary>
        /// A test may play the full version; the next one starts in the trial again.
        /// </summary>
        public void Dispose()
        {
            Guide.SimulateTrialMode = true;
            Game.Dispose();
            if (ownHome) Directory.Delete(Home, true);
        }
    }
}
