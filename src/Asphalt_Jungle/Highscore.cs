/*
 * Keeps a ten-entry highscore table sorted by descending score, draws it with the last run
 * highlighted, and stores it as XML in a storage container. Loading and saving are deferred:
 * loadHighscores and saveHighscores only raise request flags, and Update does the file work
 * through DoLoadGame and DoSaveGame. Update acts only once the async result passed to
 * setDeviceAndResult has completed and the device is connected. Initialize must run first, and
 * setDeviceAndResult must run before Update, which reads that result. The hd field is shared
 * scratch storage for building entries and for swaps in the sort, so every method that uses it
 * overwrites it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;
using GalteNix;

namespace Asphalt_Jungle
{
    public class Highscore
    {
        #region Variables
        
        // Number of entries in the highscore table
        private const int HIGSCORE_NR_OF_TOP_PLAYERS = 10;

        // Text Writer
        private ALTANIA_XNA_TTF textWriter;

        /// <summary>
        /// These names are static, so every instance reads and writes the same stored table.
        /// </summary>
        private static string containerName = "Asphalt Jungle Highscores";
        private static String highscoreFilename = "AsphaltJungleHighscores.sav";

        // for Background Texture
        private Texture2D backgroundTexture;
        private Vector2 backgroundTexturePosition = Vector2.Zero;
        private Game myGame;
        /// <summary>
        /// Guards Initialize, so a second call does not reload the texture or reset the table.
        /// </summary>
        private bool initialized = false;

        // Flags
        private bool showANewHighscore = false;
        /// <summary>
        /// When true, Update returns at once, so nothing is loaded or saved. Draw then shows the
        /// saving-disabled notice instead of the last-run line.
        /// </summary>
        private bool savingDisabled;  // True if No Save Location is available

        // Last Run
        private HighscoreData lastRunScore;

        // Storage container properties
        private PlayerIndex controllingPlayer;

        // Some vars for storing/Loading the Highscores
        private bool HighscoreSaveRequested = false;
        /// <summary>
        /// Set by loadHighscores and cleared by Update after a load attempt, whether the attempt
        /// succeeds or fails. While it is set, Update holds back any save.
        /// </summary>
        private bool HighscoreLoadRequested = false;
        /// <summary>
        /// Update checks IsCompleted before any file work, so this must be set through
        /// setDeviceAndResult before Update runs.
        /// </summary>
        private IAsyncResult result;

        private StorageDevice device;
        private bool showLatestResult = false;
        List<HighscoreData> highscoreList;
        HighscoreList hsListStruct;
        /// <summary>
        /// HighscoreData is a struct, so each Add stores a copy, and later changes to hd do not
        /// alter rows already in the table.
        /// </summary>
        HighscoreData hd;

        // Strings for inital filling
        private String[] initNames = {"NightDriver","Astro Taxi","XMAS Taxi","NightDriver","Astro Taxi","XMAS Taxi","NightDriver","Astro Taxi","XMAS Taxi","NightDriver" ,"Astro Taxi" ,"XMAS Taxi" };
        /// <summary>
        /// These defaults are already in descending order. initallyFillHighscoreList pairs score i
        /// with initNames[i] for the first ten of each array.
        /// </summary>
        private int[] initScores = { 50000, 40000, 30000, 20000, 10000, 5000, 2500, 1500, 750, 0 };

        /// <summary>
        /// Retry flag for loads: Update clears it and calls loadHighscores again.
        /// </summary>
        private bool HighscoreLoadRequestedCatched = false;
        /// <summary>
        /// Set when a save is asked for while another save is still pending. Update keeps calling
        /// saveHighscores until the earlier save finishes and the new request can be taken.
        /// </summary>
        private bool HighScoreSaveRequestedCatched = false;

        #endregion

        #region Struct
        /// <summary>
        /// One table row. Draw shows startingLevel 0 to 3 as EASY, NORMAL, HARD or IMPOSSIBLE. The
        /// public fields and the Serializable attribute let XmlSerializer write and read it.
        /// </summary>
        [Serializable()]
        public struct HighscoreData
        {
            public string name;
            public int score;
            public int nrOfLevels;
            public int startingLevel;

            public void setScore(int nr)
            {
                this.score = nr;
            }
        }

        /// <summary>
        /// Wrapper that XmlSerializer writes and reads. DoSaveGame points its list at the live
        /// table before writing.
        /// </summary>
        [Serializable()]
        public struct HighscoreList
        {
            public List<HighscoreData> list;
        }
        #endregion


        #region Class Methods

        /// <summary>
        /// Builds the default table and then requests a load, so the defaults show until Update has
        /// read the stored table. The 32 empty entries put in hsListStruct.list are never drawn,
        /// because DoSaveGame replaces that list before it writes.
        /// </summary>
        public void Initialize(Game g)
        {
            if (initialized == true)
            {
                return;
            }
            initialized = true;

            this.myGame = g;

            // Get Texture
            backgroundTexture = myGame.Content.Load<Texture2D>("graphics/highscoreBackground");

            // Some init stuff
            hd = new HighscoreData();
            hd.name = "NIXLOS";


            // Init the TTF
            textWriter = new ALTANIA_XNA_TTF();
            textWriter.Initialize(myGame, "Font1");


            // Last Run inits...
            this.lastRunScore = new Highscore.HighscoreData();

            // Fill highscore inital list
            highscoreList = new List<HighscoreData>();
            hsListStruct = new HighscoreList();
            hsListStruct.list = new List<HighscoreData>();
            for (int i = 0; i < 32; i++)
			{
                  this.hsListStruct.list.Add(new HighscoreData());
			}
            // The table was just created, so this leaves exactly ten default rows.
            this.initallyFillHighscoreList();

            // Then try to load the highscore list
            loadHighscores(highscoreFilename);

        }

        public bool getSavingDisabledBool()
        {
            return this.savingDisabled;
        }

        public void setSavingDisabledBool(bool b)
        {
            this.savingDisabled = b;

        }


        public void setControllingPlayer(PlayerIndex cp)
        {
            this.controllingPlayer = cp;
        }

       

        /// <summary>
        /// Compares the score with the last row, which is the lowest. The test is strict: with a
        /// lowest score of 0, a score of 0 returns false and a score of 1 returns true. An empty
        /// table is refilled with defaults and the call returns false.
        /// </summary>
        public bool testHighscore(int score)
        {
            if (highscoreList.Count == 0)
            {
                initallyFillHighscoreList();
                return false;
            }
            if (score > highscoreList[highscoreList.Count - 1].score) return true;
            else return false;
        }

        public void setDeviceAndResult(StorageDevice d, IAsyncResult r)
        {
            this.device = d;
            this.result = r;
        }
        /// <summary>
        /// The run is always recorded in lastRunScore, even when it does not qualify, so Draw can
        /// show the player's result.
        /// </summary>
        public bool testAndMaybeAddNewHighscore(String name,int score, int nrOfLevels, int startingLevel)
        {

            // Names longer than 16 characters are cut to their first 16, so a 20-character name
            // loses its last 4.
            if (name.Length > 16) name = name.Remove(16, name.Length - 16);
            lastRunScore.name = name;
            lastRunScore.score = score;
            lastRunScore.nrOfLevels = nrOfLevels;
            lastRunScore.startingLevel = startingLevel;

            // An empty table takes the run as its only row. There is no sort and no save, and the
            // highlight flag is not set.
            if (highscoreList.Count == 0)
            {
                hd.name = name;
                hd.score = score;
                hd.nrOfLevels = nrOfLevels;
                hd.startingLevel = startingLevel;
                highscoreList.Add(this.hd);
                return true;
            }
            // A run qualifies only by beating the lowest row. It is appended and sorted into
            // place; if that makes eleven rows, the lowest is dropped. A save is then requested
            // and the row is highlighted. Example: with a lowest score of 750, a score of 800
            // sorts above 750, and 750 is removed.
            if (highscoreList[highscoreList.Count - 1].score < score)
            {
                hd.name = name;
                hd.score = score;
                hd.nrOfLevels = nrOfLevels;
                hd.startingLevel = startingLevel;
                highscoreList.Add(this.hd);
                this.bubbleSortHighscores();

                // Removing one row is enough, because each call adds at most one.
                if (this.highscoreList.Count > HIGSCORE_NR_OF_TOP_PLAYERS) highscoreList.RemoveAt(this.highscoreList.Count - 1);
                                    
                this.saveHighscores(highscoreFilename);
                showANewHighscore = true;
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Sorts in place by descending score, repeating passes until one pass makes no swap;
        /// failed ends up true only on such a pass. Rows with equal scores are never swapped, so an
        /// earlier row stays ahead of a later one with the same score. This method overwrites hd,
        /// which it uses as the swap temporary.
        /// </summary>
        public void bubbleSortHighscores()
        {
            bool failed = false;
            do
            {
                failed = true;
                for (int i = 0; i < this.highscoreList.Count - 1; i++)
                {
                    if (this.highscoreList[i].score < this.highscoreList[i + 1].score)
                    {
                        this.hd = this.highscoreList[i];
                        this.highscoreList[i] = this.highscoreList[i + 1];
                        this.highscoreList[i + 1] = this.hd;
                        failed = false;
                    }
                }

            } while (failed == false);
        }
        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            spriteBatch.Draw(backgroundTexture, this.backgroundTexturePosition, Color.White);
            spriteBatch.End();

            int colorIndex = -1;
            // Finds the row that matches the last run in all four fields, so that row can be drawn
            // in pink. Only the first match counts, so an identical row placed earlier takes the
            // highlight.
            if (showANewHighscore == true)
            {
                for (int i = 0; i < this.highscoreList.Count; i++)
                {
                    if (this.lastRunScore.name == highscoreList[i].name
                     && this.lastRunScore.score == highscoreList[i].score
                     && this.lastRunScore.nrOfLevels == highscoreList[i].nrOfLevels
                     && this.lastRunScore.startingLevel == highscoreList[i].startingLevel)
                    {
                        colorIndex = i;
                        break;
                    }
                }
            }



            textWriter.setColor(Color.LightBlue);

            textWriter.WriteText(180, 85, 1.2f, " NAME: ", spriteBatch, 0);
            textWriter.WriteText(360, 85, 1.2f, " SCORE ", spriteBatch, 0);
            textWriter.WriteText(500, 85, 1.2f, " NR. OF LEVELS ", spriteBatch, 0);
            textWriter.WriteText(665, 85, 1.2f, " DIFFICULTY", spriteBatch, 0);
            for (int z = 0; z < highscoreList.Count; z++)
            {
                textWriter.setColor(Color.LightBlue);
                // Row numbers start at 1, so the top row reads "1. ".
                String pos = string.Format("{00}. ", z + 1);
                // Name is formatted to make sure the length is 15 chars
                String name = string.Format("{0,-15}", highscoreList[z].name);

                // The highlight colour is set after the reset to light blue, so only the matching
                // row turns pink.
                if (z == colorIndex) textWriter.setColor(Color.LightPink);

                // Rows are 35 units apart starting at 135, so the tenth row (z = 9) is drawn at
                // 450.
                textWriter.WriteText(80, 35 * z + 135, 1.2f, pos, spriteBatch, 0);
                textWriter.WriteText(200, 35 * z + 135, 1.2f, name, spriteBatch, 0);
                textWriter.WriteText(360, 35 * z + 135, 1.2f, highscoreList[z].score, spriteBatch, 0);
                textWriter.WriteText(500, 35 * z + 135, 1.2f, highscoreList[z].nrOfLevels, spriteBatch, 0);

                // A value outside 0 to 3 matches no case, so the difficulty column stays blank for
                // that row.
                switch (highscoreList[z].startingLevel)
                {
                    case 0: textWriter.WriteText(670, 35 * z + 135, 1.2f, "EASY", spriteBatch, 0);
                        break;
                    case 1: textWriter.WriteText(670, 35 * z + 135, 1.2f, "NORMAL", spriteBatch, 0);
                        break;
                    case 2: textWriter.WriteText(670, 35 * z + 135, 1.2f, "HARD", spriteBatch, 0);
                        break;
                    case 3: textWriter.WriteText(670, 35 * z + 135, 1.2f, "IMPOSSIBLE", spriteBatch, 0);
                        break;
                }

            }
            // The last-run line needs both setShowLatestResult(true) and saving to be enabled.
            // With saving disabled, the notice below is drawn in its place.
            if (showLatestResult == true)
            {
                if (savingDisabled == false)
                {
                    textWriter.setColor(Color.Yellow);
                    textWriter.WriteText(410, 500, 1.2f, "-------------------------------------------------------------------------------------------------", spriteBatch, 0);
                    textWriter.WriteText(200, 520, 1.2f, "Your Result: ", spriteBatch, 0);
                    textWriter.WriteText(360, 520, 1.2f, lastRunScore.score, spriteBatch, 0);
                    textWriter.WriteText(520, 520, 1.2f, lastRunScore.nrOfLevels, spriteBatch, 0);
                }
            }

            if (savingDisabled == true)
            {
                textWriter.setColor(Color.Yellow);
                textWriter.WriteText(400, 520, 0.8f, "SAVING DISABLED - GO TO OPTIONS MENU TO CHOOSE A NEW STORAGE DEVICE", spriteBatch, 0);
            }
        }

        public void setShowLatestResult(bool input)
        {
            this.showLatestResult = input;
        }
        /// <summary>
        /// Appends ten default rows to whatever the table already holds, without clearing it, and
        /// then sorts. Only the first ten of the twelve names are used.
        /// </summary>
        private void initallyFillHighscoreList()
        {
            for (int i = 0; i < HIGSCORE_NR_OF_TOP_PLAYERS; i++)
            {
                hd.name = this.initNames[i];
                hd.nrOfLevels = 0;
                hd.score = this.initScores[i];
                hd.startingLevel = 0;
                highscoreList.Add(hd);
            }
            this.bubbleSortHighscores();
        }
        public void loadHighscores()
        {
            loadHighscores(highscoreFilename);
        }
        /// <summary>
        /// Only raises the load flag for Update. A call while a load is already pending changes
        /// nothing.
        /// </summary>
        public void loadHighscores(string filename)
        {
            if (HighscoreLoadRequested == false)
            {
                try
                {
                    HighscoreLoadRequested = true;
                }
                catch
                {
                    HighscoreLoadRequested = false;
                    this.HighscoreLoadRequestedCatched = true;
                }
            }
           
        }

        /// <summary>
        /// Requests a save for Update to carry out. If a save is already pending, this sets the
        /// retry flag instead; Update keeps calling this method and turns the flag into a new
        /// request once the pending save has cleared.
        /// </summary>
        private void saveHighscores(string filename)
        {
            try
            {
                if (HighscoreSaveRequested == false)
                {
                    HighscoreSaveRequested = true;
                    this.HighScoreSaveRequestedCatched = false;
                }
                else
                {
                    this.HighScoreSaveRequestedCatched = true;
                }
            }
            catch
            {
                this.HighScoreSaveRequestedCatched = true;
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
        /// Replaces the in-memory table with the stored one. The table is cleared first, so if
        /// reading fails partway, it stays empty until the catch in Update refills the defaults. A
        /// missing file gives the ten defaults.
        /// </summary>
        void DoLoadGame(StorageDevice device)
        {
            // Only if device is ok //
            if (device.IsConnected == true)
            {
                highscoreList.Clear();


                // Create a new container for settings
                using StorageContainer container = device.OpenContainer(containerName);

                string settingsPath = Path.Combine(container.Path, highscoreFilename);

                // Check to see whether the save exists. 
                if (!File.Exists(settingsPath))
                {
                    initallyFillHighscoreList();
                    // If not, dispose of the container and return
                    container.Dispose();
                    return;
                }


                // Open the file
                using FileStream stream = File.Open(settingsPath, FileMode.Open, FileAccess.Read);

                // Read the data from the file
                XmlSerializer serializer = new XmlSerializer(typeof(HighscoreList));
                hsListStruct = (HighscoreList)serializer.Deserialize(stream);
                // After this line, highscoreList and hsListStruct.list are the same list object.
                highscoreList = hsListStruct.list;

                // Close the file
                stream.Close();

                // Dispose the container, to commit changes
                container.Dispose();
            }
        }
        /// <summary>
        /// Does the deferred storage work on each frame, and does nothing while saving is disabled.
        /// Requests wait for result.IsCompleted and a connected device. If the device is missing,
        /// the flags stay set and are tried again on later frames.
        /// </summary>
        public void Update()
        {
            if (savingDisabled == true) return;
           // Try to load/save if flags are true
            if (this.HighscoreLoadRequestedCatched == true)
            {
                     this.HighscoreLoadRequestedCatched = false;
                     loadHighscores(highscoreFilename);
                
            }
            // Retries a save that could not be taken earlier. The flag is cleared inside
            // saveHighscores, and only once no other save is pending.
            if (this.HighScoreSaveRequestedCatched == true)
            {
                
                    saveHighscores(highscoreFilename);
                
            }


            // A save waits while a load is pending, so it never writes over a stored table that has
            // not been read yet.
            if (HighscoreSaveRequested && HighscoreLoadRequested == false && result.IsCompleted)
            {
                if (device != null && device.IsConnected)
                {
                    try
                    {
                        DoSaveGame(device);
                        HighscoreSaveRequested = false;
                    }
                    catch
                    {
                        // A failing save keeps its flag set, so it is tried again every frame
                        // while the device stays connected.
                        HighscoreSaveRequested = true;
                    }
                }
            }
            if (HighscoreLoadRequested && result.IsCompleted)
            {
                if (device != null && device.IsConnected)
                {
                    try
                    {
                        DoLoadGame(device);
                        HighscoreLoadRequested = false;
                    }
                    catch
                    {
                        // An unreadable file leaves the defaults in the table and is not read
                        // again until the next load is asked for.
                        initallyFillHighscoreList();
                        HighscoreLoadRequested = false;
                    }
                }

            }

            

        }


        /// <summary>
        /// Writes the table as XML inside the container. hsListStruct.list is pointed at the live
        /// table first, so the placeholder rows from Initialize are never written.
        /// </summary>
        void DoSaveGame(StorageDevice device)
        {
            // Only if device is ok //
            if (device.IsConnected == true)
            {

                using StorageContainer container = device.OpenContainer(containerName);

                string settingsPath = Path.Combine(container.Path, highscoreFilename);

                // The table is written to a new file first, which then replaces the saved one, so
                // a failed write leaves the saved table as it was.
                using FileStream stream = File.Open(settingsPath + ".tmp", FileMode.Create);
                
                
                hsListStruct.list = this.highscoreList;

                // Convert the object to XML data and put it in the stream
                XmlSerializer serializer = new XmlSerializer(typeof(HighscoreList));
                serializer.Serialize(stream, this.hsListStruct);

                // Close the file
                stream.Close();
                File.Move(settingsPath + ".tmp", settingsPath, true);

                // Dispose the container, to commit changes

                container.Dispose();
            }
        }

        
        #endregion
    }
}
