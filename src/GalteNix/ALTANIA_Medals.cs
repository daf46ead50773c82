/*
 * Tracks eight badges, works out from end-of-game statistics which ones are newly earned, and
 * draws both a timed pop-up for the latest badge and a full badge menu. Initialize loads the
 * textures, text writer and sound, then builds the badge list and a parallel list of menu
 * positions, so index i in both refers to the same badge. Badges are structs held in a List, so
 * every change copies an entry out, edits it and writes it back. testForNewMedals calls
 * newMedalEarned for each unearned badge whose condition holds; that makes the badge the pop-up
 * subject, with a timestamp Update uses to hide it after 3500 ms. In trial mode no badge is
 * awarded and the menu shows a notice over it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace GalteNix
{
    public class ALTANIA_Medals
    {
        private Game myGame;
        private ALTANIA_XNA_TTF textWriter;
        private Asphalt_Jungle.SoundFx soundFx;

        private Vector2 medalPos = Vector2.Zero;
        private Vector2 medalInMedalPopupPos = Vector2.Zero;

        /// <summary>
        /// Value type: reading medal_List[i] yields a copy, so the setters only take effect once
        /// the edited copy is stored back into the list.
        /// </summary>
        public struct Medal
        {
            public string name;
            public string description;
            public bool earned;
            public Texture2D texture;
            /// <summary>
            /// x coordinate where the menu writes the badge's name and description.
            /// </summary>
            public int medalDescriptionPos;

            public void setName(string n)
            {
                name = n;
            }

            public void setEarned(bool b)
            {
                earned = b;
            }

            public void setTexture(Texture2D t)
            {
                texture = t;
            }

            public void setDescription(string d)
            {
                description = d;
            }

            public void setDescriptionPos(int x)
            {
                medalDescriptionPos = x;
            }
        }

        /// <summary>
        /// Index of the badge shown in the pop-up, or -1 for none. medalEarnedTime is the total
        /// game time in ms when it was set, and the pop-up lasts medalShowTime ms.
        /// </summary>
        private int medalEarnedNr = -1;
        private double medalEarnedTime;
        private double medalShowTime = 3500;

        private bool showMedalMenu;

        // Texturen
        private Texture2D background;
        private Texture2D dummyMedal;
        private Texture2D medalPopup;
        /// <summary>
        /// Icon position of each badge in the menu, kept in the same order as medal_List.
        /// </summary>
        private List<Vector2> medalMenuPos;

        /// <summary>
        /// Set on each award and cleared by the first gotANewMedalInTheLastGame call after it.
        /// </summary>
        private bool earnedANewMedal = false;

        // Liste mit Medaillen
        private List<Medal> medal_List;

        /// <summary>
        /// Must run before the other members, since they index the lists it creates. The pop-up
        /// frame sits at (200,65), with the badge icon inset 5 px at (205,70).
        /// </summary>
        public void Initialize(Game g)
        {
            this.myGame = g;

            medal_List = new List<Medal>();
            background = myGame.Content.Load<Texture2D>("graphics/medals/background_medals");
            dummyMedal = myGame.Content.Load<Texture2D>("graphics/medals/dummyMedal");
            medalPopup = myGame.Content.Load<Texture2D>("graphics/medals/medal_popup");

            medalMenuPos = new List<Vector2>();

            medalPos.X = 200;
            medalPos.Y = 65;

            medalInMedalPopupPos.X = 205;
            medalInMedalPopupPos.Y = 70;

            textWriter = new ALTANIA_XNA_TTF();
            textWriter.Initialize(myGame, "MenuFont");

            soundFx = new Asphalt_Jungle.SoundFx();
            soundFx.Initialize(myGame);

            initMedals();
        }

        /// <summary>
        /// Reuses one struct variable for all eight entries; Add stores a copy, so later setter
        /// calls do not change earlier entries. Indices 0 to 7 here are the numbers
        /// testForNewMedals and loadMedal use. Icons sit at x 100, in rows 58 px apart starting at
        /// y 70.
        /// </summary>
        public void initMedals()
        {
            Medal m = new Medal();

            m.setName("Highscore Hero");
            m.setDescription(" - Score more than 100000 Points");
            m.setDescriptionPos(390);
            m.setEarned(false);
            m.setTexture(myGame.Content.Load<Texture2D>("graphics/medals/medal_highscoreHero"));
            medal_List.Add(m);
            medalMenuPos.Add(new Vector2(100, 70));

            m.setName("Bonus Hunter");
            m.setDescription(" - Collect 3 bonus fields in a single level");
            m.setDescriptionPos(415);
            m.setEarned(false);
            m.setTexture(myGame.Content.Load<Texture2D>("graphics/medals/medal_bonusHunter"));
            medal_List.Add(m);
            medalMenuPos.Add(new Vector2(100, 128));

            m.setName("Bad Day");
            m.setDescription(" - Collect 3 negative point fields in a single level");
            m.setDescriptionPos(430);
            m.setEarned(false);
            m.setTexture(myGame.Content.Load<Texture2D>("graphics/medals/medal_badDay"));
            medal_List.Add(m);
            medalMenuPos.Add(new Vector2(100, 186));

            m.setName("Time Bandit");
            m.setDescription(" - Survive a level for more than 5 minutes");
            m.setDescriptionPos(418);
            m.setEarned(false);
            m.setTexture(myGame.Content.Load<Texture2D>("graphics/medals/medal_timeBandit"));
            medal_List.Add(m);
            medalMenuPos.Add(new Vector2(100, 244));

            m.setName("Hard Time");
            m.setDescription(" - Play 3 minutes in a level on hard or higher");
            m.setDescriptionPos(425);
            m.setEarned(false);
            m.setTexture(myGame.Content.Load<Texture2D>("graphics/medals/medal_hardTime"));
            medal_List.Add(m);
            medalMenuPos.Add(new Vector2(100, 302));

            m.setName("Asphalt Hero");
            m.setDescription(" - Reach level 10");
            m.setDescriptionPos(305);
            m.setEarned(false);
            m.setTexture(myGame.Content.Load<Texture2D>("graphics/medals/medal_aphaltHero"));
            medal_List.Add(m);
            medalMenuPos.Add(new Vector2(100, 360));

            m.setName("Hard Jungle");
            m.setDescription(" - Reach level 15 on at least hard difficulty");
            m.setDescriptionPos(420);
            m.setEarned(false);
            m.setTexture(myGame.Content.Load<Texture2D>("graphics/medals/medal_hardJungle"));
            medal_List.Add(m);
            medalMenuPos.Add(new Vector2(100, 418));

            m.setName("Asphaltaholic");
            m.setDescription(" - Reach level 25");
            m.setDescriptionPos(305);
            m.setEarned(false);
            m.setTexture(myGame.Content.Load<Texture2D>("graphics/medals/medal_asphaltaHolic"));
            medal_List.Add(m);
            medalMenuPos.Add(new Vector2(100, 476));
        }

        /// <summary>
        /// Sets a badge's earned flag directly, without the trial check, sound or pop-up of
        /// newMedalEarned. nr must be 0 to 7, or the list indexer throws.
        /// </summary>
        public void loadMedal(int nr, bool b)
        {
            Medal m = medal_List[nr];
            m.setEarned(b);
            medal_List[nr] = m;
        }

        /// <summary>
        /// Numbers at or above the list count return false instead of reaching the indexer.
        /// </summary>
        public Boolean hasEarned(int medalNr)
        {
            if (medalNr >= medal_List.Count)
                return false;

            if (medal_List[medalNr].earned == true) { return true; }

            return false;
        }

        /// <summary>
        /// Read-once flag: reports whether any badge was awarded since the previous call, then
        /// clears it.
        /// </summary>
        public Boolean gotANewMedalInTheLastGame()
        {
            if (earnedANewMedal)
            {
                earnedANewMedal = false;
                return true;
            }

            return false;
        }

        public void setShowMedalMenu(bool b)
        {
            showMedalMenu = b;
        }

        /// <summary>
        /// In trial mode it returns before anything changes. Otherwise it marks the badge earned,
        /// makes it the pop-up subject from now and plays the sound. If several badges are awarded
        /// in one test, each plays its sound but only the last number stays in the pop-up.
        /// </summary>
        public void newMedalEarned(int nr, GameTime gameTime)
        {
            if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
                return;

            medalEarnedTime = gameTime.TotalGameTime.TotalMilliseconds;
            medalEarnedNr = nr;

            Medal m = medal_List[nr];
            m.setEarned(true);
            medal_List[nr] = m;

            earnedANewMedal = true;
            soundFx.playSound("Audio/badgeEarned");
        }

        /// <summary>
        /// Expects levelTime in ms and difficulty as the int value of the difficulty enum. Only
        /// unearned badges are awarded, so repeated calls with the same figures award each badge
        /// once. For example, level 25 on a difficulty below HARD awards badges 5 and 7 but not 6.
        /// </summary>
        public void testForNewMedals(int scoreIncludingDifficultyMultiplier, int levelNr, int difficulty, int nrOfPositiveBoni, int nrOfnegativeBoni, double levelTime, GameTime gameTime)
        {
            // Highscore Hero -> score more than 100000 points
            if (medal_List[0].earned == false && scoreIncludingDifficultyMultiplier > 100000)
            {
                newMedalEarned(0, gameTime);
            }

            // Bonus Hunter -> collect 3 positive fields in a single level
            if (medal_List[1].earned == false && nrOfPositiveBoni >= 3)
            {
                newMedalEarned(1, gameTime);
            }

            // Bad Day -> collect 3 negative fields in a single level
            if (medal_List[2].earned == false && nrOfnegativeBoni >= 3)
            {
                newMedalEarned(2, gameTime);
            }

            // Time Bandit -> play more than 5 minutes in a level
            if (medal_List[3].earned == false && levelTime >= 300000)
            {
                newMedalEarned(3, gameTime);
            }

            // Hard Time -> play more than 3 minutes in a level on hard or higher
            if (medal_List[4].earned == false && levelTime >= 180000 && difficulty >= (int)DifficultyLevels.DIFFICULTY.HARD)
            {
                newMedalEarned(4, gameTime);
            }

            // The level-15 and level-25 checks sit inside the level-10 test, which they always
            // pass anyway.
            if (levelNr >= 10)
            {
                // Asphalt Hero -> reach level 10
                if (medal_List[5].earned == false)
                    newMedalEarned(5, gameTime);

                // Hard Jungle -> reach level 15 on at least hard
                if (levelNr >= 15 && difficulty >= (int)DifficultyLevels.DIFFICULTY.HARD)
                {
                    if (medal_List[6].earned == false)
                        newMedalEarned(6, gameTime);
                }

                // Asphaltaholic -> reach level 25
                if (levelNr >= 25)
                {
                    if (medal_List[7].earned == false)
                        newMedalEarned(7, gameTime);
                }
            }
        }

        public void Update(GameTime gameTime)
        {
            // alte Medaille entfernen
            if (medalEarnedNr >= 0)
            {
                // The pop-up stays up until more than 3500 ms of total game time have passed since
                // the award. A badge earned at 10000 ms disappears on the first Update after 13500
                // ms.
                if (medalEarnedTime + medalShowTime < gameTime.TotalGameTime.TotalMilliseconds)
                    medalEarnedNr = -1;
            }
        }

        /// <summary>
        /// Each sprite batch is ended before spriteBatch is handed to the text writer. The pop-up
        /// text starts at (420,95), to the right of the icon.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            // pop-up
            if (medalEarnedNr >= 0)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(medalPopup, medalPos, Color.White);
                spriteBatch.Draw(medal_List[medalEarnedNr].texture, medalInMedalPopupPos, Color.White);
                spriteBatch.End();

                textWriter.setColor(Color.Black);
                textWriter.WriteText((int)medalPos.X + 220, (int)medalPos.Y + 30, 0.4f, "Badge earned - ", medal_List[medalEarnedNr].name, spriteBatch, 0);
            }

            // Earned badges show their own icon and the rest show the placeholder, each at its
            // slot in medalMenuPos. Each description is written 25 px below its icon's top, at
            // that badge's own x.
            if (showMedalMenu)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.Draw(background, Vector2.Zero, Color.White);

                // Medaillen einblenden
                for (int i = 0; i < medal_List.Count; i++)
                {
                    if (medal_List[i].earned)
                        spriteBatch.Draw(medal_List[i].texture, medalMenuPos[i], Color.White);
                    else
                        spriteBatch.Draw(dummyMedal, medalMenuPos[i], Color.White);
                }

                spriteBatch.End();

                textWriter.setColor(Color.White);

                for (int i = 0; i < medal_List.Count; i++)
                    textWriter.WriteText(medal_List[i].medalDescriptionPos, (int)medalMenuPos[i].Y + 25, 0.4f, medal_List[i].name, medal_List[i].description, spriteBatch, 0);

                // In trial mode the pop-up frame is drawn again over the menu, with a notice in
                // place of a badge.
                if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
                {
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    spriteBatch.Draw(medalPopup, medalPos, Color.White);
                    spriteBatch.End();

                    textWriter.setColor(Color.Black);
                    textWriter.WriteText((int)medalPos.X + 202, (int)medalPos.Y + 30, 0.4f, "Badges can be earned in full version only", spriteBatch, 0);
                }
            }
        }
    }
}
