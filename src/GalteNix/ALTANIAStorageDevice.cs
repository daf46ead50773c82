using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace GalteNix
{
    /// <summary>
    /// Asks the player who pressed Start for a storage device through the Guide's selector and
    /// keeps it. Saving is disabled while no connected device is there; the selector is shown again
    /// only after the device has been let go.
    /// </summary>
    class ALTANIAStorageDevice
    {
        private Game myGame;
        private StorageDevice device;
        private IAsyncResult result;

        /// <summary>
        /// Set once the selector's answer has been taken, so that a player who chose no device is
        /// not asked again on every frame.
        /// </summary>
        private bool selectorAnswered;
        private bool storageDeviceWasDisconnected;

        public void Initialize(Game g)
        {
            myGame = g;
        }

        /// <summary>
        /// Called every frame while the Guide is closed. The selector runs asynchronously: the first
        /// call opens it, and a later call takes the device once the result has completed. Returns
        /// true while a connected device is there.
        /// </summary>
        public bool tryToConnectStorageDevice(PlayerIndex player)
        {
            if (device == null && selectorAnswered == false)
            {
                if (result == null)
                {
                    result = Guide.BeginShowStorageDeviceSelector(player, null, null);
                }
                if (result.IsCompleted)
                {
                    device = Guide.EndShowStorageDeviceSelector(result);
                    selectorAnswered = true;
                }
            }
            return getSavingDisabledBool() == false;
        }

        public StorageDevice getDevice()
        {
            return device;
        }

        public IAsyncResult getResult()
        {
            return result;
        }

        /// <summary>
        /// True while the selector gave no device, or the device was removed.
        /// </summary>
        public bool getSavingDisabledBool()
        {
            return device == null || device.IsConnected == false;
        }

        /// <summary>
        /// Options' X: the device is let go, so the selector is shown again, and the flag tells the
        /// game to read highscores and settings again from the new device.
        /// </summary>
        public void storageDeviceDisconnected()
        {
            letGoOfDevice();
            storageDeviceWasDisconnected = true;
        }

        /// <summary>
        /// The player who pressed Start signed out, so the next one chooses a device again.
        /// </summary>
        public void playerDisconnected()
        {
            letGoOfDevice();
        }

        public bool getStorageDeviceWasDisconnected()
        {
            return storageDeviceWasDisconnected;
        }

        public void setStorageDeviceWasDisconnected(bool b)
        {
            storageDeviceWasDisconnected = b;
        }

        private void letGoOfDevice()
        {
            device = null;
            result = null;
            selectorAnswered = false;
        }
    }
}
