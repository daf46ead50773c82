/*
 * Holds the player's options and medal flags in a SettingsData struct, stores it as XML in its own
 * storage container, and owns the medal display. Load and save only raise flags; Update does the
 * file work once the async result from setDeviceAndResult has completed and the device is
 * connected. Update skips all of this while saving is disabled. After a successful read, the next
 * Update copies the eight medal flags into the medals object. saveMedals copies them back before
 * saving, using the same indices 0 to 7. Car colour and graphics mode live only in fields and are
 * not part of the saved data.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;
using GalteNix;

namespace Asphalt_Jungle
{
    public class Settings
    {

        // The with what Color you wanna play

        public enum CarColor 
        { 
            RED,
            BLUE,
            YELLOW,
            GREEN
         }

        // Struct of Data to save
        [Serializable()]
        public struct SettingsData
        {
            /// <summary>
            /// XmlSerializer writes and reads every field here. Each medal field pairs with one
            /// medal index, as used in saveMedals and Update.
            /// </summary>
            public bool forceFeedBack;
            public bool playRandomMusic;
            public int musicVolume;
            public bool medal_Highscore_Hero;
            public bool medal_Bonus_Hunter;
            public bool medal_Bad_Day;
            public bool medal_Time_Bandit;
            public bool medal_Hard_Time;
            public bool medal_Asphalt_Hero;
            public bool medal_Hard_Jungle;
            public bool medal_Asphaltoholic;

        }

        
        #region variables

        // Storage Container data
        private static string containerName = "Asphalt Jungle Settings";
        /// <summary>
        /// These names are static, so every instance uses the same stored file.
        /// </summary>
        private static String filename = "AsphaltJungleSettings.sav";

        SettingsData settings; // Struct

        // Text Writer
        ALTANIA_XNA_TTF textWriter;

        //the game prarent
        Game myGame;

        // The Medals
        public ALTANIA_Medals medals;

        // for what controller
        private PlayerIndex controllingPlayer;

        // Some vars for storing/Loading the Settings
        private bool saveRequested = false;
        /// <summary>
        /// Set by load and cleared by Update after a read is attempted. While it is set, Update
        /// holds back any save.
        /// </summary>
        private bool loadRequested = false;
        private IAsyncResult result;


        // To get a little bit better Exception Handling
        private bool loadRequestedCatched = false;
        private bool saveRequestedCatched = false;
        private bool savingDisabled;
        /// <summary>
        /// Set only after a stored file has been read, so the medal flags are copied into medals
        /// once. A missing file leaves it false, and the medals keep their own state.
        /// </summary>
        private bool initialLoadingDone;


        private int nrOfLevels;

        private bool initialized=false;

        /// <summary>
        /// Starts as RED, the enum's default value.
        /// </summary>
        private CarColor color;

        private bool useOldGraphicsMode;

        StorageDevice device;
        #endregion

        #region Class Methods

        /// <summary>
        /// Runs only once. It requests a load before creating medals. The read itself happens later
        /// in Update, after medals exists, so the medal copy there has an object to fill.
        /// </summary>
        public void Initialize(Game g)
        {
            if (initialized == true) return;
            this.initialized = true;
            
            // Init the TTF
            textWriter = new ALTANIA_XNA_TTF();
            textWriter.Initialize(g, "Font1");

            myGame = g;

            load(filename);

            // Medals
            medals = new ALTANIA_Medals();
            medals.Initialize(g);


        }

        public bool isInitialized()
        {
            return this.initialized;
        }
        public bool getGraphicsMode()
        {
            return this.useOldGraphicsMode;
        }
        public void setGraphicsMode(bool old)
        {
            this.useOldGraphicsMode = old;
        }

        /// <summary>
        /// Steps through the cycle red, blue, yellow, green; from GREEN the next call wraps back to
        /// RED.
        /// </summary>
        public void setNextCarColor()
        {
            switch (color)
            {
                case CarColor.RED: this.color = CarColor.BLUE;
                    break;
                case CarColor.BLUE: this.color = CarColor.YELLOW;
                    break;
                case CarColor.YELLOW: this.color = CarColor.GREEN;
                    break;
                case CarColor.GREEN: this.color = CarColor.RED;
                    break;
            }
        }

        public CarColor getCarColor()
        {
            return this.color;
        }

        

        public bool getSavingDisabledBool()
        {
            return this.savingDisabled;
        }

        public void setSavingDisabledBool(bool b)
        {
            this.savingDisabled = b;

        }

        
        

        public void setDeviceAndResult(StorageDevice d, IAsyncResult r)
        {
            this.device = d;
            this.result = r;
        }

        public void setControllingPlayer(PlayerIndex cp)
        {
            this.controllingPlayer = cp;
        }

        


        public int getNrOfLevels()
        {
            return this.nrOfLevels;
        }

        /// <summary>
        /// The value changes at once and a save is requested. setRandomMusicBool works the same
        /// way.
        /// </summary>
        public void setForceFeedback(bool ff)
        {
            this.settings.forceFeedBack = ff;
            this.save(filename);
        }

        /// <summary>
        /// Copies the earned state from medals into the settings by index, from 0 (Highscore Hero)
        /// to 7 (Asphaltoholic), then requests a save. These indices must match the loadMedal calls
        /// in Update.
        /// </summary>
        public void saveMedals()
        {
            this.settings.medal_Asphalt_Hero = medals.hasEarned(5);
            this.settings.medal_Asphaltoholic = medals.hasEarned(7);
            this.settings.medal_Bad_Day = medals.hasEarned(2);
            this.settings.medal_Bonus_Hunter = medals.hasEarned(1);
            this.settings.medal_Hard_Jungle = medals.hasEarned(6);
            this.settings.medal_Hard_Time = medals.hasEarned(4);
            this.settings.medal_Highscore_Hero = medals.hasEarned(0);
            this.settings.medal_Time_Bandit = medals.hasEarned(3);

            this.save(filename);
        }

        public bool getForceFeedback()
        {
            return this.settings.forceFeedBack;
        }

        public bool getRandomMusicBool()
        {
            return this.settings.playRandomMusic;
        }

        public void setRandomMusicBool(bool mus)
        {
            this.settings.playRandomMusic = mus;
            this.save(filename);
        }

        public int getMusicVolume()
        {
            return this.settings.musicVolume;
        }

        /// <summary>
        /// Unlike the other setters, this changes only the value in memory. The value is written
        /// with the next requested save.
        /// </summary>
        public void setMusicVolume(int vol)
        {
            this.settings.musicVolume = vol;
        }

        /// <summary>
        /// Defaults used when no stored file exists or reading it fails: force feedback and random
        /// music on, volume 20, and no medals.
        /// </summary>
        public void initallyFillSettings()
        {
            
            this.settings.forceFeedBack = true;
            this.settings.playRandomMusic = true;
            this.settings.musicVolume = 20;
            // Medals
            this.settings.medal_Highscore_Hero = false;
            this.settings.medal_Bonus_Hunter = false;
            this.settings.medal_Bad_Day = false;
            this.settings.medal_Time_Bandit = false;
            this.settings.medal_Hard_Time = false;
            this.settings.medal_Asphalt_Hero = false;
            this.settings.medal_Hard_Jungle = false;
            this.settings.medal_Asphaltoholic = false;
            
        }

        public void load()
        {
            this.load(filename);
        }

        /// <summary>
        /// Only raises the load flag for Update. A call while a load is already pending changes
        /// nothing.
        /// </summary>
        public void load(string filename)
        {
            if (this.loadRequested == false)
            {
                try
                {

                    this.loadRequested = true;
                }
                catch
                {

                    this.loadRequested = false;
                    this.loadRequestedCatched = true;
                }
            }
        }

        

        /// <summary>
        /// Requests a save for Update. A call while a save is pending sets saveRequestedCatched
        /// instead of queuing another save.
        /// </summary>
        private void save(string filename)
        {
            try
            {
                
                if (this.saveRequested == false)
                {
                    this.saveRequested = true;
                    this.saveRequestedCatched = false;
                }
                else
                {
                    this.saveRequestedCatched = true;
                }
            }
            catch 
            {
                this.saveRequestedCatched = true;
            }
        }

        void GetDevice(IAsyncResult result)
        {
            if (device != null && device.IsConnected)
            {
                // call our save method
                DoSaveGame(device);
                // And Load afterwards
                DoLoadGame(device);
            }
        }


        /// <summary>
        /// Reads the stored settings into the settings field. A missing file gives the defaults.
        /// Only a successful read sets initialLoadingDone, so the medals are filled on the next
        /// Update.
        /// </summary>
        void DoLoadGame(StorageDevice device)
            {
                // Only if device is ok //
                if (device.IsConnected == true)
                {
                    // Create a new container for settings
                    using StorageContainer container = device.OpenContainer(containerName);

                    string settingsPath = Path.Combine(container.Path, filename);

                    // Check to see whether the save exists. 
                    if (!File.Exists(settingsPath))
                    {
                        // If not, dispose of the container and return
                        initallyFillSettings();
                        container.Dispose();
                        return;
                    }

                    // Open the file
                    using FileStream stream = File.Open(settingsPath, FileMode.Open, FileAccess.Read);

                    // Read the data from the file
                    XmlSerializer serializer = new XmlSerializer(typeof(SettingsData));
                    settings = (SettingsData)serializer.Deserialize(stream);

                    // Close the file
                    stream.Close();

                    // Dispose the container, to commit changes
                    container.Dispose();
                    this.initialLoadingDone = true;
                }
            }

        

        /// <summary>
        /// Runs the medals and the deferred storage work on each frame. With saving disabled it
        /// returns before either, so the medals are not updated then.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (this.savingDisabled == true) return;
            if (this.initialized == true) this.medals.Update(gameTime);

            // Try to load/save if flags are true
            if (this.initialLoadingDone == true)
            {
                // Pushes the loaded flags into medals by the same indices that saveMedals reads.
                // The flag is then cleared, so this runs once after each read.
                medals.loadMedal(0, settings.medal_Highscore_Hero);
                medals.loadMedal(1, settings.medal_Bonus_Hunter);
                medals.loadMedal(2, settings.medal_Bad_Day);
                medals.loadMedal(3, settings.medal_Time_Bandit);
                medals.loadMedal(4, settings.medal_Hard_Time);
                medals.loadMedal(5, settings.medal_Asphalt_Hero);
                medals.loadMedal(6, settings.medal_Hard_Jungle);
                medals.loadMedal(7, settings.medal_Asphaltoholic);

                this.initialLoadingDone = false;
            }
            // Retries a load request that could not be taken earlier.
            if (loadRequestedCatched == true)
            {
                loadRequestedCatched = false;
                load(filename);
            }

            // A save waits while a load is pending, so it never writes over stored settings that
            // have not been read yet.
            if (saveRequested && loadRequested == false && result.IsCompleted)
            {
                if (device != null && device.IsConnected)
                {
                    try
                    {
                        DoSaveGame(device);
                        saveRequested = false;
                    }
                    catch
                    {
                        // A failed save keeps its flag set, so it is tried again on every
                        // following frame while the device stays connected.
                        saveRequested = true;
                    }
                }
            }
            if (loadRequested && result.IsCompleted)
            {
                if (device != null && device.IsConnected)
                {
                    try
                    {
                        DoLoadGame(device);
                        loadRequested = false;
                    }
                    catch
                    {
                        // An unreadable file leaves the defaults in the settings and is not read
                        // again until the next load is asked for.
                        initallyFillSettings();
                        loadRequested = false;
                    }
                }
            }
        } // End Update method

        /// <summary>
        /// Medals are drawn only after Initialize has created them.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            if (this.initialized == true) this.medals.Draw(spriteBatch);
        }


        /// <summary>
        /// Writes the whole settings struct as XML. FileMode.Create truncates any existing file, so
        /// the stored settings are rewritten in place.
        /// </summary>
        void DoSaveGame(StorageDevice device)
        {
            // Only if device is ok //
            if (device.IsConnected == true)
            {

                using StorageContainer container = device.OpenContainer(containerName);

                string settingsPath = Path.Combine(container.Path, filename);

                // Open the file, creating it if necessary
                using FileStream stream = File.Open(settingsPath, FileMode.Create);

                // Convert the object to XML data and put it in the stream
                XmlSerializer serializer = new XmlSerializer(typeof(SettingsData));
                serializer.Serialize(stream, this.settings);

                // Close the file
                stream.Close();

                // Dispose the container, to commit changes

                container.Dispose();
            }
        }
        #endregion
    }
}
