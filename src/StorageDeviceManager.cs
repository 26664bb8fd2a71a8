using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace Galactic_Aquarium
{
    /// <summary>
    /// Asks the player to pick a storage device, and keeps the one picked for loading and saving.
    /// </summary>
    public class StorageDeviceManager : GameComponent
    {
        StorageDevice m_Device;
        IAsyncResult m_PromptResult;

        /// <summary>
        /// Fired on the game thread when a connected device has been picked.
        /// </summary>
        public event EventHandler DeviceSelected;

        /// <summary>
        /// Fired on the game thread when the prompt closed without a device.
        /// </summary>
        public event EventHandler DevicePromptClosed;

        public StorageDevice Device
        {
            get { return m_Device; }
        }

        public PlayerIndex Player { get; set; }

        public PlayerIndex PlayerToPrompt { get; set; }

        public StorageDeviceManager(Game Game)
            : base(Game)
        {
        }

        /// <summary>
        /// Shows the storage device selector to PlayerToPrompt. The result is handled in Update.
        /// </summary>
        public void PromptForDevice()
        {
            // Only one selector is open at a time. Calls made while it is showing are ignored.
            if (m_PromptResult == null)
            {
                // No callback is passed; Update polls the result so the events are raised on the
                // game thread.
                m_PromptResult = Guide.BeginShowStorageDeviceSelector(PlayerToPrompt, null, null);
            }
        }

        public override void Update(GameTime gameTime)
        {
            if (m_PromptResult != null && m_PromptResult.IsCompleted)
            {
                StorageDevice Picked = Guide.EndShowStorageDeviceSelector(m_PromptResult);
                // The result is cleared before the events are raised, so a handler can call
                // PromptForDevice again.
                m_PromptResult = null;

                // A device that was picked but is not connected counts as no device. Device then
                // keeps whatever was picked before.
                if (Picked != null && Picked.IsConnected)
                {
                    m_Device = Picked;
                    if (DeviceSelected != null)
                    {
                        DeviceSelected(this, EventArgs.Empty);
                    }
                }
                else if (DevicePromptClosed != null)
                {
                    DevicePromptClosed(this, EventArgs.Empty);
                }
            }

            base.Update(gameTime);
        }
    }
}
