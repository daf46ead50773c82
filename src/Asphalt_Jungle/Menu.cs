/*
 * Runs the game's front-end menu. Each frame it polls up to four gamepads and the keyboard, picks
 * the controlling pad, and turns button presses into menu navigation and actions. Update tracks
 * two values: menuType, the screen being shown, and activeMenuType, the main-menu entry the
 * pointer is on. Draw renders whichever screen menuType names and hands the highscore, credits and
 * other-games screens to helper objects. Initialize must run first because it creates those
 * helpers, loads textures and fills the per-pad state lists, and setSettings must come before
 * Update or Draw read settings. The host reads results back through isNewGame, getMenuType,
 * getDifficultySettings and getStorageDeviceDisconnectedCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace Asphalt_Jungle
{
    class Menu
    {
        /// <summary>
        /// The first nine values double as indices into mainElements, pointerPositionsX and
        /// menuEntryPosition, so their order must match the order setMenuAssets adds entries.
        /// QUICKSTART, at index 9, has no entry in those lists and is used only as a screen.
        /// </summary>
        public enum MenuType { START_CAREER, HIGHSCORES_MENU, HELP, OPTIONS, BUY_FULL_VERSION_MENU, MEDALS, CREDITS_MENU, OTHER_GAMES, EXIT, QUICKSTART };

        private Game myGame;
        /// <summary>
        /// Index of the pad whose input drives the menu. Update hands control to any acceptable pad
        /// whose state changed, except while the quickstart screen is open.
        /// </summary>
        private PlayerIndex controllingPlayer;

        private Vector2 quickstartPos = Vector2.Zero;
        private Vector2 helpPosition = Vector2.Zero;
        /// <summary>
        /// Initialize sets X to 80 for this position; it places help pages 1 to 3, while page 0
        /// uses helpPosition.
        /// </summary>
        private Vector2 helpPosition2 = Vector2.Zero;
        private Vector2 backgroundPosition = Vector2.Zero;
        private Vector2 pointerPosition = Vector2.Zero;
        /// <summary>
        /// Copy of the pointer, taken every frame once idle time passes 2000 ms.
        /// </summary>
        private Vector2 pointerPositionSave = Vector2.Zero;
        /// <summary>
        /// Colour for normal text; menuColorActive marks the highlighted main entry or options row.
        /// </summary>
        private Color menuTextColor = Color.White;
        private Color menuColorActive = Color.Tomato;
        private bool showQuickstartGuide = true;

        /// <summary>
        /// Shared text renderer. Its colour persists between WriteText calls, so every drawing
        /// routine sets a colour before it writes.
        /// </summary>
        GalteNix.ALTANIA_XNA_TTF textWriter;
        Highscore highscore;
        Credits credits;
        GalteNix.OtherGames otherGames;
        Settings settings;

        Texture2D background;
        Texture2D help;
        Texture2D help2;
        Texture2D help3;
        Texture2D help4;
        Texture2D quickstart;
        /// <summary>
        /// Alternate quickstart image, drawn instead of quickstart while settings.getGraphicsMode()
        /// is true.
        /// </summary>
        Texture2D quickstart_old;
        Texture2D pointerTexture;

        /// <summary>
        /// Pointer X for each main entry, indexed by (int)MenuType and filled by setMenuAssets.
        /// </summary>
        List<int> pointerPositionsX;
        List<Texture2D> levelPreviewList;
        List<Vector2> levelPreviewPositionList;

        /// <summary>
        /// When false, Update still refreshes input snapshots, the controlling pad and the
        /// highscore helper, but returns before any menu logic.
        /// </summary>
        bool active;

        int viewPortCenterX;

        /// <summary>
        /// Total game time, in ms, of the last accepted press. Update ignores everything after its
        /// debounce check until 150 ms have passed since this value.
        /// </summary>
        double lastMenuSwitchTime;

        /// <summary>
        /// Text Y of each main entry, indexed like pointerPositionsX. The pointer is centred on an
        /// entry by subtracting half the pointer texture's height from this value.
        /// </summary>
        List<int> menuEntryPosition;
        /// <summary>
        /// Main-menu labels in MenuType order. Their Count of nine is the wrap limit for downward
        /// navigation.
        /// </summary>
        List<string> mainElements;

        private bool showLevelIsLocked;

        /// <summary>
        /// Per-pad snapshots indexed by (int)PlayerIndex. Comparing current with previous detects
        /// presses, so both lists must be refreshed exactly once per Update.
        /// </summary>
        List<GamePadState> currentState;
        List<GamePadState> previousState;

        KeyboardState previousKeyboardState;
        KeyboardState actualKeyboardState;

        /// <summary>
        /// Page of the how-to-play screen. It is reset to 0 when help opens and wraps after 3.
        /// </summary>
        private int showHelp1;
        private bool initialized;

        /// <summary>
        /// Rows of the options screen. MUSIC_VOLUME can only be reached while random music is on
        /// and music titles are available.
        /// </summary>
        private enum OptionMenuOptions { FORCE_FEEDBACK, RANDOM_MUSIC, MUSIC_VOLUME };
        Texture2D exitMenuTexture;

        /// <summary>
        /// Says whether the last confirm, X/C or shoulder/G press came from the keyboard. The
        /// prompt routines switch between controller glyphs and key names on it.
        /// </summary>
        bool isPlayingWithKeyboard;

        // VARIABLES FOR HIGHSCORE SAVING
        int menuScore, menuStartingLevel, menuPlayedLevels;
        /// <summary>
        /// Set from outside through setAttractMode. Update clears it on any input change and, while
        /// it is set, drifts the pointer.
        /// </summary>
        bool attractMode;
        /// <summary>
        /// Milliseconds since the controlling pad last changed state; keyboard input does not reset
        /// it.
        /// </summary>
        double timePassedWithoutInput;
        bool windows_showBuyFullVersionMenu;
        /// <summary>
        /// While true, Update handles only the cancel and Y inputs and Draw overlays the
        /// not-allowed-to-buy window.
        /// </summary>
        bool showNotAllowedToBuyWindowBool;
        bool savingDisabled;
        public GalteNix.ALTANIA_XBOX_Music altania_xbox_music;

        /// <summary>
        /// One-shot request raised by an X press on the options screen and cleared when
        /// getStorageDeviceDisconnectedCommand reads it.
        /// </summary>
        bool storageDeviceDisconnected;

        /// <summary>
        /// Starts at the enum's default value and is cycled on the quickstart screen. The host
        /// reads it through getDifficultySettings.
        /// </summary>
        GalteNix.DifficultyLevels.DIFFICULTY difficulty;

        OptionMenuOptions activeOptionMenuOption;
        /// <summary>
        /// The screen Draw shows; activeMenuType below is the highlighted main entry, which can
        /// differ while a sub-screen is open.
        /// </summary>
        MenuType menuType;
        MenuType activeMenuType;

        int activeChooseLevelNr;

        /// <summary>
        /// Set by setTestWindowsHighscore when a finished game's score qualifies for the table.
        /// </summary>
        bool testWindowsHighscore;
        KeyboardHighscoreInput keyboardHighscoreInput;
        Vector2 carColorPos = Vector2.Zero;
        List<Texture2D> carColorList;

        /// <summary>
        /// Raised when the player confirms on the quickstart screen. The host reads it with
        /// isNewGame and clears it with resetNewGame.
        /// </summary>
        private bool newGame;

        /// <summary>
        /// Runs only once, because the initialized flag makes later calls return at once. It
        /// creates the helper objects, loads every menu texture from content, fills the layout
        /// lists and places the pointer on the first entry.
        /// </summary>
        public void Initialize(Game g, int _viewPortCenterX)
        {
            if (initialized) return;
            initialized = true;
            myGame = g;

            activeOptionMenuOption = OptionMenuOptions.FORCE_FEEDBACK;

            viewPortCenterX = _viewPortCenterX;

            // -250 lets the debounce check in Update pass from game time 0, because -250 - 0 =
            // -250 is below -150.
            lastMenuSwitchTime = -250.0;

            active = true;

            highscore = new Highscore();
            keyboardHighscoreInput = new KeyboardHighscoreInput();

            credits = new Credits();
            credits.Initialize(myGame);

            otherGames = new GalteNix.OtherGames();
            otherGames.Initialize(myGame);

            textWriter = new GalteNix.ALTANIA_XNA_TTF();
            textWriter.Initialize(myGame, "MenuFont");
            textWriter.addFont("xboxControllerSpriteFont");

            mainElements = new List<string>();
            pointerPositionsX = new List<int>();
            menuEntryPosition = new List<int>();

            // Must run before the pointer is placed below, since that placement indexes the lists
            // this call fills.
            setMenuAssets();

            // Order matters: Draw casts settings.getCarColor() to an index into this list, so 0 is
            // red, 1 blue, 2 brown and 3 green.
            carColorList = new List<Texture2D>();
            carColorList.Add(myGame.Content.Load<Texture2D>("graphics/Car/car_red"));
            carColorList.Add(myGame.Content.Load<Texture2D>("graphics/Car/car_blue"));
            carColorList.Add(myGame.Content.Load<Texture2D>("graphics/Car/car_brown"));
            carColorList.Add(myGame.Content.Load<Texture2D>("graphics/Car/car_green"));
            carColorPos.X = 655;
            carColorPos.Y = 345;


            background = myGame.Content.Load<Texture2D>("graphics/background_main");
            
            help = myGame.Content.Load<Texture2D>("graphics/Controller/help_steering");
            help2 = myGame.Content.Load<Texture2D>("graphics/Controller/help_level");
            help3 = myGame.Content.Load<Texture2D>("graphics/Controller/help2");
            help4 = myGame.Content.Load<Texture2D>("graphics/Controller/help3");
            helpPosition2.X = 80;

            pointerTexture = myGame.Content.Load<Texture2D>("graphics/pointer");
            exitMenuTexture = myGame.Content.Load<Texture2D>("graphics/background_endOfTrial");

            quickstart = myGame.Content.Load<Texture2D>("graphics/Controller/quickstart");
            quickstart_old = myGame.Content.Load<Texture2D>("graphics/Controller/quickstart_old");

            menuType = MenuType.START_CAREER;
            activeMenuType = MenuType.START_CAREER;
            // Centres the pointer on the START_CAREER entry: X = 210, and Y = 105 minus half the
            // pointer height.
            pointerPosition.X = pointerPositionsX[(int)(activeMenuType)];
            pointerPosition.Y = menuEntryPosition[(int)(activeMenuType)] - pointerTexture.Height / 2;
            
            // Adds one default state per player so Update can index both lists by PlayerIndex from
            // the first frame.
            currentState = new List<GamePadState>();
            previousState = new List<GamePadState>();
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                currentState.Add(new GamePadState());
                previousState.Add(new GamePadState());
            }

            altania_xbox_music = new GalteNix.ALTANIA_XBOX_Music();
            altania_xbox_music.Initialize(myGame);
        }
        /// <summary>
        /// Returns true at most once per request, since reading clears the flag; the caller must
        /// act on the first true it sees.
        /// </summary>
        public bool getStorageDeviceDisconnectedCommand()
        {
            if (storageDeviceDisconnected)
            {
                storageDeviceDisconnected = false;
                return true;
            }
            return false;
        }
        /// <summary>
        /// If the score qualifies, stores the score, the level count and the current difficulty's
        /// int value as the starting level, then starts a fresh keyboard name entry. Otherwise the
        /// flag is cleared.
        /// </summary>
        public void setTestWindowsHighscore(int score, int numberOfPlayedLevels)
        {
            if (testHighscore(score))
            {
                //The user has set a new highscore - Query for his name
                testWindowsHighscore = true;
                menuScore = score;
                menuPlayedLevels = numberOfPlayedLevels;
                menuStartingLevel = (int)getDifficultySettings();
                keyboardHighscoreInput.startNewInput();
            }
            else
            {
                testWindowsHighscore = false;
            }
        }

        public bool getSavingDisabledBool()
        {
            return savingDisabled;
        }
        /// <summary>
        /// Keeps the highscore helper's saving flag in step with this one.
        /// </summary>
        public void setSavingDisabledBool(bool b)
        {
            savingDisabled = b;
            highscore.setSavingDisabledBool(b);
        }
        public GalteNix.DifficultyLevels.DIFFICULTY getDifficultySettings()
        {
            return difficulty;
        }
        /// <summary>
        /// Always returns false, whatever isPlayingWithKeyboard holds.
        /// </summary>
        public bool getIsPlayingWithKeyboard()
        {
            return false;
        }

        /// <summary>
        /// Must run after Initialize, which creates the highscore object.
        /// </summary>
        public void initializeHighscore()
        {
            highscore.Initialize(myGame);
        }
        public void loadHighscores()
        {
            highscore.loadHighscores();
        }
        /// <summary>
        /// Passes the storage device and its async result straight to the highscore helper.
        /// </summary>
        public void setDeviceAndResult(StorageDevice d, IAsyncResult r)
        {

            highscore.setDeviceAndResult(d, r);
        }
        public MenuType getMenuType()
        {
            return menuType;
        }

        public bool testHighscore(int score)
        {
            return highscore.testHighscore(score);
        }

        /// <summary>
        /// When the helper reports it did not add the entry, the highscore screen is told to show
        /// the latest result.
        /// </summary>
        public void testHighscore(string name, int score, int nrOfLevels, int startingLevel)
        {
            if (!highscore.testAndMaybeAddNewHighscore(name, score, nrOfLevels, startingLevel))
            {
                highscore.setShowLatestResult(true);
            }
        }

        public void setControllingPlayer(PlayerIndex cp)
        {
            controllingPlayer = cp;
        }

        /// <summary>
        /// Appends the nine pointer X values, entry Y values and labels in MenuType order. Each
        /// call appends again, so indexing by MenuType assumes a single call, as Initialize makes.
        /// </summary>
        public void setMenuAssets()
        {
            pointerPositionsX.Add(210);
            pointerPositionsX.Add(215);
            pointerPositionsX.Add(200);
            pointerPositionsX.Add(255);
            // Slot 4 belongs to BUY_FULL_VERSION_MENU. Outside trial mode that entry is hidden and
            // later entries move up one slot.
            pointerPositionsX.Add(145);
            pointerPositionsX.Add(270);
            pointerPositionsX.Add(275);
            pointerPositionsX.Add(220);
            pointerPositionsX.Add(220);

            menuEntryPosition.Add(105);
            menuEntryPosition.Add(155);
            menuEntryPosition.Add(205);
            menuEntryPosition.Add(250);
            menuEntryPosition.Add(300);
            menuEntryPosition.Add(350);
            menuEntryPosition.Add(395);
            menuEntryPosition.Add(445);
            menuEntryPosition.Add(495);

            mainElements.Add("Start Game");
            mainElements.Add("Highscores");
            mainElements.Add("How To Play");
            mainElements.Add("Options");
            mainElements.Add("Buy Full Version");
            mainElements.Add("Badges");
            mainElements.Add("Credits");
            mainElements.Add("Other Games");
            mainElements.Add("Exit Game");
        }
        /// <summary>
        /// Draws only in trial mode. It repaints the background over the current screen, then
        /// writes the three-line notice, one controller glyph and the back prompt.
        /// </summary>
        public void showNotAllowedToBuyWindow(SpriteBatch spriteBatch)
        {
            if (!Guide.IsTrialMode) return;

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            spriteBatch.Draw(background, backgroundPosition, Color.White);
            spriteBatch.End();

            textWriter.WriteText(400, 230, 0.6f, "This profile is not allowed to purchase content", spriteBatch);
            textWriter.WriteText(400, 300, 0.6f, "Please sign in with a XBOX LIVE profile", spriteBatch);
            textWriter.WriteText(400, 370, 0.6f, "Press     to sign in with another profile", spriteBatch);
            textWriter.setColor(Color.White);
            // Writes a single glyph with the extra argument 1, the same form every controller
            // glyph in this class uses, to fill the gap left in the "Press" line.
            textWriter.WriteText(220, 370, 0.45f, "(", spriteBatch, 1);
            showBackToMainMenuButton(spriteBatch);
        }

        /// <summary>
        /// When the menu is reactivated, saves the medals if settings is initialized and the last
        /// game earned a new medal. Passing true dereferences settings, so setSettings must have
        /// run first; passing false short-circuits before settings is touched.
        /// </summary>
        public void setActive(bool a)
        {
            active = a;
            if (active && settings.isInitialized() && settings.medals.gotANewMedalInTheLastGame()) settings.saveMedals();
        }
        public bool getActive()
        {
            return active;
        }
        /// <summary>
        /// Switches the screen without moving the pointer or changing activeMenuType.
        /// </summary>
        public void setMenuType(MenuType m)
        {
            menuType = m;
        }

        public bool isNewGame()
        {
            return newGame;
        }
        public void resetNewGame()
        {
            newGame = false;
        }
        public void setSettings(Settings s)
        {
            settings = s;
        }
        /// <summary>
        /// Confirm on the options screen toggles force feedback or random music, and the music
        /// helper is told the new random-music value at once. MUSIC_VOLUME is adjusted with left
        /// and right instead, so confirm does nothing on that row.
        /// </summary>
        private void buttonPressedOptionsMenu()
        {
            switch (activeOptionMenuOption)
            {
                case OptionMenuOptions.FORCE_FEEDBACK:
                    settings.setForceFeedback(!settings.getForceFeedback());
                    break;
                case OptionMenuOptions.RANDOM_MUSIC:
                    settings.setRandomMusicBool(!settings.getRandomMusicBool());
                    altania_xbox_music.setGameIsAllowedToPlayMusic(settings.getRandomMusicBool());
                    break;
            }
        }
        /// <summary>
        /// Acts on the highlighted entry. Most entries only switch menuType, but START_CAREER moves
        /// both menuType and activeMenuType to QUICKSTART so the next confirm starts a game.
        /// </summary>
        private void buttonPressedMainMenu()
        {
            switch (activeMenuType)
            {
                case MenuType.START_CAREER:
                    activeMenuType = MenuType.QUICKSTART;
                    menuType = MenuType.QUICKSTART;
                    break;
                // Reached only while activeMenuType is already QUICKSTART. It raises newGame and
                // deactivates the menu.
                case MenuType.QUICKSTART:
                    newGame = true;
                    setActive(false);
                    break;
                case MenuType.HIGHSCORES_MENU:
                    menuType = MenuType.HIGHSCORES_MENU;
                    break;
                // Opens help at its first page.
                case MenuType.HELP:
                    menuType = MenuType.HELP;
                    showHelp1 = 0;
                    break;
                case MenuType.OPTIONS:
                    menuType = MenuType.OPTIONS;
                    activeOptionMenuOption = OptionMenuOptions.FORCE_FEEDBACK;
                    break;
                // Opens the marketplace only for a signed-in profile that is allowed to purchase;
                // otherwise it raises the not-allowed window. Either way the pointer returns to
                // the top entry.
                case MenuType.BUY_FULL_VERSION_MENU:
                    if (Gamer.SignedInGamers[controllingPlayer] != null && Gamer.SignedInGamers[controllingPlayer].Privileges.AllowPurchaseContent)
                    {
                        Guide.ShowMarketplace(controllingPlayer);
                    }
                    else
                    {
                        showNotAllowedToBuyWindowBool = true;
                    }
                    returnToMainMenu();
                    break;
                case MenuType.MEDALS:
                    menuType = MenuType.MEDALS;
                    settings.medals.setShowMedalMenu(true);
                    break;
                case MenuType.CREDITS_MENU:
                    menuType = MenuType.CREDITS_MENU;
                    break;
                case MenuType.OTHER_GAMES:
                    menuType = MenuType.OTHER_GAMES;
                    break;
                // In trial mode, exit first shows the upsell screen; the full version exits at
                // once.
                case MenuType.EXIT:
                    if (Guide.IsTrialMode)
                        menuType = MenuType.EXIT;
                    else
                        myGame.Exit();
                    break;
            }
        }
        /// <summary>
        /// Resets both menu fields to START_CAREER and puts the pointer back on the top entry.
        /// </summary>
        public void returnToMainMenu()
        {
            menuType = MenuType.START_CAREER;
            activeMenuType = MenuType.START_CAREER;
            pointerPosition.X = pointerPositionsX[(int)(activeMenuType)];
            pointerPosition.Y = menuEntryPosition[(int)(activeMenuType)] - pointerTexture.Height / 2;
        }

        public double getTimePassedWithoutInput()
        {
            return timePassedWithoutInput;
        }
        public void setAttractMode(bool b)
        {
            attractMode = b;
        }
        public PlayerIndex getControllingPlayer()
        {
            return controllingPlayer;
        }
        /// <summary>
        /// Moves the pointer 0.25 px per axis per call toward X 700 and Y 520. Once there, it flips
        /// direction on each call and hovers around that point. gameTime is not used, so the speed
        /// depends on the call rate; from X 210 it takes (700 - 210) / 0.25 = 1960 calls to reach X
        /// 700.
        /// </summary>
        public void updateAttractMode(GameTime gameTime)
        {

            if (pointerPosition.X < 700)
            {
                pointerPosition.X += 0.25f;
            }
            else
            {
                pointerPosition.X -= 0.25f;
            }

            if (pointerPosition.Y < 520)
            {
                pointerPosition.Y += 0.25f;
            }
            else
            {
                pointerPosition.Y -= 0.25f;
            }
        }
        /// <summary>
        /// Accepts a pad only if it is connected and reports type GamePad, Unknown, ArcadeStick,
        /// FlightStick or Wheel. It reads currentState, so it depends on Update having refreshed
        /// the snapshots this frame.
        /// </summary>
        public bool IsAcceptablePad(PlayerIndex index)
        {
            if (currentState[(int)index].IsConnected)
            {
                // Reject any controllers that are wrong type
                if ((GamePad.GetCapabilities(index).GamePadType != GamePadType.GamePad) &&
                    (GamePad.GetCapabilities(index).GamePadType != GamePadType.Unknown) &&
                    (GamePad.GetCapabilities(index).GamePadType != GamePadType.ArcadeStick) &&
                    (GamePad.GetCapabilities(index).GamePadType != GamePadType.FlightStick) &&
                    (GamePad.GetCapabilities(index).GamePadType != GamePadType.Wheel))

                    return false;

                return true;
            }
            return false;
        }
        /// <summary>
        /// Runs once per frame. First it refreshes the pad and keyboard snapshots, picks the
        /// controlling pad and updates highscores. Then, only while active, it handles idle
        /// tracking, cancel, the buy and exit prompts and a 150 ms debounce, and finally confirm,
        /// navigation and the quickstart options.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Shifts the snapshots before anything reads them; every press test below compares
            // these two states.
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                previousState[(int)i] = currentState[(int)i];
                currentState[(int)i] = GamePad.GetState(i);
            }
            previousKeyboardState = actualKeyboardState;
            actualKeyboardState = Keyboard.GetState();

            // The last pad in index order whose state changed this frame takes control. On the
            // quickstart screen, control stays with the current pad.
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                if (menuType != MenuType.QUICKSTART && IsAcceptablePad(i) && !(previousState[(int)i].Equals(currentState[(int)i])))
                {
                    controllingPlayer = i;
                }
            }

            // The highscore helper is updated even while the menu is inactive.
            highscore.Update();

            if (!active) return;

            // True when the controlling pad shows no change: sticks, face buttons, Back, Start and
            // D-pad all match last frame, and neither trigger has just crossed 0.1 upward.
            if (currentState[(int)controllingPlayer].ThumbSticks.Left.X == previousState[(int)controllingPlayer].ThumbSticks.Left.X &&
            currentState[(int)controllingPlayer].ThumbSticks.Left.Y == previousState[(int)controllingPlayer].ThumbSticks.Left.Y &&
            currentState[(int)controllingPlayer].ThumbSticks.Right.X == previousState[(int)controllingPlayer].ThumbSticks.Right.X &&
            currentState[(int)controllingPlayer].ThumbSticks.Right.Y == previousState[(int)controllingPlayer].ThumbSticks.Right.Y &&
            currentState[(int)controllingPlayer].Buttons.A == previousState[(int)controllingPlayer].Buttons.A &&
            currentState[(int)controllingPlayer].Buttons.B == previousState[(int)controllingPlayer].Buttons.B &&
            currentState[(int)controllingPlayer].Buttons.X == previousState[(int)controllingPlayer].Buttons.X &&
            currentState[(int)controllingPlayer].Buttons.Y == previousState[(int)controllingPlayer].Buttons.Y &&
            currentState[(int)controllingPlayer].Buttons.Back == previousState[(int)controllingPlayer].Buttons.Back &&
            currentState[(int)controllingPlayer].Buttons.Start == previousState[(int)controllingPlayer].Buttons.Start &&
            !(currentState[(int)controllingPlayer].Triggers.Left >= 0.1f && previousState[(int)controllingPlayer].Triggers.Left < 0.1f) &&
            !(currentState[(int)controllingPlayer].Triggers.Right >= 0.1f && previousState[(int)controllingPlayer].Triggers.Right < 0.1f) &&
            currentState[(int)controllingPlayer].DPad.Down == previousState[(int)controllingPlayer].DPad.Down &&
            currentState[(int)controllingPlayer].DPad.Left == previousState[(int)controllingPlayer].DPad.Left &&
            currentState[(int)controllingPlayer].DPad.Right == previousState[(int)controllingPlayer].DPad.Right &&
            currentState[(int)controllingPlayer].DPad.Up == previousState[(int)controllingPlayer].DPad.Up)
            {
                //Zeit ohne Inputs wird gezählt
                if (Guide.IsVisible) timePassedWithoutInput = 0;
                // Adds this frame's idle milliseconds. While the Guide is visible the total is
                // zeroed first, so it holds only the current frame's time.
                timePassedWithoutInput += gameTime.ElapsedGameTime.TotalMilliseconds;
                if (timePassedWithoutInput > 2000)
                {
                    pointerPositionSave = pointerPosition;
                }
            }
            else
            {
                // Any change on the controlling pad ends attract mode and restarts the idle count.
                attractMode = false;
                timePassedWithoutInput = 0;
            }
            if (attractMode)
                updateAttractMode(gameTime);


            // Cancel is a new B press on the controlling pad or a new Escape press. It runs before
            // the debounce, so it responds on any frame.
            if ((currentState[(int)controllingPlayer].Buttons.B == ButtonState.Pressed && previousState[(int)controllingPlayer].Buttons.B == ButtonState.Released) || (actualKeyboardState.IsKeyDown(Keys.Escape) && previousKeyboardState.IsKeyUp(Keys.Escape)))
            {
                // Leaving options stores the volume as an int percentage; for example, a volume of
                // 0.5 is stored as 50.
                if (menuType == MenuType.OPTIONS)
                    settings.setMusicVolume((int)(altania_xbox_music.getVolume() * 100));
                if (menuType == MenuType.MEDALS)
                    settings.medals.setShowMedalMenu(false);

                // Every screen except the main menu and other-games goes back to the top entry.
                // Other-games leaves only when its helper's B handling returns true.
                if (menuType != MenuType.START_CAREER && menuType!=MenuType.OTHER_GAMES)
                {
                    menuType = MenuType.START_CAREER;
                    activeMenuType = MenuType.START_CAREER;
                    pointerPosition.X = pointerPositionsX[(int)(activeMenuType)];
                    pointerPosition.Y = menuEntryPosition[(int)(activeMenuType)] - pointerTexture.Height / 2;
                }
                if (menuType == MenuType.QUICKSTART)
                {
                    menuType = MenuType.START_CAREER;
                    pointerPosition.X = pointerPositionsX[(int)(activeMenuType)];
                    pointerPosition.Y = menuEntryPosition[(int)(activeMenuType)] - pointerTexture.Height / 2;
                }
                if (menuType == MenuType.OTHER_GAMES)
                {
                    if (otherGames.buttonBPressed())
                    {
                        menuType = MenuType.START_CAREER;
                        activeChooseLevelNr = 0;

                        activeMenuType = MenuType.START_CAREER;
                        pointerPosition.X = pointerPositionsX[(int)(activeMenuType)];
                        pointerPosition.Y = menuEntryPosition[(int)(activeMenuType)] - pointerTexture.Height / 2;
                    }
                }
                    
                // Cancel also closes the not-allowed window.
                if (showNotAllowedToBuyWindowBool == true)
                {
                    showNotAllowedToBuyWindowBool = false;
                }
            }

            // While the not-allowed window is up, the rest of Update is skipped. A new Y press
            // opens the sign-in Guide with one pane, not limited to online profiles, and closes
            // the window.
            if (showNotAllowedToBuyWindowBool)
            {
                if (currentState[(int)controllingPlayer].Buttons.Y == ButtonState.Pressed && previousState[(int)controllingPlayer].Buttons.Y == ButtonState.Released)
                {
                    Guide.ShowSignIn(1, false);
                    showNotAllowedToBuyWindowBool = false;
                }
                return;
            }
            // A B press on any pad other than the controlling one, or Escape, also saves the
            // volume on the options screen. These checks read raw states, so the save repeats on
            // every frame the button is held.
            for (PlayerIndex playerIndex = PlayerIndex.One; playerIndex <= PlayerIndex.Four; playerIndex++)
            {
                GamePadState checkConState = GamePad.GetState(playerIndex);
                if (checkConState.Buttons.B == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Escape))
                {
                    if (playerIndex != controllingPlayer && menuType == MenuType.OPTIONS)
                    {
                        settings.setMusicVolume((int)(altania_xbox_music.getVolume() * 100));
                    }
                }
            }

            // A new Y or Space press is acted on only on the exit screen. It runs the same
            // purchase check as the buy entry, then returns to the top entry.
            if ((currentState[(int)controllingPlayer].Buttons.Y == ButtonState.Pressed && previousState[(int)controllingPlayer].Buttons.Y == ButtonState.Released) || (Keyboard.GetState().IsKeyDown(Keys.Space) && previousKeyboardState.IsKeyUp(Keys.Space)))
            if (menuType == MenuType.EXIT)
            {
                if (Gamer.SignedInGamers[controllingPlayer] != null && Gamer.SignedInGamers[controllingPlayer].Privileges.AllowPurchaseContent)
                {
                    Guide.ShowMarketplace(controllingPlayer);
                }
                else
                {
                    showNotAllowedToBuyWindowBool = true;
                }
                returnToMainMenu();
            }

            // Back is read from the raw state, so holding it also counts; Enter needs a fresh
            // press. Either one exits only from the exit screen.
            if (GamePad.GetState(controllingPlayer).Buttons.Back == ButtonState.Pressed || ((actualKeyboardState.IsKeyDown(Keys.Enter) && previousKeyboardState.IsKeyUp(Keys.Enter))))
            {
                if (menuType == MenuType.EXIT)
                {
                    myGame.Exit();
                }
            }

            // Debounce check: returns until more than 150 ms have passed since the last accepted
            // press. For a press at 1000 ms, at 1100 the value 1000 - 1100 = -100 is not below
            // -150, so input stays blocked through 1150.
            if (lastMenuSwitchTime - gameTime.TotalGameTime.TotalMilliseconds >= -150) return;

            // A new X press on options asks the host, through getStorageDeviceDisconnectedCommand,
            // to pick a storage device again. lastMenuSwitchTime is not updated here.
            if ((currentState[(int)controllingPlayer].Buttons.X == ButtonState.Pressed && previousState[(int)controllingPlayer].Buttons.X == ButtonState.Released))
            {
                if (getMenuType() == MenuType.OPTIONS)
                {
                    storageDeviceDisconnected = true;
                }
            }
            //CHOOSE QUICKSTART DIFFICULTY
            if (menuType == MenuType.QUICKSTART)
            {
                // A new Y or Space press steps the difficulty through EASY, NORMAL, HARD and
                // IMPOSSIBLE, then back to EASY.
                if ((currentState[(int)controllingPlayer].Buttons.Y == ButtonState.Pressed && previousState[(int)controllingPlayer].Buttons.Y == ButtonState.Released) ||  (actualKeyboardState.IsKeyDown(Keys.Space) && previousKeyboardState.IsKeyUp(Keys.Space)))
                {

                    switch (difficulty)
                    {
                        case GalteNix.DifficultyLevels.DIFFICULTY.EASY: difficulty = GalteNix.DifficultyLevels.DIFFICULTY.NORMAL; break;
                        case GalteNix.DifficultyLevels.DIFFICULTY.NORMAL: difficulty = GalteNix.DifficultyLevels.DIFFICULTY.HARD; break;
                        case GalteNix.DifficultyLevels.DIFFICULTY.HARD: difficulty = GalteNix.DifficultyLevels.DIFFICULTY.IMPOSSIBLE; break;
                        case GalteNix.DifficultyLevels.DIFFICULTY.IMPOSSIBLE: difficulty = GalteNix.DifficultyLevels.DIFFICULTY.EASY; break;
                    }
                }
            }

            // Confirm is a new A press or a new Enter press.
            if ((currentState[(int)controllingPlayer].Buttons.A == ButtonState.Pressed && previousState[(int)controllingPlayer].Buttons.A == ButtonState.Released) || (actualKeyboardState.IsKeyDown(Keys.Enter) && previousKeyboardState.IsKeyUp(Keys.Enter)))
            {
                // The input source is judged by whether pad A is held now; an Enter press while A
                // is up marks keyboard play.
                if (currentState[(int)controllingPlayer].Buttons.A == ButtonState.Pressed)
                    isPlayingWithKeyboard = false;
                else
                    isPlayingWithKeyboard = true;

                // Starts the debounce window for the next input.
                lastMenuSwitchTime = gameTime.TotalGameTime.TotalMilliseconds;
                switch (menuType)
                {
                    case MenuType.START_CAREER:
                        buttonPressedMainMenu();
                        highscore.setShowLatestResult(false);
                        break;
                    case MenuType.QUICKSTART:
                        newGame = true;
                        setActive(false);
                        break;
                    case MenuType.OPTIONS:
                        buttonPressedOptionsMenu();
                        break;
                    case MenuType.HELP:
                        // Cycles the help pages through 0 to 3; Draw's help case depends on this
                        // range.
                        showHelp1++;
                        if (showHelp1 > 3) showHelp1 = 0;
                        break;
                    case MenuType.OTHER_GAMES:
                        otherGames.buttonAPressed();
                        break;
                }
            }

            // Left is the stick crossing -0.15 or a new D-pad press; there is no keyboard key for
            // it. It lowers the volume on the volume row or moves the other-games pointer.
            if (currentState[(int)controllingPlayer].ThumbSticks.Left.X <= -0.15f && previousState[(int)controllingPlayer].ThumbSticks.Left.X > -0.15f ||
                currentState[(int)controllingPlayer].DPad.Left == ButtonState.Pressed && previousState[(int)controllingPlayer].DPad.Left != ButtonState.Pressed)
            {
                if (menuType == MenuType.OPTIONS)
                {
                    if (activeOptionMenuOption == OptionMenuOptions.MUSIC_VOLUME)
                        altania_xbox_music.setVolumeDown();
                }
                if (menuType == MenuType.OTHER_GAMES)
                {
                    otherGames.pointerMoveLeft();
                }
            }
            // Right mirrors left at +0.15: it raises the volume or moves the other-games pointer
            // right.
            if (currentState[(int)controllingPlayer].ThumbSticks.Left.X >= 0.15f && previousState[(int)controllingPlayer].ThumbSticks.Left.X < 0.15f ||
                currentState[(int)controllingPlayer].DPad.Right == ButtonState.Pressed && previousState[(int)controllingPlayer].DPad.Right != ButtonState.Pressed)
            {
                if (menuType == MenuType.OPTIONS)
                {
                    if (activeOptionMenuOption == OptionMenuOptions.MUSIC_VOLUME)
                        altania_xbox_music.setVolumeUp();
                }
                if (menuType == MenuType.OTHER_GAMES)
                {
                    otherGames.pointerMoveRight();
                }
            }

            // Down is level-triggered: the stick held at or below -0.25, or the D-pad or Down key
            // held down. Holding it repeats the step once per debounce window of about 150 ms.
            if (currentState[(int)controllingPlayer].ThumbSticks.Left.Y <= -0.25f ||
                GamePad.GetState(controllingPlayer).DPad.Down == ButtonState.Pressed ||
                Keyboard.GetState().IsKeyDown(Keys.Down))
            {
                lastMenuSwitchTime = gameTime.TotalGameTime.TotalMilliseconds;

                if (menuType == MenuType.OPTIONS)
                {
                    // Options order going down: force feedback, then random music, then music
                    // volume if random music is on, otherwise back to force feedback.
                    switch (activeOptionMenuOption)
                    {
                        case OptionMenuOptions.FORCE_FEEDBACK: activeOptionMenuOption = OptionMenuOptions.RANDOM_MUSIC; break;
                        case OptionMenuOptions.RANDOM_MUSIC:
                            if (settings.getRandomMusicBool())
                                activeOptionMenuOption = OptionMenuOptions.MUSIC_VOLUME;
                            else
                                activeOptionMenuOption = OptionMenuOptions.FORCE_FEEDBACK;
                            break;
                        case OptionMenuOptions.MUSIC_VOLUME: activeOptionMenuOption = OptionMenuOptions.FORCE_FEEDBACK; break;
                    }
                    // With no music titles available, the selection is forced back to force
                    // feedback whatever was chosen.
                    if (altania_xbox_music.getNrOfTitlesAvailable() <= 0) activeOptionMenuOption = OptionMenuOptions.FORCE_FEEDBACK;

                }
                else
                {
                    // Main-menu step. Outside trial mode, BUY_FULL_VERSION_MENU (4) is skipped.
                    // Stepping past EXIT (8) gives 9, which equals mainElements.Count and wraps to
                    // START_CAREER.
                    activeMenuType += 1;
                    if (!Guide.IsTrialMode && activeMenuType == MenuType.BUY_FULL_VERSION_MENU) 
                        activeMenuType++;

                    if ((int)(activeMenuType) >= mainElements.Count) activeMenuType = MenuType.START_CAREER;

                    //RELOAD POINTER POSITION X
                    if (!Guide.IsTrialMode && ((int)activeMenuType > 4))
                    {
                        pointerPosition.X = pointerPositionsX[(int)(activeMenuType)];
                        pointerPosition.Y = menuEntryPosition[(int)(activeMenuType)-1] - pointerTexture.Height / 2;
                    }
                    else
                    {
                        pointerPosition.X = pointerPositionsX[(int)(activeMenuType)];
                        pointerPosition.Y = menuEntryPosition[(int)(activeMenuType)] - pointerTexture.Height / 2;
                    }
                }
            }
            // Up is level-triggered and repeats like down. Both steps set the same debounce time.
            if (currentState[(int)controllingPlayer].ThumbSticks.Left.Y >= 0.25f ||
                GamePad.GetState(controllingPlayer).DPad.Up == ButtonState.Pressed ||
                Keyboard.GetState().IsKeyDown(Keys.Up))
            {
                lastMenuSwitchTime = gameTime.TotalGameTime.TotalMilliseconds;

                if (menuType == MenuType.OPTIONS)
                {
                    switch (activeOptionMenuOption)
                    {
                        // Options order going up is the reverse of going down: force feedback goes
                        // to volume only while random music is on.
                        case OptionMenuOptions.FORCE_FEEDBACK: if (settings.getRandomMusicBool()) activeOptionMenuOption = OptionMenuOptions.MUSIC_VOLUME; else activeOptionMenuOption = OptionMenuOptions.RANDOM_MUSIC; break;
                        case OptionMenuOptions.RANDOM_MUSIC: activeOptionMenuOption = OptionMenuOptions.FORCE_FEEDBACK; break;
                        case OptionMenuOptions.MUSIC_VOLUME: activeOptionMenuOption = OptionMenuOptions.RANDOM_MUSIC; break;
                    }
                    if (altania_xbox_music.getNrOfTitlesAvailable() <= 0) activeOptionMenuOption = OptionMenuOptions.FORCE_FEEDBACK;

                }
                else
                {
                    // Up from START_CAREER gives -1, which wraps to EXIT. Outside trial mode,
                    // going up from MEDALS lands on 4 and skips to OPTIONS.
                    activeMenuType -= 1;
                    if (!Guide.IsTrialMode && activeMenuType == MenuType.BUY_FULL_VERSION_MENU) 
                        activeMenuType--;

                    if ((int)(activeMenuType) < 0) activeMenuType = MenuType.EXIT;

                    //RELOAD POINTER POSITION X
                    if (!Guide.IsTrialMode && ((int)activeMenuType > 4))
                    {
                        pointerPosition.X = pointerPositionsX[(int)(activeMenuType)];
                        pointerPosition.Y = menuEntryPosition[(int)(activeMenuType)-1] - pointerTexture.Height / 2;
                    }
                    else
                    {
                        pointerPosition.X = pointerPositionsX[(int)(activeMenuType)];
                        pointerPosition.Y = menuEntryPosition[(int)(activeMenuType)] - pointerTexture.Height / 2;
                    }
                }
            }
            // A new X press or a new C press picks the next car colour, but only on the quickstart
            // screen.
            if ((currentState[(int)controllingPlayer].Buttons.X == ButtonState.Pressed && previousState[(int)controllingPlayer].Buttons.X == ButtonState.Released) || (actualKeyboardState.IsKeyDown(Keys.C) && previousKeyboardState.IsKeyUp(Keys.C)))
            {
                if (currentState[(int)controllingPlayer].Buttons.X == ButtonState.Pressed)
                    isPlayingWithKeyboard = false;
                else
                    isPlayingWithKeyboard = true;

                lastMenuSwitchTime = gameTime.TotalGameTime.TotalMilliseconds;
                switch (menuType)
                {
                    case MenuType.QUICKSTART:
                        settings.setNextCarColor();
                        break;
                }

            }
            // A new left-shoulder press or a new G press toggles the graphics mode on the
            // quickstart screen; Draw uses that mode to choose between the two quickstart images.
            if ((currentState[(int)controllingPlayer].Buttons.LeftShoulder == ButtonState.Pressed && previousState[(int)controllingPlayer].Buttons.LeftShoulder == ButtonState.Released) || (actualKeyboardState.IsKeyDown(Keys.G) && previousKeyboardState.IsKeyUp(Keys.G)))
            {
                if (currentState[(int)controllingPlayer].Buttons.LeftShoulder == ButtonState.Pressed)
                    isPlayingWithKeyboard = false;
                else
                    isPlayingWithKeyboard = true;

                lastMenuSwitchTime = gameTime.TotalGameTime.TotalMilliseconds;
                switch (menuType)
                {
                    case MenuType.QUICKSTART:
                        settings.setGraphicsMode(!settings.getGraphicsMode());
                        break;
                }

            }
        }


        /// <summary>
        /// Draws the screen menuType names, then overlays the attract-mode text and the not-allowed
        /// window. Sprites go in short Begin/End batches, each ended before textWriter is called
        /// with the same SpriteBatch.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            switch (menuType)
            {
                #region MainMenu
                case MenuType.START_CAREER:
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    spriteBatch.Draw(background, backgroundPosition, Color.White);
                    spriteBatch.Draw(pointerTexture, pointerPosition, Color.White);
                    spriteBatch.End();

                    // Writes each label at viewPortCenterX, with the highlighted one in
                    // menuColorActive. Outside trial mode, index 4 is skipped and later labels use
                    // the previous Y slot, matching where Update puts the pointer.
                    for (int i = 0; i < mainElements.Count; i++)
                    {
                        textWriter.setColor(menuTextColor);
                        if (i == (int)(activeMenuType)) textWriter.setColor(menuColorActive);
                        if (Guide.IsTrialMode || i != 4)
                        {
                            if (!Guide.IsTrialMode && i > 4)
                            {
                                textWriter.WriteText(viewPortCenterX, menuEntryPosition[i-1], 0.7f, mainElements[i], spriteBatch);
                            }
                            else
                            {
                                textWriter.WriteText(viewPortCenterX, menuEntryPosition[i], 0.7f, mainElements[i], spriteBatch);
                            }

                            // The saving-disabled warning is written inside the loop, at a fixed
                            // spot in yellow.
                            if (settings.getSavingDisabledBool()) {
                                textWriter.setColor(Color.Yellow);
                                textWriter.WriteText(400, 520, 0.3f, "SAVING DISABLED - GO TO OPTIONS MENU TO CHOOSE A NEW STORAGE DEVICE", spriteBatch);
                            }

                        }
                    }
                    break;
                #endregion
                //QUICKSTART MENU
                case MenuType.QUICKSTART:
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    spriteBatch.Draw(background, backgroundPosition, Color.White);
                    // The controller picture is shown only for pad play, and the graphics mode
                    // chooses which image.
                    if (!isPlayingWithKeyboard)
                    {
                        if (settings.getGraphicsMode())
                        {
                            spriteBatch.Draw(quickstart_old, quickstartPos, Color.White);
                        }
                        else
                        {
                            spriteBatch.Draw(quickstart, quickstartPos, Color.White);
                        }
                    }
                    spriteBatch.End();

                    showChooseButtonSmall(spriteBatch, "START GAME", 520, 495, 73);
                    showBackToMainMenuButton(spriteBatch);
                    showDifficultyButton(spriteBatch);


                    // Controller glyphs and labels for the graphics-style and car-colour controls.
                    // The car picture in its current colour follows.
                    textWriter.WriteText(530, 465, 0.25f, "*", spriteBatch, 1);
                    textWriter.WriteText(635, 465, 0.45f, "Graphic style", spriteBatch);
                    textWriter.WriteText(520, 355, 0.45f, "&", spriteBatch, 1);
                    textWriter.WriteText(595, 355, 0.45f, "Car color: ", spriteBatch);

                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    // settings.getCarColor() cast to int must be 0 to 3 to index the four loaded
                    // cars.
                    spriteBatch.Draw(carColorList[(int)settings.getCarColor()], carColorPos, Color.White);
                    spriteBatch.End();
                    break;
                #region Highscore
                case MenuType.HIGHSCORES_MENU:
                    // The highscore and credits screens place the back prompt lower and in black,
                    // using the positioned overload.
                    highscore.Draw(spriteBatch);
                    showBackToMainMenuButton(spriteBatch, 525, 523, Color.Black);
                    break;
                // Only the back prompt is drawn for the medals screen here.
                case MenuType.MEDALS:
                    showBackToMainMenuButton(spriteBatch);
                    break;
                #endregion
                #region Credits
                case MenuType.CREDITS_MENU:
                    credits.Draw(spriteBatch);
                    showBackToMainMenuButton(spriteBatch, 525, 523, Color.Black);
                    break;
                #endregion

                #region OtherGames
                case MenuType.OTHER_GAMES:
                    otherGames.Draw(spriteBatch);
                    break;
                #endregion

                #region HowToPlay
                case MenuType.HELP:
                    // The batch opened here is ended inside each page case, so showHelp1 must be 0
                    // to 3 for it to be closed.
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    spriteBatch.Draw(background, backgroundPosition, Color.White);
                    switch (showHelp1)
                    {
                        case 0:
                            spriteBatch.Draw(help, helpPosition, Color.White);
                            spriteBatch.End();
                            showChooseButtonSmall(spriteBatch, "Show Instructions", 520, 495, 92);
                            break;
                        case 1:
                            spriteBatch.Draw(help2, helpPosition2, Color.White);
                            spriteBatch.End();
                            showChooseButtonSmall(spriteBatch, "Show Instructions 2", 520, 495, 102);
                            break;
                        case 2:
                            spriteBatch.Draw(help3, helpPosition2, Color.White);
                            spriteBatch.End();
                            showChooseButtonSmall(spriteBatch, "Show Instructions 3", 520, 495, 102);
                            break;
                        case 3:
                            spriteBatch.Draw(help4, helpPosition2, Color.White);
                            spriteBatch.End();
                            showChooseButtonSmall(spriteBatch, "Show Controls", 520, 495, 80);
                            break;
                    }
                    showBackToMainMenuButton(spriteBatch);
                    break;
                #endregion

                #region Options
                case MenuType.OPTIONS:
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    spriteBatch.Draw(background, backgroundPosition, Color.White);
                    spriteBatch.End();

                    textWriter.setColor(menuTextColor);
                    // Header and force-feedback label. The ON/OFF value is written further down,
                    // once its colour is known.
                    textWriter.WriteText(viewPortCenterX, 80, "OPTIONS", spriteBatch);
                    textWriter.WriteText(viewPortCenterX - 100, 160, 0.75f, "Force Feedback: ", spriteBatch);

                    if (menuType == MenuType.OPTIONS)
                    {
                        textWriter.setColor(menuTextColor);
                        if (settings.getSavingDisabledBool())
                        {
                            textWriter.WriteText(395, 380, 0.75f, "Press     to choose storage device", spriteBatch);
                            textWriter.WriteText(395, 435, 0.45f, "(If you have connected only one it will be auto selected)", spriteBatch);
                            textWriter.WriteText(395, 475, 0.5f, "SAVING HAS BEEN DISABLED", spriteBatch);
                        }
                        else
                        {
                            textWriter.WriteText(395, 380, 0.75f, "Press     to change storage device", spriteBatch);
                            textWriter.WriteText(395, 435, 0.5f, "(Only if you have connected more than one)", spriteBatch);
                            textWriter.WriteText(395, 475, 0.5f, "SAVING HAS BEEN ENABLED", spriteBatch);
                        }
                        textWriter.setColor(Color.White);
                        textWriter.WriteText(220, 380, 0.45f, "&", spriteBatch, 1);
                    }

                    textWriter.setColor(menuTextColor);
                    textWriter.WriteText(300, 215, 0.75f, "Play Random Music", spriteBatch);
                    textWriter.WriteText(300, 270, 0.75f, "from your library: ", spriteBatch);

                    // Volume row colours: gray while random music is off, highlighted while it is
                    // the active row, and gray whenever no titles are available, which overrides
                    // the highlight.
                    if (settings.getRandomMusicBool() == false)
                    {
                        textWriter.WriteText(330, 325, 0.75f, "Music Volume: ", spriteBatch);
                        textWriter.setColor(Color.Gray);
                        textWriter.WriteText(540, 325, (int)(altania_xbox_music.getVolume() * 100), spriteBatch);
                    }
                    else
                    {
                        if (activeOptionMenuOption == OptionMenuOptions.MUSIC_VOLUME)
                            textWriter.setColor(menuColorActive);
                        if (altania_xbox_music.getNrOfTitlesAvailable() <= 0)
                            textWriter.setColor(Color.Gray);
                        textWriter.WriteText(330, 325, 0.75f, "Music Volume: ", spriteBatch);
                        textWriter.WriteText(540, 325, (int)(altania_xbox_music.getVolume() * 100), spriteBatch);
                    }

                    //SHOW FORCEFEEDBACK BUTTONS
                    if (activeOptionMenuOption == OptionMenuOptions.FORCE_FEEDBACK)
                        textWriter.setColor(menuColorActive);
                    else
                        textWriter.setColor(menuTextColor);
                    // Force-feedback value, in menuColorActive when that row is selected.
                    if (settings.getForceFeedback())
                        textWriter.WriteText(viewPortCenterX + 150, 160, 0.75f, "ON", spriteBatch);
                    else
                        textWriter.WriteText(viewPortCenterX + 150, 160, 0.75f, "OFF", spriteBatch);

                    //SHOW MUSIC BUTTONS
                    if (activeOptionMenuOption == OptionMenuOptions.RANDOM_MUSIC)
                        textWriter.setColor(menuColorActive);
                    else
                        textWriter.setColor(menuTextColor);
                    // With no music titles, the random-music value reads N/A in gray whatever the
                    // setting is.
                    if (altania_xbox_music.getNrOfTitlesAvailable() <= 0)
                    {
                        textWriter.setColor(Color.Gray);
                        textWriter.WriteText(viewPortCenterX + 150, 270, 0.75f, "N/A", spriteBatch);
                    }
                    else
                    {
                        if (settings.getRandomMusicBool())
                            textWriter.WriteText(viewPortCenterX + 150, 270, 0.75f, "ON", spriteBatch);
                        else
                            textWriter.WriteText(viewPortCenterX + 150, 270, 0.75f, "OFF", spriteBatch);
                    }
                    showBackToMainMenuButton(spriteBatch);
                    showChooseButton(spriteBatch);
                    break;
                #endregion


                case MenuType.EXIT:
                    showExitMenu(spriteBatch);
                    break;
            }

            // While attract mode is on, shows a label with the current idle milliseconds.
            if (attractMode) textWriter.WriteText(350, 90, "Attract Mode Active", (int)timePassedWithoutInput, spriteBatch);

            if (menuType == MenuType.START_CAREER)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.End();
            }

            // Drawn last so the not-allowed window covers whatever screen is underneath.
            if (showNotAllowedToBuyWindowBool) showNotAllowedToBuyWindow(spriteBatch);
        }

        /// <summary>
        /// Back prompt. For pad play it writes a controller glyph plus "Back To Main Menu" at a
        /// fixed spot; for keyboard play it writes "ESCAPE = Main Menu" lower down.
        /// </summary>
        public void showBackToMainMenuButton(SpriteBatch spriteBatch)
        {

            if (!isPlayingWithKeyboard)
            {
                textWriter.setColor(Color.White);
                textWriter.WriteText(520, 525, 0.35f, ")", spriteBatch, 1);
                textWriter.setColor(menuTextColor);
                textWriter.WriteText(623, 525, 0.35f, "Back To Main Menu", spriteBatch);
            }
            else
            {
                textWriter.setColor(menuTextColor);
                textWriter.WriteText(650, 555, 0.45f, "ESCAPE = Main Menu", spriteBatch);
            }
        }
        /// <summary>
        /// Same as the fixed overload, but the caller chooses the position and label colour, and
        /// the label sits 103 px right of the glyph. The keyboard text still uses its fixed spot.
        /// </summary>
        public void showBackToMainMenuButton(SpriteBatch spriteBatch, int x, int y, Color color)
        {
            if (!isPlayingWithKeyboard)
            {
                textWriter.setColor(Color.White);
                textWriter.WriteText(x, y, 0.35f, ")", spriteBatch, 1);
                textWriter.setColor(color);
                textWriter.WriteText(x + 103, y, 0.35f, "Back To Main Menu", spriteBatch);
            }
            else
            {
                textWriter.setColor(menuTextColor);
                textWriter.WriteText(650, 555, 0.45f, "ESCAPE = Main Menu", spriteBatch);
            }
        }
        /// <summary>
        /// Draws only while windows_showBuyFullVersionMenu is true: three lines of text and the
        /// back prompt.
        /// </summary>
        public void showWindowsBuyFullVersion(SpriteBatch spriteBatch)
        {
            if (windows_showBuyFullVersionMenu)
            {
                textWriter.setColor(Color.GreenYellow);
                textWriter.WriteText(380, 210, 0.65f, "Full version only available on", spriteBatch);
                textWriter.WriteText(380, 270, 0.65f, "XBOX Live Indie Game marketplace", spriteBatch);
                textWriter.WriteText(380, 330, 0.65f, "Visit www.gamestudio.example for more information", spriteBatch);

                showBackToMainMenuButton(spriteBatch);
            }
        }
        /// <summary>
        /// Confirm prompt at (x, y) with the label plusX px right of the glyph. For keyboard play
        /// it writes "ENTER = " plus the label at that label position, in slightly larger text.
        /// </summary>
        public void showChooseButtonSmall(SpriteBatch spriteBatch, string output, int x, int y, int plusX)
        {
            if (!isPlayingWithKeyboard)
            {
                textWriter.setColor(Color.White);
                textWriter.WriteText(x, y, 0.35f, "'", spriteBatch, 1);
                textWriter.setColor(menuTextColor);
                textWriter.WriteText(x+plusX, y, 0.35f, output, spriteBatch);
            }
            else
            {
                textWriter.setColor(menuTextColor);
                textWriter.WriteText(x+plusX, y, 0.45f, "ENTER = "+output, spriteBatch);
            }
        }
        /// <summary>
        /// Larger confirm prompt at a fixed row, 510. The label starts 580 + plusX for pad play and
        /// 620 + plusX for keyboard play.
        /// </summary>
        public void showChooseButton(SpriteBatch spriteBatch, string output, int plusX)
        {
            if (!isPlayingWithKeyboard)
            {
                textWriter.setColor(Color.White);
                textWriter.WriteText(520, 510, 0.45f, "'", spriteBatch, 1);
                textWriter.setColor(menuTextColor);
                textWriter.WriteText(580 + plusX, 510, 0.45f, output, spriteBatch);
            }
            else
            {
                textWriter.setColor(menuTextColor);
                textWriter.WriteText(620 + plusX, 510, 0.45f, "ENTER = " + output, spriteBatch);
            }
        }
        /// <summary>
        /// Fixed "Choose" prompt used by the options screen.
        /// </summary>
        public void showChooseButton(SpriteBatch spriteBatch)
        {
            if (!isPlayingWithKeyboard)
            {
                textWriter.setColor(Color.White);
                textWriter.WriteText(520, 497, 0.35f, "'", spriteBatch, 1);
                textWriter.setColor(menuTextColor);
                textWriter.WriteText(570, 497, 0.35f, "Choose", spriteBatch);
            }
            else
            {
                textWriter.setColor(menuTextColor);
                textWriter.WriteText(650, 510, 0.45f, "ENTER to choose", spriteBatch);
            }
        }
        /// <summary>
        /// Writes the current difficulty and its highscore-multiplier label. Keyboard play adds a
        /// SPACE hint above and moves the difficulty text 10 px left and the multiplier text 25 px
        /// right. Each difficulty label is shifted right by 0, 18, 3 or 33 px.
        /// </summary>
        public void showDifficultyButton(SpriteBatch spriteBatch)
        {
            int textXpos = 620;
            int textXpos2 = 610;

            int textYpos = 395;
            int textYpos2 = 435;
            //KEYBOARD or XBOX?
            if (!isPlayingWithKeyboard)
            {
                textWriter.setColor(Color.White);
                textWriter.WriteText(textXpos - 100, textYpos, 0.45f, "(", spriteBatch, 1);
            }
            else
            {
                textWriter.setColor(menuTextColor);
                textWriter.WriteText(textXpos + 35, textYpos - 40, 0.45f, "SPACE = change difficulty", spriteBatch);
                textXpos -= 10;
                textXpos2 += 25;
            }

            //SHOW DIFFICULTY
            textWriter.setColor(menuTextColor);
            switch (difficulty)
            {
                case GalteNix.DifficultyLevels.DIFFICULTY.EASY: textWriter.WriteText(textXpos, textYpos, 0.45f, "Difficulty: Easy", spriteBatch);
                    textWriter.WriteText(textXpos2, textYpos2, 0.3f, "Highscore Multiplier = 100%", spriteBatch);
                    break;
                case GalteNix.DifficultyLevels.DIFFICULTY.NORMAL: textWriter.WriteText(textXpos+18, textYpos, 0.45f, "Difficulty: Normal", spriteBatch);
                    textWriter.WriteText(textXpos2, textYpos2, 0.3f, "Highscore Multiplier = 125%", spriteBatch);
                    break;
                case GalteNix.DifficultyLevels.DIFFICULTY.HARD: textWriter.WriteText(textXpos+3, textYpos, 0.45f, "Difficulty: Hard", spriteBatch);
                    textWriter.WriteText(textXpos2, textYpos2, 0.3f, "Highscore Multiplier = 150%", spriteBatch);
                    break;
                case GalteNix.DifficultyLevels.DIFFICULTY.IMPOSSIBLE: textWriter.WriteText(textXpos+33, textYpos, 0.45f, "Difficulty: Impossible", spriteBatch);
                    textWriter.WriteText(textXpos2, textYpos2, 0.3f, "Highscore Multiplier = 200%", spriteBatch);
                    break;
            }
        }
        /// <summary>
        /// Trial exit screen: a full-screen texture, the upsell and exit lines, and two controller
        /// glyphs beside them.
        /// </summary>
        public void showExitMenu(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            spriteBatch.Draw(exitMenuTexture, Vector2.Zero, Color.White);
            spriteBatch.End();

            textWriter.setColor(Color.White);
            textWriter.WriteText(585, 200, 0.6f, "Press       to buy", spriteBatch);
            textWriter.WriteText(585, 250, 0.6f, "the full version", spriteBatch);
            textWriter.WriteText(595, 300, 0.6f, "and get thousands", spriteBatch);
            textWriter.WriteText(585, 350, 0.6f, "of random", spriteBatch);
            textWriter.WriteText(585, 400, 0.6f, "generated levels", spriteBatch);
            textWriter.WriteText(585, 510, 0.6f, "Exit Game", spriteBatch);
            textWriter.setColor(Color.White);
            textWriter.WriteText(575, 200, 0.5f, "(", spriteBatch, 1);
            textWriter.WriteText(575, 480, 0.5f, "#", spriteBatch, 1);
        }
    }
}
