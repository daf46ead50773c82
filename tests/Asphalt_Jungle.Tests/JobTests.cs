/*
 * Tests each job of the game by playing Game1 through a GameDriver, which attaches a virtual SDL
 * pad, steps frames with 60-per-second game time and reads the game's private fields by
 * reflection. Every test builds its own driver and disposes it, and that Dispose puts the trial
 * mode back, so a test that sets the full version leaves no trace. Timings add up from the
 * driver's helpers: a Tap takes 17 frames (about 283 ms), and StartToMainMenu adds 120 more. Tests
 * that check what is saved and read at the next start create a home folder themselves, hand it to
 * two drivers in turn and delete it at the end. The last test starts the game as a process of its
 * own.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static Asphalt_Jungle.Tests.GameDriver;

namespace Asphalt_Jungle.Tests
{
    /// <summary>
    /// One test for each of the game's jobs, played on the pad through Game1 as Program starts it.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// The opening screen's blink, the 2 s loading screen, Back to the opening screen and the
        /// return after three idle minutes.
        /// </summary>
        [Fact]
        public void Start_OpeningScreenBlinks_StartLoadsTheMainMenu_BackAndThreeIdleMinutesReturn()
        {
            using GameDriver d = new GameDriver();
            // Two screenshots 50 frames (about 833 ms) apart must differ, which is how the blink
            // shows.
            Color[] shown = d.Screenshot();
            d.Frames(50);
            Assert.NotEqual(shown, d.Screenshot());
            Assert.True(Get<bool>(d.Game, "openingMenu"));

            // The tap's 17 frames start the loading timer and leave it still above zero.
            d.Tap(Button.Start);
            Assert.False(Get<bool>(d.Game, "openingMenu"));
            Assert.True(Get<double>(d.Game, "loadingTimer") > 0);
            // 17 + 110 = 127 frames, about 2.1 s, which is past the 2 s loading screen.
            d.Frames(110);
            Assert.True(Get<double>(d.Game, "loadingTimer") <= 0);
            Assert.Equal(Menu.MenuType.START_CAREER, d.Menu.getMenuType());

            // Back on the main menu goes back to the opening screen.
            d.Tap(Button.Back);
            Assert.True(Get<bool>(d.Game, "openingMenu"));

            d.Tap(Button.Start);
            Assert.True(d.Menu.getActive());
            // Frames of 1000 ms each. 179 s plus the tap's 0.28 s is 179.28 s, under three
            // minutes, so the opening screen hasn't come back yet; two more seconds make 181.28 s,
            // which is past it.
            d.Frames(179, 1000);
            Assert.False(Get<bool>(d.Game, "openingMenu"));
            d.Frames(2, 1000);
            Assert.True(Get<bool>(d.Game, "openingMenu"));
            Assert.False(d.Menu.getActive());
        }

        /// <summary>
        /// The menu's order, going down from the first entry, is taken from the other tests:
        /// highscores at 1, help 2, options 3, buy 4, badges 5, credits 6, other games 7, then
        /// exit.
        /// </summary>
        [Fact]
        public void MainMenu_UpDownMoveThePointer_BuyFullVersionOnlyInTrial_AOpens_BReturns()
        {
            using GameDriver d = new GameDriver();
            d.StartToMainMenu();
            Vector2 first = Get<Vector2>(d.Menu, "pointerPosition");

            d.Tap(Button.Down, 2);
            Assert.Equal(Menu.MenuType.HELP, Get<Menu.MenuType>(d.Menu, "activeMenuType"));
            // Two steps move the pointer 100 px down, so each entry is 50 px below the one before
            // it.
            Assert.Equal(first.Y + 100, Get<Vector2>(d.Menu, "pointerPosition").Y);
            d.Tap(Button.A);
            Assert.Equal(Menu.MenuType.HELP, d.Menu.getMenuType());
            d.Tap(Button.B);
            Assert.Equal(Menu.MenuType.START_CAREER, d.Menu.getMenuType());

            // Up lands on EXIT, the last entry, so after B the pointer is on the first entry and
            // wraps. Four more Up go back past other games, credits and badges to the buy entry.
            d.Tap(Button.Up);
            Assert.Equal(Menu.MenuType.EXIT, Get<Menu.MenuType>(d.Menu, "activeMenuType"));
            d.Tap(Button.Up, 4);
            Assert.Equal(Menu.MenuType.BUY_FULL_VERSION_MENU, Get<Menu.MenuType>(d.Menu, "activeMenuType"));

            // Outside the trial, Down and then Up from the buy entry's place lands on OPTIONS, so
            // the buy entry is passed over.
            Guide.SimulateTrialMode = false;
            d.Tap(Button.Down);
            d.Tap(Button.Up);
            Assert.Equal(Menu.MenuType.OPTIONS, Get<Menu.MenuType>(d.Menu, "activeMenuType"));

            // On the keyboard, Enter opens and Escape returns.
            d.TapKey(Keys.Enter);
            Assert.Equal(Menu.MenuType.OPTIONS, d.Menu.getMenuType());
            d.TapKey(Keys.Escape);
            Assert.Equal(Menu.MenuType.START_CAREER, d.Menu.getMenuType());
        }

        /// <summary>
        /// In the quickstart screen Y, X and the left shoulder each change one choice, and A starts
        /// level 1 with them.
        /// </summary>
        [Fact]
        public void Quickstart_YDifficulty_XCarColour_LBGraphics_AStartsTheGame()
        {
            using GameDriver d = new GameDriver();
            d.StartToMainMenu();
            d.Tap(Button.A);
            Assert.Equal(Menu.MenuType.QUICKSTART, d.Menu.getMenuType());

            d.Tap(Button.Y);
            d.Tap(Button.X);
            d.Tap(Button.LeftShoulder);
            d.Tap(Button.A);

            Assert.False(d.Menu.getActive());
            // One Y leaves the starting difficulty at NORMAL.
            Assert.Equal(GalteNix.DifficultyLevels.DIFFICULTY.NORMAL, Get<GalteNix.DifficultyLevels>(d.Level, "difficultyLevels").getStartingDifficulty());
            // Assert.Same works because the ContentManager caches each asset, so loading the same
            // name again gives back the instance the car already holds.
            Assert.Same(d.Game.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("graphics/Car/car_up_blue"), Get<Microsoft.Xna.Framework.Graphics.Texture2D>(d.Car, "carTextureUp"));
            // The left shoulder turns on the board's old graphics.
            Assert.True(Get<bool>(d.Board, "oldGraphics"));
            Assert.Equal(1, d.Level.getNrOfPlayedLevels());
        }

        /// <summary>
        /// The board is seven fields wide. Field 25 is the start field, 24 is to its left, and 18,
        /// 11 and 4 are straight above it. The cursor starts on the start field.
        /// </summary>
        [Fact]
        public void Level_CountdownTurnsStartFieldAndCar_CursorTurnsFields_CarScoresAndCrashesIntoGameOver()
        {
            using GameDriver d = new GameDriver();
            d.StartNewGame();
            Field start = d.Board.fieldArray[25];

            // A turns the field under the cursor from TOP to LEFT and B turns it back from LEFT to
            // TOP, and the car on the start field turns with it.
            d.Tap(Button.A);
            Assert.Equal(Field.FieldRotation.LEFT, Get<Field.FieldRotation>(start, "rotation"));
            Assert.Equal(Puzzle_Car.MovementType.WALKLEFT, d.Car.getRotation());
            d.Tap(Button.B);
            Assert.Equal(Field.FieldRotation.TOP, Get<Field.FieldRotation>(start, "rotation"));
            Assert.Equal(Puzzle_Car.MovementType.WALKUP, d.Car.getRotation());

            // Up moves the cursor to field 18, and the field laid there afterwards is the one
            // under the cursor.
            d.Tap(Button.Up);
            Field above = d.Lay(18, Field.FieldType.ARROW_STRAIGHT, Field.FieldRotation.RIGHT);
            d.Tap(Button.B);
            // B turns the laid field from RIGHT to DOWN, the same way it turned the start field.
            // The car's direction stays as it was, because only the start field carries the car.
            Assert.Equal(Field.FieldRotation.DOWN, Get<Field.FieldRotation>(above, "rotation"));
            Assert.Equal(Puzzle_Car.MovementType.WALKUP, d.Car.getRotation());

            // A crossing with a 250 bonus above the start field and a fountain above that, so the
            // car scores once and then crashes.
            d.Lay(18, Field.FieldType.ARROW_CROSSING, Field.FieldRotation.TOP, Field.BonusTypes.PLUS_250);
            d.Lay(11, Field.FieldType.DECO_FOUNTAIN, Field.FieldRotation.TOP);
            // 700 frames (about 11.7 s) cover the countdown, the drive and the crash.
            d.Frames(700);

            Assert.True(d.Car.isCrashed());
            Assert.True(d.Level.getGameOver());
            // The 250 bonus is part of the 300.
            Assert.Equal(300, d.Level.getScore());
            Assert.Equal(1, d.Board.getBonusCount());
            Assert.True(start.hasBeenUsed);
            Assert.True(d.Board.fieldArray[18].hasBeenUsed);
        }

        /// <summary>
        /// A path up from the start field and left along the top row, with four 250 bonuses.
        /// </summary>
        [Fact]
        public void Level_FastForwardRefillAndScoreSound_GoalReachedXCompletes_ANextLevelWithHigherGoalAndFasterTier()
        {
            using GameDriver d = new GameDriver();
            d.StartNewGame();
            float firstSpeed = d.Car.getSpeed();
            d.Lay(18, Field.FieldType.ARROW_CROSSING, Field.FieldRotation.TOP, Field.BonusTypes.PLUS_250);
            d.Lay(11, Field.FieldType.ARROW_CROSSING, Field.FieldRotation.TOP, Field.BonusTypes.PLUS_250);
            d.Lay(4, Field.FieldType.ARROW_LEFTDOWN, Field.FieldRotation.TOP);
            d.Lay(3, Field.FieldType.ARROW_CROSSING, Field.FieldRotation.TOP, Field.BonusTypes.PLUS_250);
            d.Lay(2, Field.FieldType.ARROW_CROSSING, Field.FieldRotation.TOP, Field.BonusTypes.PLUS_250);
            d.Lay(1, Field.FieldType.ARROW_STRAIGHT, Field.FieldRotation.RIGHT);

            // Y turns the sound effects off, and a second Y turns them on again.
            d.Tap(Button.Y);
            Assert.True(d.Board.getDeactivateSoundFX());
            d.Tap(Button.Y);
            Assert.False(d.Board.getDeactivateSoundFX());

            double refill = Get<double>(d.Level, "refillTimer");
            d.Frames(60);
            // At normal speed, 60 frames take 1000 ms off the refill timer.
            Assert.Equal(refill - 1000, Get<double>(d.Level, "refillTimer"), 0);
            // Fast forward takes effect from the frame after the trigger is read.
            d.Axis(RightTrigger, 1);
            // One frame so the trigger is read before the measure starts.
            d.Frames(1);
            refill = Get<double>(d.Level, "refillTimer");
            d.Frames(60);
            // With the trigger held fully, 60 frames take 2500 ms off, two and a half times the
            // normal rate.
            Assert.Equal(refill - 2500, Get<double>(d.Level, "refillTimer"), 0);

            // The start field is used up once the car has left it; the refill gives it back.
            d.Frames(140);
            Assert.True(d.Board.fieldArray[25].hasBeenUsed);
            // With the timer at zero, the next frame refills the board: the start field is free
            // again and the timer starts over at 45000 ms.
            Put(d.Level, "refillTimer", 0.0);
            d.Frames(1);
            Assert.False(d.Board.fieldArray[25].hasBeenUsed);
            Assert.Equal(45000, Get<double>(d.Level, "refillTimer"));

            // Stops on the first frame at which the points reach 1250 or the car crashes, after
            // 1000 frames at most, with fast forward still held.
            d.FramesUntil(() => d.Board.getPoints() >= 1250 || d.Car.isCrashed(), 1000);
            Assert.False(d.Car.isCrashed());
            Assert.Equal(1250, d.Board.getPoints());
            // The trigger is let go so fast forward doesn't carry on into the next level.
            d.Axis(RightTrigger, 0);
            // With the goal reached, X completes the level. A then starts level 2 with a goal of
            // 2500, and the 1250 points are carried over.
            d.Tap(Button.X);
            Assert.True(d.Level.isFinished());
            d.Tap(Button.A);
            Assert.Equal(2, d.Level.getNrOfPlayedLevels());
            Assert.Equal(2500, Get<int>(d.Level, "levelGoal"));
            Assert.Equal(1250, d.Board.getPoints());

            // The full version lets play go past level 2, where the trial stops, as the
            // end-of-trial test shows.
            Guide.SimulateTrialMode = false;
            float speed = d.Car.getSpeed();
            d.CompleteLevel();
            Assert.Equal(3, d.Level.getNrOfPlayedLevels());
            Assert.True(d.Car.getSpeed() > speed);

            // A new game starts on the first tier again.
            d.Tap(Button.Start);
            // Start pauses, Back goes to the menu, and A twice starts a new game through the
            // quickstart screen.
            d.Tap(Button.Back);
            d.Tap(Button.A, 2);
            Assert.Equal(1, d.Level.getNrOfPlayedLevels());
            // The new game's car has the first level's speed again.
            Assert.Equal(firstSpeed, d.Car.getSpeed());
        }

        /// <summary>
        /// Pausing during the countdown, resuming, and leaving from the pause.
        /// </summary>
        [Fact]
        public void Pause_StartPausesAndResumes_BackWhilePausedReturnsToTheMenuWithoutHighscore()
        {
            using GameDriver d = new GameDriver();
            d.StartNewGame();

            // While paused, 30 frames leave the car's countdown where it was. After resuming, the
            // tap's own frames run it down.
            d.Tap(Button.Start);
            Assert.True(d.Level.getPause());
            double countdown = d.Car.getStartingTimer();
            d.Frames(30);
            Assert.Equal(countdown, d.Car.getStartingTimer());
            d.Tap(Button.Start);
            Assert.False(d.Level.getPause());
            Assert.True(d.Car.getStartingTimer() < countdown);

            // Back while paused goes to the main menu. No highscore is asked for and no highscore
            // file is written.
            d.Tap(Button.Start);
            d.Tap(Button.Back);
            Assert.True(d.Menu.getActive());
            Assert.Equal(Menu.MenuType.START_CAREER, d.Menu.getMenuType());
            Assert.False(Get<bool>(d.Game, "highscoreTestRequested"));
            Assert.False(File.Exists(d.SavedFile("Asphalt Jungle Highscores", "AsphaltJungleHighscores.sav")));
        }

        /// <summary>
        /// The home is made here so that a second driver can read what the first one saved.
        /// </summary>
        [Fact]
        public void GameOver_StartEntersTheHighscoreWithTheGuideName_ElseYourResult_SavedAndReadAtTheNextStart()
        {
            string home = Directory.CreateTempSubdirectory("asphalt").FullName;
            using (GameDriver d = new GameDriver(home))
            {
                d.StartNewGame();
                // A straight field and then a plaza straight above the start field: the car passes
                // one field and crashes, with a score of 50.
                d.Lay(18, Field.FieldType.ARROW_STRAIGHT, Field.FieldRotation.TOP);
                d.Lay(11, Field.FieldType.DECO_PLAZA, Field.FieldRotation.TOP);
                d.Frames(600);
                Assert.True(d.Level.getGameOver());
                // Start at the game over opens the highscore screen with the new entry.
                d.Tap(Button.Start);

                Assert.Equal(Menu.MenuType.HIGHSCORES_MENU, d.Menu.getMenuType());
                // The table keeps 10 entries, and the 50 sits in the last place under the
                // placeholder name.
                List<Highscore.HighscoreData> table = Get<List<Highscore.HighscoreData>>(d.Highscore, "highscoreList");
                Assert.Equal(10, table.Count);
                Assert.Equal("ENTER YOUR NAME", table[9].name);
                Assert.Equal(50, table[9].score);
                Assert.True(Get<bool>(d.Highscore, "showANewHighscore"));
                // Draws the screen once while the new entry is being shown.
                d.Screenshot();

                // B leaves the highscore screen and A twice starts a new game. Its plaza straight
                // above the start field makes the car crash at once.
                d.Tap(Button.B);
                d.Tap(Button.A, 2);
                d.Lay(18, Field.FieldType.DECO_PLAZA, Field.FieldRotation.TOP);
                d.Frames(500);
                Assert.True(d.Level.getGameOver());
                d.Tap(Button.Start);
                // This result is only shown, and the table equals the one from the first game.
                Assert.True(Get<bool>(d.Highscore, "showLatestResult"));
                Assert.Equal(table, Get<List<Highscore.HighscoreData>>(d.Highscore, "highscoreList"));
            }
            // A new game in the same home reads the saved table at its start.
            using (GameDriver d = new GameDriver(home))
            {
                d.StartToMainMenu();
                List<Highscore.HighscoreData> table = Get<List<Highscore.HighscoreData>>(d.Highscore, "highscoreList");
                Assert.Equal("ENTER YOUR NAME", table[9].name);
            }
            Directory.Delete(home, true);
        }

        /// <summary>
        /// In a fresh home the table starts at 50000.
        /// </summary>
        [Fact]
        public void HighscoresScreen_ShowsTheTableBestFirst()
        {
            using GameDriver d = new GameDriver();
            d.StartToMainMenu();
            d.Tap(Button.Down);
            d.Tap(Button.A);

            Assert.Equal(Menu.MenuType.HIGHSCORES_MENU, d.Menu.getMenuType());
            List<Highscore.HighscoreData> table = Get<List<Highscore.HighscoreData>>(d.Highscore, "highscoreList");
            Assert.Equal(50000, table[0].score);
            // Compares the scores with a sorted copy of themselves. OrderByDescending is stable,
            // so equal scores don't upset the check.
            Assert.Equal(table.OrderByDescending(entry => entry.score).Select(entry => entry.score), table.Select(entry => entry.score));
            d.Screenshot();
        }

        /// <summary>
        /// The page counter runs 1, 2, 3 and then 0 after the fourth A, which page % 4 gives.
        /// </summary>
        [Fact]
        public void HowToPlay_ATurnsItsFourPages()
        {
            using GameDriver d = new GameDriver();
            d.StartToMainMenu();
            d.Tap(Button.Down, 2);
            d.Tap(Button.A);
            Assert.Equal(Menu.MenuType.HELP, d.Menu.getMenuType());

            for (int page = 1; page <= 4; page++)
            {
                d.Tap(Button.A);
                Assert.Equal(page % 4, Get<int>(d.Menu, "showHelp1"));
                d.Screenshot();
            }
        }

        /// <summary>
        /// The home is shared with the second start, which must read the saved choice.
        /// </summary>
        [Fact]
        public void Options_ForceFeedbackSavedAndReadAtTheNextStart_MusicNA_XChoosesTheDeviceAndReadsAgain()
        {
            string home = Directory.CreateTempSubdirectory("asphalt").FullName;
            using (GameDriver d = new GameDriver(home))
            {
                d.StartToMainMenu();
                d.Tap(Button.Down, 3);
                d.Tap(Button.A);
                Assert.Equal(Menu.MenuType.OPTIONS, d.Menu.getMenuType());
                // In a new home, force feedback starts on.
                Assert.True(d.Settings.getForceFeedback());
                d.Tap(Button.A);
                Assert.False(d.Settings.getForceFeedback());
                // With no music titles, Down and then A toggle force feedback back on, and the
                // last A turns it off again. Off is the value the second start must read.
                Assert.Equal(0, d.Menu.altania_xbox_music.getNrOfTitlesAvailable());
                d.Tap(Button.Down);
                d.Tap(Button.A);
                Assert.True(d.Settings.getForceFeedback());
                d.Tap(Button.A);
                d.Screenshot();
            }
            using (GameDriver d = new GameDriver(home))
            {
                d.StartToMainMenu();
                // The saved choice comes back at the next start.
                Assert.False(d.Settings.getForceFeedback());
                d.Tap(Button.Down, 3);
                d.Tap(Button.A);

                // The player chose no device, which the selector here never answers: what changes
                // now waits to be saved, and must not be written over the next device's files.
                object storageDevice = Get<object>(d.Game, "altaniaStorageDevice");
                // The selector counts as answered, with no device.
                Put(storageDevice, "device", null);
                Put(storageDevice, "selectorAnswered", true);
                // Changes made with no device, a setting and a highscore of 60000, which must not
                // end up in the files below.
                d.Tap(Button.A, 2);
                d.Menu.testHighscore("Without Device", 60000, 3, 0);

                // Another device's files: X must read them.
                string settings = d.SavedFile("Asphalt Jungle Settings", "AsphaltJungleSettings.sav");
                string highscores = d.SavedFile("Asphalt Jungle Highscores", "AsphaltJungleHighscores.sav");
                File.WriteAllText(settings, File.ReadAllText(settings).Replace("<forceFeedBack>false", "<forceFeedBack>true"));
                Highscore.HighscoreList other = new Highscore.HighscoreList();
                other.list = new List<Highscore.HighscoreData> { new Highscore.HighscoreData { name = "Other Device", score = 7 } };
                using (FileStream stream = File.Create(highscores))
                {
                    new System.Xml.Serialization.XmlSerializer(typeof(Highscore.HighscoreList)).Serialize(stream, other);
                }
                // X reads both files again. The force feedback and the single entry show that they
                // were read and not written over.
                d.Tap(Button.X);

                Assert.True(d.Settings.getForceFeedback());
                Assert.Equal("Other Device", Assert.Single(Get<List<Highscore.HighscoreData>>(d.Highscore, "highscoreList")).name);

                // Damaged files are closed again after the try to read them.
                File.WriteAllText(settings, "damaged");
                File.WriteAllText(highscores, "damaged");
                d.Tap(Button.X);
                // OpenHandles counts the links in /proc/self/fd, so zero means both files are
                // closed.
                Assert.Equal(0, OpenHandles(settings) + OpenHandles(highscores));
            }
            Directory.Delete(home, true);
        }

        /// <summary>
        /// Badges are earned only in the full version, so the trial is left before the game starts.
        /// </summary>
        [Fact]
        public void Badges_EarnedInTheFullVersionWithPopupAndSaved_BadgeScreenInTrialSaysFullVersionOnly()
        {
            using GameDriver d = new GameDriver();
            Guide.SimulateTrialMode = false;
            d.StartNewGame();
            // The car turns left with its start field and crosses three plus bonuses.
            d.Tap(Button.A);
            // Three crossings to the left of the start field, each with a 100 bonus, and a
            // fountain after them to end the drive.
            d.Lay(24, Field.FieldType.ARROW_CROSSING, Field.FieldRotation.TOP, Field.BonusTypes.PLUS_100);
            d.Lay(23, Field.FieldType.ARROW_CROSSING, Field.FieldRotation.TOP, Field.BonusTypes.PLUS_100);
            d.Lay(22, Field.FieldType.ARROW_CROSSING, Field.FieldRotation.TOP, Field.BonusTypes.PLUS_100);
            d.Lay(21, Field.FieldType.DECO_FOUNTAIN, Field.FieldRotation.TOP);
            d.Frames(800);
            // Badge 1 is earned, and its number is kept for the pop-up.
            Assert.True(d.Settings.medals.hasEarned(1));
            Assert.Equal(1, Get<int>(d.Settings.medals, "medalEarnedNr"));
            d.Screenshot();

            // Start at the game over goes on to the highscore screen, and two more frames let the
            // settings be written with the earned badge.
            d.Tap(Button.Start);
            d.Frames(2);
            string saved = File.ReadAllText(d.SavedFile("Asphalt Jungle Settings", "AsphaltJungleSettings.sav"));
            Assert.Contains("<medal_Bonus_Hunter>true</medal_Bonus_Hunter>", saved);
            Assert.Contains("<medal_Bad_Day>false</medal_Bad_Day>", saved);

            // Back in the trial, B and then Down five times with A open the badge screen.
            Guide.SimulateTrialMode = true;
            d.Tap(Button.B);
            d.Tap(Button.Down, 5);
            d.Tap(Button.A);
            Assert.Equal(Menu.MenuType.MEDALS, d.Menu.getMenuType());
            Assert.True(Get<bool>(d.Settings.medals, "showMedalMenu"));

            // Once the badge's pop-up has gone, the trial's notice stands in its place.
            d.Frames(240);
            // Row 120, column 630 of the 800-px-wide back buffer: 120 × 800 + 630 = 96630.
            int popup = 120 * 800 + 630;
            Color trialNotice = d.Screenshot()[popup];
            Guide.SimulateTrialMode = false;
            // The same pixel differs outside the trial, so the notice belongs only to the trial.
            Assert.NotEqual(trialNotice, d.Screenshot()[popup]);
            Guide.SimulateTrialMode = true;
            d.Tap(Button.B);
            Assert.False(Get<bool>(d.Settings.medals, "showMedalMenu"));
        }

        [Fact]
        public void Credits_OpenAndReturn()
        {
            using GameDriver d = new GameDriver();
            d.StartToMainMenu();
            // The sixth entry down is the credits.
            d.Tap(Button.Down, 6);
            d.Tap(Button.A);
            Assert.Equal(Menu.MenuType.CREDITS_MENU, d.Menu.getMenuType());
            d.Screenshot();
            d.Tap(Button.B);
            Assert.Equal(Menu.MenuType.START_CAREER, d.Menu.getMenuType());
        }

        [Fact]
        public void OtherGames_LeftRightMoveThePointerPastThisGame_TheBlurbFollows()
        {
            using GameDriver d = new GameDriver();
            d.StartToMainMenu();
            d.Tap(Button.Down, 7);
            d.Tap(Button.A);
            Assert.Equal(Menu.MenuType.OTHER_GAMES, d.Menu.getMenuType());
            GalteNix.OtherGames otherGames = Get<GalteNix.OtherGames>(d.Menu, "otherGames");

            // Right twice reaches ASTRO_TAXI with the pointer at (263, 147), and Left comes back
            // to ARE_YOU_FAST_ENOUGH.
            d.Tap(Button.Right, 2);
            Assert.Equal(GalteNix.OtherGames.OtherGamesNumerator.ASTRO_TAXI, Get<GalteNix.OtherGames.OtherGamesNumerator>(otherGames, "pointerNumerator"));
            Assert.Equal(new Vector2(263, 147), Get<Vector2>(otherGames, "otherGamesPointerPos"));
            d.Tap(Button.Left);
            Assert.Equal(GalteNix.OtherGames.OtherGamesNumerator.ARE_YOU_FAST_ENOUGH, Get<GalteNix.OtherGames.OtherGamesNumerator>(otherGames, "pointerNumerator"));
            d.Screenshot();
            d.Tap(Button.B);
            Assert.Equal(Menu.MenuType.START_CAREER, d.Menu.getMenuType());
        }

        [Fact]
        public void BuyFullVersion_NobodySignedInMayBuy_NotAllowedWindowClosesWithYOrB()
        {
            using GameDriver d = new GameDriver();
            d.StartToMainMenu();
            // In the trial, with nobody signed in, the buy entry opens the not-allowed window. Y
            // closes it.
            d.Tap(Button.Down, 4);
            d.Tap(Button.A);
            Assert.True(Get<bool>(d.Menu, "showNotAllowedToBuyWindowBool"));
            d.Screenshot();
            d.Tap(Button.Y);
            Assert.False(Get<bool>(d.Menu, "showNotAllowedToBuyWindowBool"));

            // The same way opens it again, and B closes it too.
            d.Tap(Button.Down, 4);
            d.Tap(Button.A);
            d.Tap(Button.B);
            Assert.False(Get<bool>(d.Menu, "showNotAllowedToBuyWindowBool"));
        }

        [Fact]
        public void EndOfTrial_PastLevelTwo_YOffersToBuy_BackGoesToTheHighscore()
        {
            using GameDriver d = new GameDriver();
            d.StartNewGame();
            // Two completed levels are the end of the trial. Two frames later the level is paused
            // in end-of-trial mode.
            d.CompleteLevel();
            d.CompleteLevel();
            d.Frames(2);
            Assert.True(d.Level.isEndOfTrialMode());
            Assert.True(d.Level.getPause());
            Color[] endOfTrial = d.Screenshot();

            // Y opens the not-allowed window, which is kept on the game here and not on the menu,
            // over the end-of-trial screen.
            d.Tap(Button.Y);
            Assert.True(Get<bool>(d.Game, "showNotAllowedToBuyWindowBool"));
            Assert.NotEqual(endOfTrial, d.Screenshot());
            d.Tap(Button.B);
            Assert.False(Get<bool>(d.Game, "showNotAllowedToBuyWindowBool"));
            // Once the window is closed, the screen is the same as before, so the window changed
            // nothing under it.
            Assert.Equal(endOfTrial, d.Screenshot());
            // Back goes on to the highscore screen.
            d.Tap(Button.Back);
            Assert.True(d.Menu.getActive());
            Assert.Equal(Menu.MenuType.HIGHSCORES_MENU, d.Menu.getMenuType());
        }

        [Fact]
        public void ExitGame_TrialShowsTheUpsellAndBackExits_FullVersionExitsAtOnce()
        {
            // In the trial, EXIT first shows the upsell, and only Back sets the exit flag.
            using (GameDriver d = new GameDriver())
            {
                d.StartToMainMenu();
                d.Tap(Button.Up);
                d.Tap(Button.A);
                Assert.Equal(Menu.MenuType.EXIT, d.Menu.getMenuType());
                Assert.False(Get<bool>(d.Game, "_shouldExit"));
                d.Screenshot();
                d.Tap(Button.Back);
                Assert.True(Get<bool>(d.Game, "_shouldExit"));
            }
            // Set after the first driver's Dispose, which turns the trial back on. The second
            // driver's Dispose turns it on again.
            Guide.SimulateTrialMode = false;
            using (GameDriver d = new GameDriver())
            {
                d.StartToMainMenu();
                d.Tap(Button.Up);
                d.Tap(Button.A);
                Assert.True(Get<bool>(d.Game, "_shouldExit"));
            }
        }

        [Fact]
        public void UnhandledException_IsWrittenToStderrTxt()
        {
            // The game runs as a process of its own, from the test assembly's copy of the game, in
            // a folder where it writes its stderr.txt.
            string folder = Directory.CreateTempSubdirectory("asphalt").FullName;
            ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(Game1).Assembly.Location) { WorkingDirectory = folder };
            // No video driver of that name: the game can't open its window.
            start.Environment["SDL_VIDEODRIVER"] = "none-here";
            // Standard error is read to its end before waiting, so the process can't block on a
            // full pipe.
            start.RedirectStandardError = true;
            using (Process game = Process.Start(start))
            {
                game.StandardError.ReadToEnd();
                game.WaitForExit();
            }
            // The failure is written to stderr.txt in the working folder, starting with "Whoops!".
            Assert.StartsWith("Whoops!", File.ReadAllText(Path.Combine(folder, "stderr.txt")));
            Directory.Delete(folder, true);
        }
    }
}
