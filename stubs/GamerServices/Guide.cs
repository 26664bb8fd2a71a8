// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices.Guide, which MonoGame does not have.
// There is no Guide overlay here, the game is never bought (trial mode), no gamer can sign in to the
// marketplace, message boxes are written to standard output, and the one storage device is picked at once.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        static StorageDevice m_Device = new StorageDevice();

        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// The purchase check: unpaid. Only a test may set it.
        /// </summary>
        public static bool IsTrialMode { get; internal set; } = true;

        public static void ShowMarketplace(PlayerIndex Player)
        {
            throw new GamerPrivilegeException();
        }

        public static IAsyncResult BeginShowMessageBox(PlayerIndex Player, string Title, string Text,
            IEnumerable<string> Buttons, int FocusButton, MessageBoxIcon Icon, AsyncCallback Callback, object State)
        {
            Console.WriteLine(Title + ": " + Text);
            return Complete<int?>(0, Callback, State);
        }

        public static int? EndShowMessageBox(IAsyncResult Result)
        {
            return ((Task<int?>)Result).Result;
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex Player, AsyncCallback Callback, object State)
        {
            return Complete(m_Device, Callback, State);
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult Result)
        {
            return ((Task<StorageDevice>)Result).Result;
        }

        static IAsyncResult Complete<T>(T Value, AsyncCallback Callback, object State)
        {
            TaskCompletionSource<T> Source = new TaskCompletionSource<T>(State);
            Source.SetResult(Value);
            if (Callback != null)
            {
                Callback(Source.Task);
            }
            return Source.Task;
        }
    }
}
