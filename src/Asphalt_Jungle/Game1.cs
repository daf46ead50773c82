/*
 * Runs the game's top-level loop on XNA and picks one screen per frame: a blinking "Press Start"
 * opening screen, a timed loading bar, then the menu or the level, chosen by the menu's active
 * flag. Update reads the controlling player's gamepad once per frame and keeps the previous
 * frame's state, so most actions fire only on a fresh press. Once a player has pressed Start, the
 * storage device is tried for that player whenever the Guide is hidden, and its device and result
 * are handed to menu and settings. Ending a run goes through endLevelAndSearchForHighscore, which
 * may open the Guide keyboard without blocking; Update later polls that result and stores the
 * highscore entry. Draw follows the same flags as Update, and the sign-out handler can send play
 * back to the opening screen or the main menu.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using GalteNix;

namespace Asphalt_Jungle
{
    /// <summary>
    /// Keeps all top-level screen state in fields: openingMenu, loadingTimer and menu.getActive()
    /// together decide which branch Update drives and Draw renders, so the two methods must test
    /// them in the same order.
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Live collection of signed-in gamers; Update walks it to set rich presence and the
        /// sign-out handler indexes it by PlayerIndex, where an empty slot reads as null.
        /// </summary>
        private SignedInGamerCollection gamers;
        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private GalteNix.ALTANIA_XNA_TTF textWriter;
        private Menu menu;
        private Settings settings;
        private Level level;

        private bool debugMode;

        /// <summary>
        /// The pad whose input drives menus and gameplay. It starts as the pad that pressed Start
        /// and is replaced by menu.getControllingPlayer() when a new game begins.
        /// </summary>
        private PlayerIndex controllingPlayer;
        /// <summary>
        /// The pad that left the opening screen. Storage is connected for this player, and its
        /// sign-out resets everything to the opening screen.
        /// </summary>
        private PlayerIndex startUpPlayer;

        private Vector2 openingTextureVector = Vector2.Zero;
        /// <summary>
        /// While true, Update only scans the four pads for Start and Draw only shows the opening
        /// screen.
        /// </summary>
        private bool openingMenu = true;
        private bool openingBlinkSwitch = true;

        private Texture2D openingTexture;
        /// <summary>
        /// Total game time in milliseconds at the last blink toggle of the "Press Start" text.
        /// </summary>
        private double openingBlinkTimer;

        /// <summary>
        /// Handle returned by Guide.BeginShowKeyboardInput; it is polled in Update's menu branch
        /// until IsCompleted.
        /// </summary>
        IAsyncResult highscoreTestResult;
        /// <summary>
        /// True from the moment a qualifying score opens the name keyboard until the entry is
        /// stored. While true, an open Guide does not pause the level, Back cannot leave the career
        /// menu, and endLevelAndSearchForHighscore will not open a second keyboard.
        /// </summary>
        bool highscoreTestRequested;

        bool pause;

        KeyboardState previousKeyboardState;
        KeyboardState actualKeyboardState;

        /// <summary>
        /// The controlling pad's state for this frame. Update copies it to lastGamePadState before
        /// reading the new state, which gives the pressed-now, released-last-frame checks.
        /// </summary>
        GamePadState currentState;

        /// <summary>
        /// Marker value meaning no name has come back from the keyboard yet. Update compares
        /// newName against this exact string and puts it back after each stored entry, so the text
        /// must match in all three places.
        /// </summary>
        string newName = "-Eiersalat#Omelett++";
        Texture2D fontBackground;
        Texture2D loadingPic;
        Vector2 fontBackgroundPosition;
        Vector2 loadingPos = Vector2.Zero;
        GalteNix.ALTANIAStorageDevice altaniaStorageDevice;
        /// <summary>
        /// Milliseconds of loading screen left after the opening screen is left. It counts down in
        /// Update and Draw picks a bar frame from it. Nothing here resets it, so the loading screen
        /// shows only after the first Start.
        /// </summary>
        double loadingTimer = 2000;
        Texture2D endOfTrialTexture;
        /// <summary>
        /// Set when Y is pressed on the trial-end screen by a player who may not buy. While set,
        /// Update only handles Y (open sign-in) and B (close), and Draw shows the menu's refusal
        /// window.
        /// </summary>
        bool showNotAllowedToBuyWindowBool;
        /// <summary>
        /// Five loading-bar frames. Draw indexes them 0 to 4 for the fill stages, so the load order
        /// in Initialize sets which frame shows when.
        /// </summary>
        List<Texture2D> loadingTextureList;
        Vector2 loadingTexturePos = Vector2.Zero;

        /// <summary>
        /// Creates the storage helper and menu, then asks for an 800x600 full-screen back buffer.
        /// No graphics device exists yet, so content loading waits for Initialize and LoadContent.
        /// </summary>
        public Game1()
        {

            Window.Title = "Asphalt Jungle Version 26.08.10";

            debugMode = false;

            this.altaniaStorageDevice = new ALTANIAStorageDevice();
            this.altaniaStorageDevice.Initialize(this);

            this.menu = new Menu();
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 800;
            graphics.PreferredBackBufferHeight = 600;
            graphics.IsFullScreen = true;
            Content.RootDirectory = "Content";

            // Guide, Gamer.SignedInGamers and the SignedIn/SignedOut events used below depend on
            // this gamer services component being registered.
            this.Components.Add(new GamerServicesComponent(this));
        }

        /// <summary>
        /// Draws the opening picture and the "Press Start" prompt. A white copy at y 377 appears
        /// only in the visible blink phase, while a tomato copy at y 380 is always drawn, so the
        /// prompt alternates between a two-tone look and a single colour. The writer's colour is
        /// left at LightGreen afterwards.
        /// </summary>
        public void showOpeningMenu(GameTime gameTime)
        {
            this.spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            this.spriteBatch.Draw(this.openingTexture, this.openingTextureVector, Color.White);
            this.spriteBatch.End();

            // Toggles once more than 800 ms have passed since the last toggle. Example: last
            // toggle at 1000 ms, now 1801 ms, 1000 - 1801 = -801 < -800, so the phase flips and
            // the timer becomes 1801.
            if ((this.openingBlinkTimer - gameTime.TotalGameTime.TotalMilliseconds) < -800)
            {
                this.openingBlinkTimer = gameTime.TotalGameTime.TotalMilliseconds;
                this.openingBlinkSwitch = !this.openingBlinkSwitch;
            }
            if (this.openingBlinkSwitch == true)
            {
                this.textWriter.setColor(Color.White);
                this.textWriter.WriteText(392, 377,1.5f, "Press Start", spriteBatch, 1);
            }
            this.textWriter.setColor(Color.Tomato);
            this.textWriter.WriteText(392, 380, 1.5f, "Press Start", spriteBatch, 1);
            this.textWriter.setColor(Color.LightGreen);
        }

        public void setDebugMode(bool d)
        {
            debugMode = d;
        }

        /// <summary>
        /// base.Initialize runs first because XNA calls LoadContent from it, so spriteBatch and the
        /// opening texture exist before anything else here. Settings is created empty here and is
        /// only initialised later, once a storage device connects in Update.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // Only sign-out is acted on. It can reset the screen state at any point in a run.
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);

            // Fonts are registered in order, and WriteText's last argument selects one by that
            // order: 0 the base font, 1 the menu font, 2 the controller sprite font.
            this.textWriter = new ALTANIA_XNA_TTF();
            this.textWriter.Initialize(this, "Font1");
            this.textWriter.addFont("MenuFont");
            this.textWriter.addFont("xboxControllerSpriteFont");

            this.settings = new Settings();

            // The menu gets half the viewport width, e.g. 400 for an 800-pixel viewport.
            this.menu.Initialize(this, this.graphics.GraphicsDevice.Viewport.Width/2);

            this.level = new Level();
            this.level.Initialize(this);

            // Both menu and level get this first Settings instance now. They get it again after
            // storage connects and settings.Initialize has run.
            this.menu.setSettings(settings);
            this.level.setSettings(settings);

            setDebugMode(debugMode);
            this.gamers = Gamer.SignedInGamers;

            this.fontBackground = this.Content.Load<Texture2D>("graphics/font_background");
            this.fontBackgroundPosition.X = 200;
            this.fontBackgroundPosition.Y = 150;

            this.endOfTrialTexture = this.Content.Load<Texture2D>("graphics/background_endOfTrial");
            


            this.loadingPic = this.Content.Load<Texture2D>("graphics/loading");
            // Order matters: index 0 is the 20% frame and index 4 the 100% frame, as Draw expects.
            this.loadingTextureList = new List<Texture2D>();
            this.loadingTextureList.Add(this.Content.Load<Texture2D>("graphics/loading_20"));
            this.loadingTextureList.Add(this.Content.Load<Texture2D>("graphics/loading_40"));
            this.loadingTextureList.Add(this.Content.Load<Texture2D>("graphics/loading_60"));
            this.loadingTextureList.Add(this.Content.Load<Texture2D>("graphics/loading_80"));
            this.loadingTextureList.Add(this.Content.Load<Texture2D>("graphics/loading_100"));
            this.loadingTexturePos.X = 125;
            this.loadingTexturePos.Y = 385;
        }

        /// <summary>
        /// Called from base.Initialize, before the rest of Initialize runs.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            this.openingTexture = Content.Load<Texture2D>("graphics/opening");
        }

        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Each frame it first handles input that works on any screen (music skip, next level,
        /// Guide pause, trial-end purchase), then either waits for Start on the opening screen or
        /// runs storage, menu and level logic. The trial-end prompt can return early and skip the
        /// rest of the frame.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // The old state must be saved before the new read, or the edge checks below could
            // never see a release followed by a press.
            GamePadState lastGamePadState = currentState;
            currentState = GamePad.GetState(controllingPlayer);

            base.Update(gameTime);
            this.settings.Update(gameTime);

            this.menu.altania_xbox_music.Update(gameTime);

            // The music helper's permission mirrors the random-music setting every frame, so a
            // change in settings takes effect on the next frame.
            if (settings.getRandomMusicBool())
            {
                this.menu.altania_xbox_music.setGameIsAllowedToPlayMusic(true);
            }
            else
            {
                this.menu.altania_xbox_music.setGameIsAllowedToPlayMusic(false);
            }

            // Right shoulder skips to a new random song on a fresh press, whatever screen is
            // showing, but not while the Guide is open.
            if (Guide.IsVisible == false)
            {
                if (this.currentState.Buttons.RightShoulder == ButtonState.Pressed)
                {
                    if (lastGamePadState.Buttons.RightShoulder == ButtonState.Released)
                    {
                        this.menu.altania_xbox_music.playNewRandomSongEvenIfAlreadyPlaying();
                    }
                }
            }

            // A starts the next level on a fresh press. This depends only on level.isFinished(),
            // not on whether the menu is up.
            if (Guide.IsVisible == false)
            {
                if (this.currentState.Buttons.A == ButtonState.Pressed)
                {
                    if (lastGamePadState.Buttons.A == ButtonState.Released && this.level.isFinished() == true)
                    {
                        this.level.startNextLevel();
                    }
                }
            }
            // An open Guide pauses the level, except when the Guide is the highscore keyboard or
            // the highscores menu is showing.
            if (Guide.IsVisible == true && this.highscoreTestRequested == false)
            {
                if (this.menu.getMenuType() != Menu.MenuType.HIGHSCORES_MENU)
                {
                    this.pause = true;
                    this.level.setPause(this.pause);
                }
            }
            // Rumble is stopped every frame the Guide is open or the game is paused.
            if (Guide.IsVisible == true || this.pause == true)
            {
                GamePad.SetVibration(this.controllingPlayer, 0, 0);
            }
            // Trial-end screen during play: the level stays paused and Y either opens the
            // Marketplace or, for a player who may not buy, shows the refusal window.
            if (Guide.IsTrialMode == true && this.level.isEndOfTrialMode() == true && this.menu.getActive() == false)
            {
                this.pause = true;
                this.level.setPause(this.pause);
                if (this.showNotAllowedToBuyWindowBool == true)
                {
                    if (this.currentState.Buttons.Y == ButtonState.Pressed)
                    {
                        if (lastGamePadState.Buttons.Y == ButtonState.Released)
                        {
                            // One sign-in pane, with local profiles allowed. The refusal window
                            // closes so the player can try Y again after signing in.
                            Guide.ShowSignIn(1, false);
                            this.showNotAllowedToBuyWindowBool = false;
                        }
                    }
                    if (this.currentState.Buttons.B == ButtonState.Pressed)
                    {
                        if (lastGamePadState.Buttons.B == ButtonState.Released)
                        {
                            this.showNotAllowedToBuyWindowBool = false;
                        }
                    }
                    // Ends the frame early, so menu, storage and level logic wait until the
                    // refusal window is closed.
                    return;
                }
                else
                {
                    if (this.currentState.Buttons.Y == ButtonState.Pressed)
                    {
                        if (lastGamePadState.Buttons.Y == ButtonState.Released)
                        {
                            // A null entry means nobody is signed in on this pad, and that is
                            // treated like lacking the purchase privilege.
                            if (Gamer.SignedInGamers[this.controllingPlayer] != null &&
                                Gamer.SignedInGamers[this.controllingPlayer].Privileges.AllowPurchaseContent == true)
                            {
                                Guide.ShowMarketplace(this.controllingPlayer);
                            }
                            else{
                                this.showNotAllowedToBuyWindowBool = true;
                            }
                        }
                    }
                }
                
            }

            if (this.openingMenu == true)
            {
                // Pads are checked from One to Four, so if several hold Start in the same frame
                // the lowest index becomes the controlling and startup player. A held Start
                // counts; no previous-frame check is made here.
                for (PlayerIndex player = PlayerIndex.One; player <= PlayerIndex.Four; player++)
                {
                    GamePadState state = GamePad.GetState(player);
                    if (state.Buttons.Start == ButtonState.Pressed)
                    {
                        this.openingMenu = false;
                        this.controllingPlayer = player;
                        this.startUpPlayer = player;
                        this.menu.setControllingPlayer(this.controllingPlayer);
                        menu.setActive(true);
                        break;
                    }
                }
            }
            else
            {
                // Counts down only while not negative. At 60 frames per second (about 16.7 ms
                // each), 2000 ms is used up in about 120 frames.
                if (this.loadingTimer >= 0)
                {
                    this.loadingTimer -= gameTime.ElapsedGameTime.TotalMilliseconds;
                }
                // The storage helper's saving-disabled state is copied to settings and menu every
                // frame, so both follow it when it changes.
                if (this.altaniaStorageDevice.getSavingDisabledBool() == true)
                {
                    this.settings.setSavingDisabledBool(true);
                    this.menu.setSavingDisabledBool(true);
                }
                else
                {
                    this.settings.setSavingDisabledBool(false);
                    this.menu.setSavingDisabledBool(false);
                }

                if (Guide.IsVisible == false)
                {
                    // Tried only while the Guide is hidden. When it reports a connection, menu and
                    // settings get the device and result, highscores and settings are set up, and
                    // the settings object is passed to menu and level again.
                    if (this.altaniaStorageDevice.tryToConnectStorageDevice(this.startUpPlayer) == true)
                    {
                        this.menu.setDeviceAndResult(this.altaniaStorageDevice.getDevice(), this.altaniaStorageDevice.getResult());
                        this.settings.setDeviceAndResult(this.altaniaStorageDevice.getDevice(), this.altaniaStorageDevice.getResult());
                        this.menu.initializeHighscore();

                        this.settings.Initialize(this);

                        this.menu.setSettings(settings);
                        this.level.setSettings(settings);
                        // After a disconnection the saved highscores and settings are read again
                        // from the newly connected device. The flag is cleared so this reload
                        // happens once per reconnection.
                        if (this.altaniaStorageDevice.getStorageDeviceWasDisconnected() == true)
                        {
                            this.menu.loadHighscores();

                            this.settings.load();
                            this.altaniaStorageDevice.setStorageDeviceWasDisconnected(false);
                        }
                    }
                }
                // The menu updates every frame after the opening screen, during the loading screen
                // and during play as well.
                menu.Update(gameTime);
                // Menu and level logic start only once the loading countdown has reached zero or
                // below.
                if (this.loadingTimer <= 0)
                {
                    if (menu.getActive() == true)
                    {
                        for (int i = 0; i < gamers.Count; i++)
                        {
                            if (gamers[i] != null)
                            {
                                gamers[i].Presence.PresenceMode = GamerPresenceMode.AtMenu;
                            }
                        }
                        GamePad.SetVibration(this.controllingPlayer, 0, 0);

                        // Polls the keyboard dialog started by endLevelAndSearchForHighscore.
                        // EndShowKeyboardInput is called only while newName still holds the
                        // marker, so a name is taken from the result at most once.
                        if (highscoreTestRequested == true)
                        {
                            if (highscoreTestResult.IsCompleted == true)
                            {
                                try
                                {
                                    if (this.newName.Equals("-Eiersalat#Omelett++") == true)
                                    {
                                        newName = Guide.EndShowKeyboardInput(highscoreTestResult);
                                    }
                                }
                                catch
                                {
                                    if (gamers[controllingPlayer] != null)
                                    {
                                        menu.testHighscore(gamers[controllingPlayer].Gamertag, level.getScore(),
                                            level.getNrOfPlayedLevels(), (int)this.menu.getDifficultySettings());
                                    }
                                    else
                                    {
                                        menu.testHighscore("Guest", level.getScore(), level.getNrOfPlayedLevels(),
                                            (int)this.menu.getDifficultySettings());
                                    }

                                    this.highscoreTestRequested = false;
                                    this.newName = "-Eiersalat#Omelett++";
                                }
                                // The entry is stored only once the Guide has closed. While it is
                                // still up, the returned name waits in newName and this check
                                // repeats on later frames. A failed dialog was stored above.
                                if (Guide.IsVisible == false && this.highscoreTestRequested == true)
                                {
                                    menu.testHighscore(newName, level.getScore(), level.getNrOfPlayedLevels(),
                                        (int)this.menu.getDifficultySettings());
                                    this.highscoreTestRequested = false;
                                    this.newName = "-Eiersalat#Omelett++";
                                }
                            }
                        }

                        // Showing the menu always clears the pause flag, so a run entered from the
                        // menu starts unpaused.
                        pause = false;

                        // Back on the career start menu, with no name entry pending, returns to
                        // the opening screen.
                        if (currentState.Buttons.Back == ButtonState.Pressed)
                        {
                            if (lastGamePadState.Buttons.Back == ButtonState.Released)
                            {
                                if (this.highscoreTestRequested == false &&
                                    this.menu.getMenuType() == Menu.MenuType.START_CAREER)
                                {
                                    this.openingMenu = true;
                                    menu.setActive(false);
                                }
                            }
                        }

                        if (this.menu.getStorageDeviceDisconnectedCommand() == true)
                        {
                            this.altaniaStorageDevice.storageDeviceDisconnected();
                        }

                        // After 180000 ms (3 minutes) without input in the menu, it goes back to
                        // the opening screen and the main menu.
                        if (this.menu.getTimePassedWithoutInput() > 180000)
                        {
                            this.openingMenu = true;
                            menu.setActive(false);
                            this.menu.returnToMainMenu();
                            this.pause = false;
                        }
                    }
                    else
                    {
                        // A disconnected controlling pad pauses an unfinished level. Unpausing is
                        // left to the Start button.
                        if (currentState.IsConnected == false)
                        {
                            if (level.isFinished() == false)
                            {
                                this.pause = true;
                                this.level.setPause(this.pause);
                            }
                        }
                        // resetNewGame is called first so this handoff runs once per new game. It
                        // applies the chosen difficulty, resets the level, and takes the pad and
                        // keyboard choice from the menu.
                        if (menu.isNewGame() == true)
                        {
                            this.menu.resetNewGame();
                            this.pause = false;
                            this.level.setStartingDifficulty(menu.getDifficultySettings());
                            this.level.reset();
                            this.level.setPause(false);
                            this.controllingPlayer = this.menu.getControllingPlayer();
                            this.level.setControllingPlayer(this.controllingPlayer);
                            this.level.setIsPlayingWithKeyboard(this.menu.getIsPlayingWithKeyboard());
                        }

                        // Rich presence reads Paused or SinglePlayer for every signed-in gamer,
                        // following the pause flag.
                        for (int i = 0; i < gamers.Count; i++)
                        {
                            if (gamers[i] != null)
                            {
                                if (pause == true)
                                {
                                    gamers[i].Presence.PresenceMode = GamerPresenceMode.Paused;
                                }
                                else
                                {
                                    gamers[i].Presence.PresenceMode = GamerPresenceMode.SinglePlayer;
                                }
                            }
                        }

                        // Start on a fresh press: at game over it ends the run and checks for a
                        // highscore; otherwise it toggles pause, unless the level is finished.
                        if (Guide.IsVisible == false)
                        {
                            if (currentState.Buttons.Start == ButtonState.Pressed)
                            {
                                if (lastGamePadState.Buttons.Start == ButtonState.Released)
                                {
                                    if (level.getGameOver() == true)
                                    {
                                        endLevelAndSearchForHighscore();
                                    }
                                    else if (level.isFinished() == false)
                                    {
                                        this.pause = !this.pause;
                                        this.level.setPause(this.pause);
                                    }
                                }
                            }
                        }
                        if (Guide.IsVisible == false)
                        {
                            if (currentState.Buttons.Back == ButtonState.Pressed)
                            {
                                if (lastGamePadState.Buttons.Back == ButtonState.Released)
                                {
                                    // && binds tighter than ||, so this reads (paused and game
                                    // over) or end of trial. At the trial end, Back ends the run
                                    // even when not paused.
                                    if (this.pause == true && (this.level.getGameOver() == true) || level.isEndOfTrialMode())
                                    {
                                        this.pause = false;
                                        this.endLevelAndSearchForHighscore();
                                    }
                                    else if (this.pause == true)
                                    {
                                        menu.setActive(true);
                                        this.menu.returnToMainMenu();
                                    }
                                }
                            }
                        }

                        // The level updates every frame in this branch, including while paused; it
                        // was told about the pause through setPause.
                        level.Update(gameTime);
                    }
                }
            }
        }

        /// <summary>
        /// Ends the current run and switches to the highscores menu. If the score qualifies, it
        /// opens the Guide keyboard without blocking, prefilled with the gamertag or a placeholder,
        /// and sets highscoreTestRequested so Update can store the name later. A score that does
        /// not qualify is passed on at once with an empty name and difficulty 0. The guard stops a
        /// second keyboard from opening while one is pending.
        /// </summary>
        public void endLevelAndSearchForHighscore()
        {

            if (this.highscoreTestRequested == false)
            {
                if (menu.testHighscore(level.getScore()) == true)
                {
                    this.highscoreTestRequested = true;
                    if (Gamer.SignedInGamers[controllingPlayer] != null)
                    {
                        this.highscoreTestResult = Guide.BeginShowKeyboardInput(controllingPlayer,
                        "You reached a new Highscore: ", "Type your Name: (max. 16 Characters)",
                        Gamer.SignedInGamers[controllingPlayer].Gamertag, null, null);
                    }
                    else
                    {
                        this.highscoreTestResult = Guide.BeginShowKeyboardInput(controllingPlayer,
                        "You reached a new Highscore: ", "Type your Name: (max. 16 Characters)",
                        "ENTER YOUR NAME", null, null);
                    }
                }
                else
                {
                    menu.testHighscore("", level.getScore(), level.getNrOfPlayedLevels(), 
                        0);
                }
            }
            menu.setActive(true);
            menu.resetNewGame();
            menu.setMenuType(Menu.MenuType.HIGHSCORES_MENU);
        }

        /// <summary>
        /// Clears to black, lets components draw, then draws in the same order of state as Update:
        /// opening screen, loading bar, menu, or level with pause and trial overlays and the
        /// settings layer on top.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {

            GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);

            if (openingMenu == true)
            {
                this.showOpeningMenu(gameTime);
            }
            else
            {
                // Bar frame by time left: 800 ms or more shows index 0; 600–800 index 1; 400–600
                // index 2; 200–400 index 3; under 200 index 4. Starting from 2000 ms, the first
                // frame stays for 1200 ms and each later frame for 200 ms.
                if (this.loadingTimer > 0)
                {                   
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    this.spriteBatch.Draw(this.loadingPic, this.loadingPos, Color.White);

                    if (this.loadingTimer < 200)
                    {
                        spriteBatch.Draw(this.loadingTextureList[4], this.loadingTexturePos, Color.White);
                    }
                    if (this.loadingTimer >= 200 && this.loadingTimer < 400)
                    {
                        spriteBatch.Draw(this.loadingTextureList[3], this.loadingTexturePos, Color.White);
                    }
                    if (this.loadingTimer >= 400 && this.loadingTimer < 600)
                    {
                        spriteBatch.Draw(this.loadingTextureList[2], this.loadingTexturePos, Color.White);
                    }
                    if (this.loadingTimer >= 600 && this.loadingTimer < 800)
                    {
                        spriteBatch.Draw(this.loadingTextureList[1], this.loadingTexturePos, Color.White);
                    }
                    if (this.loadingTimer >= 800)
                    {
                        spriteBatch.Draw(this.loadingTextureList[0], this.loadingTexturePos, Color.White);
                    }
                        spriteBatch.End();
                }
                else
                {
                    if (menu.getActive() == true)
                    {
                        // Settings is drawn before the menu, so the menu appears above it.
                        this.settings.Draw(spriteBatch);
                        this.menu.Draw(spriteBatch);
                    }
                    else
                    {
                        level.Draw(spriteBatch);

                        // The pause panel is skipped on the trial-end screen, which draws its own
                        // overlay below.
                        if (pause == true && level.isEndOfTrialMode() == false)
                        {
                            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                            this.spriteBatch.Draw(this.fontBackground, this.fontBackgroundPosition, Color.White);

                            spriteBatch.End();
                            this.textWriter.setColor(Color.White);
                            this.textWriter.WriteText(400, 200,0.5f, "GAME PAUSED", spriteBatch, 1);
                            if (this.menu.getIsPlayingWithKeyboard() == false)
                            {
                                // The spaces in these lines leave a gap for a controller glyph,
                                // drawn separately in font 2 at a nearby x position.
                                this.textWriter.WriteText(400, 280, 0.5f, "PRESS       TO CONTINUE", spriteBatch, 1);
                                this.textWriter.WriteText(350, 280, 0.5f, "%", spriteBatch, 2);

                                this.textWriter.WriteText(400, 370, 0.45f, "PRESS        TO RETURN TO MENU", spriteBatch, 1);
                                this.textWriter.WriteText(310, 370, 0.5f, "#", spriteBatch, 2);
                                this.textWriter.WriteText(400, 400, 0.45f, "(You will not achieve a highscore)", spriteBatch, 1);

                            }
                            else
                            {
                                // In keyboard play, the same prompts name keys in plain text
                                // instead of using glyphs.
                                this.textWriter.WriteText(400, 280, 0.5f, "PRESS ESCAPE TO CONTINUE", spriteBatch, 1);
                                this.textWriter.WriteText(400, 370, 0.45f, "PRESS ENTER TO RETURN TO MENU", spriteBatch, 1);
                                this.textWriter.WriteText(400, 400, 0.45f, "(You will not achieve a highscore)", spriteBatch, 1);
                            }
                        }

                        if (Guide.IsTrialMode == true && level.isEndOfTrialMode() == true)
                        {
                            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                            this.spriteBatch.Draw(this.endOfTrialTexture, Vector2.Zero, Color.White);

                            spriteBatch.End();
                            this.textWriter.setColor(Color.White);
                            this.textWriter.WriteText(350, 75, 0.5f, "You have reached the end of the trial version", spriteBatch, 1);
                            // The gaps in "Press       to buy" and before "Return to menu" are
                            // filled by the glyphs drawn in font 2 below.
                            this.textWriter.WriteText(585, 200, 0.6f, "Press       to buy", spriteBatch, 1);
                            this.textWriter.WriteText(585, 250, 0.6f, "the full version", spriteBatch, 1);
                            this.textWriter.WriteText(595, 300, 0.6f, "and get thousands", spriteBatch, 1);
                            this.textWriter.WriteText(585, 350, 0.6f, "of random", spriteBatch, 1);
                            this.textWriter.WriteText(585, 400, 0.6f, "generated levels", spriteBatch, 1);
                            this.textWriter.WriteText(585, 510, 0.6f, "Return to menu", spriteBatch, 1);
                            this.textWriter.setColor(Color.White);
                            this.textWriter.WriteText(575, 200, 0.5f, "(", spriteBatch, 2);
                            this.textWriter.WriteText(575, 480, 0.5f, "#", spriteBatch, 2);
                            if (this.showNotAllowedToBuyWindowBool == true)
                            {
                                this.menu.showNotAllowedToBuyWindow(spriteBatch);
                            }
                        }
                        // In play, settings is drawn after the level and its overlays, so it
                        // appears on top of them.
                        this.settings.Draw(spriteBatch);
                    }
                    // Debug label showing whether the Guide reports trial mode, drawn on top of
                    // the menu or level.
                    if (debugMode == true)
                    {
                        if (Guide.IsTrialMode == true)
                        {
                            this.textWriter.WriteText(100, 100, "Trial Mode", spriteBatch, 0);
                        }
                        else
                        {
                            this.textWriter.WriteText(100, 100, "Full Version", spriteBatch, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sign-in needs no handling here; Update reads the signed-in gamers directly each frame.
        /// </summary>
        void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
        }

        /// <summary>
        /// Checks the gamer collection rather than the event arguments. If the startup player is
        /// gone, it returns to the opening screen and tells the storage helper; if only a different
        /// controlling player is gone, it goes to the main menu and keeps the storage connection.
        /// </summary>
        void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            if (this.gamers[this.startUpPlayer]== null)
            {
                this.openingMenu = true;
                menu.setActive(false);
                this.menu.returnToMainMenu();
                this.pause = false;
                this.altaniaStorageDevice.playerDisconnected();
            }
            else if (this.gamers[this.controllingPlayer] == null)
            {
                menu.setActive(true);
                this.menu.returnToMainMenu();
                this.pause = false;
            }
        }
    }
}
