using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace StoryGameEngineV1.Tests
{
    [CollectionDefinition("Game", DisableParallelization = true)]
    public class GameCollection
    {
    }

    /// <summary>
    /// Game1 as Program.Main makes it, stepped a frame at a time, with a virtual controller
    /// attached through SDL2 (button 0 A, 1 B, 4 Back, 6 Start; axis 1 the left stick's up/down).
    /// </summary>
    public class GameHarness : IDisposable
    {
        public const int A = 0, B = 1, Back = 4, Start = 6;

        [DllImport("libSDL2-2.0.so.0")]
        static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport("libSDL2-2.0.so.0")]
        static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport("libSDL2-2.0.so.0")]
        static extern int SDL_JoystickDetachVirtual(int deviceIndex);
        [DllImport("libSDL2-2.0.so.0")]
        static extern void SDL_JoystickClose(IntPtr joystick);
        [DllImport("libSDL2-2.0.so.0")]
        static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport("libSDL2-2.0.so.0")]
        static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        public Game1 game;
        public string saveRoot;
        IntPtr joystick;
        int joystickIndex;
        object platform;
        MethodInfo pumpEvents;

        public GameHarness(string saveRoot = null)
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            this.saveRoot = saveRoot ?? Path.Combine(Path.GetTempPath(), "storygame-" + Guid.NewGuid().ToString("N"));
            StorageDevice.saveRoot = this.saveRoot;
            game = new Game1();
            Plug(true);
            platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
            pumpEvents = platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance);
            Frames(2);
        }

        /// <summary>Attaches the controller, or pulls it out.</summary>
        public void Plug(bool attach)
        {
            if (attach)
            {
                joystickIndex = SDL_JoystickAttachVirtual(1, 6, 15, 0);
                joystick = SDL_JoystickOpen(joystickIndex);
            }
            else
            {
                SDL_JoystickClose(joystick);
                SDL_JoystickDetachVirtual(joystickIndex);
            }
        }

        public string SaveFile
        {
            get { return Path.Combine(saveRoot, "PlayerData", "savegame.sav"); }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                pumpEvents.Invoke(platform, null);
                game.RunOneFrame();
            }
        }

        public void Press(int button)
        {
            SDL_JoystickSetVirtualButton(joystick, button, 1);
            Frames(2);
            SDL_JoystickSetVirtualButton(joystick, button, 0);
            Frames(2);
        }

        /// <summary>Pushes the left stick to "N", "S", "E" or "W" and lets it go.</summary>
        public void Stick(string direction)
        {
            int axis = ((direction == "E") || (direction == "W")) ? 0 : 1;
            SDL_JoystickSetVirtualAxis(joystick, axis, ((direction == "S") || (direction == "E")) ? short.MaxValue : short.MinValue);
            Frames(2);
            SDL_JoystickSetVirtualAxis(joystick, axis, 0);
            Frames(2);
        }

        /// <summary>Steps frames until the condition holds; false after the frame limit.</summary>
        public bool Until(Func<bool> condition, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Frames(1);
            }
            return condition();
        }

        public T Get<T>(string field)
        {
            return (T)typeof(Game1).GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(game);
        }

        public static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
        }

        public PDAData Pda
        {
            get { return Get<PDAData>("myPDAData"); }
        }

        /// <summary>Presses Return in the open message box of this title (an X11 window of SDL's).</summary>
        public void AnswerBox(string title)
        {
            string window = null;
            for (int i = 0; (i < 400) && (window == null); i++)
            {
                foreach (string line in Run("xwininfo", "-root -tree").Split('\n'))
                {
                    if (line.Contains("\"" + title + "\""))
                        window = line.Trim().Split(' ')[0];
                }
                if (window == null) Thread.Sleep(50);
            }
            Assert.True(window != null, Run("xwininfo", "-root -tree"));
            Run("xdotool", "windowfocus --sync " + window + " key Return");
        }

        static string Run(string file, string arguments)
        {
            Process process = Process.Start(new ProcessStartInfo(file, arguments) { RedirectStandardOutput = true });
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        /// <summary>
        /// The controller is detached, so the next game's is player One again. Disposing a Game
        /// shuts the process's OpenAL device down without marking it so, and the next game would
        /// find it gone: the mark is reset for the next game to open it again.
        /// </summary>
        public void Dispose()
        {
            Plug(false);
            pumpEvents.Invoke(platform, null);
            game.Dispose();
            FieldInfo soundState = typeof(SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static);
            soundState.SetValue(null, Enum.ToObject(soundState.FieldType, 0));
        }
    }
}
