// Stand-in for the console's Guide, sign-in and marketplace (XNA GamerServices), which MonoGame has not got.
// Message boxes are real: SDL2's SDL_ShowMessageBox, on a thread of their own.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        None
    }

    public static class Guide
    {
        // The purchase check: unpaid. Nothing in the game sets it; only a test's own call may.
        public static bool IsTrialMode = true;

        public static bool IsVisible { get; private set; }

        struct ButtonData
        {
            public uint flags;
            public int buttonid;
            public IntPtr text;
        }

        struct BoxData
        {
            public uint flags;
            public IntPtr window;
            public IntPtr title;
            public IntPtr message;
            public int numbuttons;
            public IntPtr buttons;
            public IntPtr colorScheme;
        }

        // The SDL2 that MonoGame loads: its own copy on x64, the system's elsewhere.
        [DllImport("libSDL2-2.0.so.0")]
        static extern int SDL_ShowMessageBox(ref BoxData data, ref int buttonid);

        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            List<string> names = new List<string>(buttons);
            IsVisible = true;
            Task<int?> box = Task.Factory.StartNew(s => showBox(title, text, names, focusButton), state, TaskCreationOptions.LongRunning);
            box.ContinueWith(t =>
            {
                try
                {
                    if (callback != null) callback(t);
                }
                finally
                {
                    IsVisible = false;
                }
            });
            return box;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((Task<int?>)result).Result;
        }

        // Blocks until a button is picked (its index) or the box is closed (null).
        static int? showBox(string title, string text, List<string> names, int focusButton)
        {
            ButtonData[] buttons = new ButtonData[names.Count];
            for (int i = 0; i < names.Count; i++)
            {
                buttons[i].flags = (i == focusButton) ? 1u : 0u; // SDL_MESSAGEBOX_BUTTON_RETURNKEY_DEFAULT
                buttons[i].buttonid = i;
                buttons[i].text = Marshal.StringToCoTaskMemUTF8(names[i]);
            }
            GCHandle pinned = GCHandle.Alloc(buttons, GCHandleType.Pinned);
            BoxData box = new BoxData();
            box.flags = 0x80; // SDL_MESSAGEBOX_BUTTONS_LEFT_TO_RIGHT
            box.title = Marshal.StringToCoTaskMemUTF8(title);
            box.message = Marshal.StringToCoTaskMemUTF8(text);
            box.numbuttons = names.Count;
            box.buttons = pinned.AddrOfPinnedObject();
            int buttonid = -1;
            int rc = SDL_ShowMessageBox(ref box, ref buttonid);
            pinned.Free();
            Marshal.FreeCoTaskMem(box.title);
            Marshal.FreeCoTaskMem(box.message);
            for (int i = 0; i < buttons.Length; i++)
                Marshal.FreeCoTaskMem(buttons[i].text);
            if ((rc < 0) || (buttonid < 0)) return null;
            return buttonid;
        }

        // There is no store: the game stays unpaid.
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }
    }

    public class GamerPrivileges
    {
        public readonly bool AllowPurchaseContent;
    }

    public class SignedInGamer
    {
        public readonly GamerPrivileges Privileges = new GamerPrivileges();

        // Never raised: the local gamer does not sign out.
        public static event EventHandler<SignedOutEventArgs> SignedOut
        {
            add { }
            remove { }
        }
    }

    public class SignedOutEventArgs : EventArgs
    {
    }

    public class SignedInGamerCollection
    {
        SignedInGamer[] gamers = { new SignedInGamer(), new SignedInGamer(), new SignedInGamer(), new SignedInGamer() };

        public SignedInGamer this[PlayerIndex player]
        {
            get { return gamers[(int)player]; }
        }
    }

    public static class Gamer
    {
        public static readonly SignedInGamerCollection SignedInGamers = new SignedInGamerCollection();
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }
}
