/*
 * Draws a screen that shows other games as box images in a row, with a movable pointer and a text
 * description of the entry under the pointer. Initialize must run first, because it loads the
 * background, the pointer and eight box textures into a list indexed by enum value, and it builds
 * eight matching slot positions. The entry held in thisGame is left out of the row, so each later
 * box moves one slot left. The pointer move methods skip that entry and apply the same shift when
 * they pick the pointer's slot. Draw renders the boxes and the pointer, then writes the heading,
 * the description chosen by pointerNumerator and a back-to-main-menu prompt.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace GalteNix
{
    class OtherGames
    {
        /// <summary>
        /// Top-left corner of the pointer frame, always kept 3 px up and 3 px left of the slot it
        /// marks.
        /// </summary>
        Vector2 otherGamesPointerPos = Vector2.Zero;
        Vector2 backgroundTexturePosition = Vector2.Zero;
        ALTANIA_XNA_TTF textWriter;
        Microsoft.Xna.Framework.Game myGame;
        Texture2D background;
        Texture2D otherGamesPointer;
        /// <summary>
        /// These two lists are read side by side: gameBoxTextures[i] is the box for enum value i,
        /// while previewTexturePosition[i] is the i-th slot in the row, which holds a different
        /// game once the row shifts past thisGame.
        /// </summary>
        List<Texture2D> gameBoxTextures;
        List<Vector2> previewTexturePosition;

        Color textColor = Color.LightCyan;
        Color nameColor = Color.Silver;
        /// <summary>
        /// This entry is left out of the row and skipped by the pointer; Draw and both move methods
        /// compare against it.
        /// </summary>
        OtherGamesNumerator thisGame = OtherGamesNumerator.ASPHALT_JUNGLE;

        /// <summary>
        /// These are the bounds for pointerNumerator, and moves stop at them rather than wrapping
        /// around.
        /// </summary>
        static OtherGamesNumerator firstGame = OtherGamesNumerator.A_LOT_OF_BALLS;
        static OtherGamesNumerator lastGame = OtherGamesNumerator.XMAS_TAXI;
        /// <summary>
        /// It starts at the enum default, value 0, which matches the pointer being placed on slot 0
        /// in Initialize.
        /// </summary>
        OtherGamesNumerator pointerNumerator;
        /// <summary>
        /// The values 0 to 7 double as indices into gameBoxTextures and previewTexturePosition, so
        /// their order must match the order of the Add calls in Initialize.
        /// </summary>
        public enum OtherGamesNumerator
        {
            A_LOT_OF_BALLS = 0, 
            ARE_YOU_FAST_ENOUGH=1, 
            ASPHALT_JUNGLE=2,
            ASTRO_TAXI=3,
            ASTRO_TAXI2=4,
            AVATAR_CALENDAR=5,
            STRATEGY_SOCCER=6,
            XMAS_TAXI=7
        }

        /// <summary>
        /// This must be called before Draw or either move method, since it creates the text writer
        /// and fills both lists they index.
        /// </summary>
        public void Initialize(Microsoft.Xna.Framework.Game g)
        {
            myGame = g;

            textWriter = new ALTANIA_XNA_TTF();
            textWriter.Initialize(myGame, "Font1");
            // Adds a second font to the writer; showBackToMainMenuButton makes the only WriteText
            // call that passes 1 as its last argument.
            textWriter.addFont("xboxControllerSpriteFont");

            background = myGame.Content.Load<Texture2D>("graphics/OtherGames/otherBackground");
            otherGamesPointer = myGame.Content.Load<Texture2D>("graphics/OtherGames/otherGamesPointer");
            gameBoxTextures = new List<Texture2D>();
            // The boxes are added in enum order, so index i must hold the box for enum value i.
            gameBoxTextures.Add(myGame.Content.Load<Texture2D>("graphics/OtherGames/ALotOfBallsGamebox"));
            gameBoxTextures.Add(myGame.Content.Load<Texture2D>("graphics/OtherGames/AreYouFastEnoughGamebox"));
            gameBoxTextures.Add(myGame.Content.Load<Texture2D>("graphics/OtherGames/AsphaltJungleGamebox"));
            gameBoxTextures.Add(myGame.Content.Load<Texture2D>("graphics/OtherGames/AstroTaxiGamebox"));
            gameBoxTextures.Add(myGame.Content.Load<Texture2D>("graphics/OtherGames/AstroTaxi2Gamebox"));
            gameBoxTextures.Add(myGame.Content.Load<Texture2D>("graphics/OtherGames/AvatarCalendarGamebox"));
            gameBoxTextures.Add(myGame.Content.Load<Texture2D>("graphics/OtherGames/StrategySoccerGamebox"));
            gameBoxTextures.Add(myGame.Content.Load<Texture2D>("graphics/OtherGames/XMASTaxiGamebox"));

            previewTexturePosition = new List<Vector2>();
            // Eight slots sit 93 px apart on one row at y 150, running from x 80 to x 731; with
            // one entry left out, only the first seven are drawn on.
            previewTexturePosition.Add(new Vector2(80, 150));
            previewTexturePosition.Add(new Vector2(173, 150));
            previewTexturePosition.Add(new Vector2(266, 150));
            previewTexturePosition.Add(new Vector2(359, 150));
            previewTexturePosition.Add(new Vector2(452, 150));
            previewTexturePosition.Add(new Vector2(545, 150));
            previewTexturePosition.Add(new Vector2(638, 150));
            previewTexturePosition.Add(new Vector2(731, 150));

            // Puts the pointer on slot 0 with the 3 px offset, so (80,150) becomes (77,147).
            otherGamesPointerPos = previewTexturePosition[0];
            otherGamesPointerPos.X -= 3;
            otherGamesPointerPos.Y -= 3;
        }

        public void buttonAPressed()
        {

        }

        /// <summary>
        /// Returns true on every call.
        /// </summary>
        public bool buttonBPressed()
        {
            return true;
        }

        /// <summary>
        /// Steps pointerNumerator down by one, or by two if the first step lands on thisGame, and
        /// then maps the value to a slot. For example, with thisGame at 2 and the pointer at 3, one
        /// step gives 2, which equals thisGame, so it moves on to 1; since 1 is below 2, slot 1 is
        /// used. At firstGame the value does not change.
        /// </summary>
        public void pointerMoveLeft()
        {
            if (pointerNumerator > firstGame) pointerNumerator--;
            if (thisGame == pointerNumerator && pointerNumerator > firstGame) pointerNumerator--;
            // Values past thisGame sit one slot to the left because thisGame is not drawn, so
            // value 3 maps to slot 2; this matches the layout in Draw.
            if (pointerNumerator >= thisGame) otherGamesPointerPos = previewTexturePosition[(int)pointerNumerator-1];
            else otherGamesPointerPos = previewTexturePosition[(int)pointerNumerator];
            otherGamesPointerPos.X -= 3;
            otherGamesPointerPos.Y -= 3;           
        }

        /// <summary>
        /// Mirrors pointerMoveLeft. From 1 it steps to 2, skips thisGame to reach 3, and uses slot
        /// 2. At lastGame the value stays at 7 and the pointer stays on slot 6.
        /// </summary>
        public void pointerMoveRight()
        {
            // Comparing pointerNumerator + 1 with lastGame keeps the value from ever passing 7,
            // the last index of both lists.
            if (pointerNumerator + 1 <= lastGame) pointerNumerator++;
            if (thisGame == pointerNumerator && pointerNumerator + 1 <= lastGame) pointerNumerator++;
            if (pointerNumerator >= thisGame) otherGamesPointerPos = previewTexturePosition[(int)pointerNumerator-1];
            else otherGamesPointerPos = previewTexturePosition[(int)pointerNumerator];
            otherGamesPointerPos.X -= 3;
            otherGamesPointerPos.Y -= 3;
        }     

        public void Draw(SpriteBatch spriteBatch)
        {
            // The background is drawn first so that the boxes and the pointer appear over it; the
            // batch is ended before any text is written.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);            
            spriteBatch.Draw(background, Vector2.Zero, Color.White);

            // This flag is set once c reaches thisGame, and from then on each box is drawn one
            // slot to the left to close the gap. For example, with thisGame at 2, boxes 0 and 1
            // use slots 0 and 1, box 2 is skipped, box 3 uses slot 2 and box 7 uses slot 6.
            bool thisGameReached= false;
            for (int c = 0; c < gameBoxTextures.Count; c++)
            {
                if ((int)thisGame == c) thisGameReached = true;

                else if (thisGameReached)
                {
                    spriteBatch.Draw(gameBoxTextures[c], previewTexturePosition[c-1], Color.White);
                }
                else
                {
                    spriteBatch.Draw(gameBoxTextures[c], previewTexturePosition[c], Color.White);
                }
            }
            // Drawn after the boxes so that the pointer frame lies on top of the selected box.
            spriteBatch.Draw(otherGamesPointer, otherGamesPointerPos, Color.White);
            spriteBatch.End();

            textWriter.setColor(textColor);
            textWriter.WriteText(400, 100, 1.25f, "Games by Rennelin - www.Rennelin.example", spriteBatch, 0);
            switch (pointerNumerator)
            {
                case OtherGamesNumerator.A_LOT_OF_BALLS:
                    textWriter.setColor(nameColor);
                    textWriter.WriteText(400, 310, 1.5f, "A lot of Balls", spriteBatch, 0);
                    textWriter.setColor(textColor);
                    textWriter.WriteText(400, 360, 1.10f, "Do you feel lucky?", spriteBatch, 0);
                    textWriter.WriteText(400, 390, 1.10f, "Try your luck and beat your friends. ", spriteBatch, 0);
                    textWriter.WriteText(400, 420, 1.10f, "Up to four players can fill out tickets and then feel the", spriteBatch, 0);
                    textWriter.WriteText(400, 450, 1.10f, "electrifying suspense of the draw...", spriteBatch, 0);
                    break;
                case OtherGamesNumerator.ARE_YOU_FAST_ENOUGH:
                    textWriter.setColor(nameColor);
                    textWriter.WriteText(400, 310, 1.5f, "Are you fast enough?", spriteBatch, 0);
                    textWriter.setColor(textColor);
                    textWriter.WriteText(400, 360, 1.10f, "'Are you fast enough?' will challenge your reactions.", spriteBatch, 0);
                    textWriter.WriteText(400, 390, 1.10f, "Build one line after another to reach the specified height.", spriteBatch, 0);
                    break;
                case OtherGamesNumerator.ASPHALT_JUNGLE:
                    textWriter.setColor(nameColor);
                    textWriter.WriteText(410, 310, 1.5f, "Asphalt Jungle", spriteBatch, 0);
                    textWriter.setColor(textColor);
                    textWriter.WriteText(400, 360, 1.10f, "In Asphalt Jungle you have to build a solid road for a car ", spriteBatch, 0);
                    textWriter.WriteText(400, 390, 1.10f, "by rotating existing road fields. Your goal is to let ", spriteBatch, 0);
                    textWriter.WriteText(400, 420, 1.10f, "the car drive along the road as long as possible.", spriteBatch, 0);
                    textWriter.WriteText(400, 450, 1.10f, "Play thousands of random levels and master all difficulty", spriteBatch, 0);
                    textWriter.WriteText(400, 480, 1.10f, "levels from easy to impossible", spriteBatch, 0);
                    break;
                case OtherGamesNumerator.ASTRO_TAXI:
                    textWriter.setColor(nameColor);
                    textWriter.WriteText(410, 310, 1.5f, "Astro Taxi", spriteBatch, 0);
                    textWriter.setColor(textColor);
                    textWriter.WriteText(400, 360, 1.10f, "Astro Taxi is a 2D flying game. You have been engaged as", spriteBatch, 0);
                    textWriter.WriteText(400, 390, 1.10f, "the first pilot of the brand-new and experimental Astro Taxi (YEAH!).", spriteBatch, 0);
                    textWriter.WriteText(400, 420, 1.10f, "Bring all your passengers to their destinations and prove that", spriteBatch, 0);
                    textWriter.WriteText(400, 450, 1.10f, "travelling with an Astro Taxi is the fastest and most secure", spriteBatch, 0);
                    textWriter.WriteText(400, 480, 1.10f, "possibility to travel.", spriteBatch, 0);
                    break;
                case OtherGamesNumerator.ASTRO_TAXI2:
                    textWriter.setColor(nameColor);
                    textWriter.WriteText(410, 310, 1.5f, "Astro Taxi 2", spriteBatch, 0);
                    textWriter.setColor(textColor);
                    textWriter.WriteText(400, 360, 1.10f, "Astro Taxi 2 introduces the feature you could not even imagine", spriteBatch, 0);
                    textWriter.WriteText(400, 390, 1.10f, "in your wildest dreams: Multiplayer!!! Play the new duel mode", spriteBatch, 0);
                    textWriter.WriteText(400, 420, 1.10f, "and beat your friends or play the party mode with up to", spriteBatch, 0);
                    textWriter.WriteText(400, 450, 1.10f, "8 Players and be the king of your Astro Taxi party.", spriteBatch, 0);
                    break;
                case OtherGamesNumerator.AVATAR_CALENDAR:
                    textWriter.setColor(nameColor);
                    textWriter.WriteText(420, 310, 1.5f, "Avatar Calendar", spriteBatch, 0);
                    textWriter.setColor(textColor);
                    textWriter.WriteText(400, 360, 1.10f, "Do you always forget your friends birthday?", spriteBatch, 0);
                    textWriter.WriteText(400, 390, 1.10f, "Or did you ever miss an appointment?", spriteBatch, 0);
                    textWriter.WriteText(400, 420, 1.10f, "Now you can organize all your dates on your Xbox", spriteBatch, 0);
                    textWriter.WriteText(400, 450, 1.10f, "with Avatar Calendar", spriteBatch, 0);
                    break;
                case OtherGamesNumerator.STRATEGY_SOCCER:
                    textWriter.setColor(nameColor);
                    textWriter.WriteText(420, 310, 1.5f, "Strategy Soccer", spriteBatch, 0);
                    textWriter.setColor(textColor);
                    textWriter.WriteText(400, 360, 1.10f, "Defeat your friends in a soccer game like you have ", spriteBatch, 0);
                    textWriter.WriteText(400, 390, 1.10f, "never done before ... TURN-BASED!!!", spriteBatch, 0);
                    textWriter.WriteText(400, 420, 1.10f, "Select your favorite nation from MORE THAN 36 Teams ", spriteBatch, 0);
                    textWriter.WriteText(400, 450, 1.10f, "from all over the World (37 Teams to be precise ;)", spriteBatch, 0);
                    break;
                case OtherGamesNumerator.XMAS_TAXI:
                    textWriter.setColor(nameColor);
                    textWriter.WriteText(410, 310, 1.5f, "XMAS Taxi", spriteBatch, 0);
                    textWriter.setColor(textColor);
                    textWriter.WriteText(400, 360, 1.10f, "XMAS Taxi is the sequel to Astro Taxi.", spriteBatch, 0);
                    textWriter.WriteText(400, 390, 1.10f, "XMAS Taxi brings you 24 new christmas themed levels, ", spriteBatch, 0);
                    textWriter.WriteText(400, 420, 1.10f, "a wicked XMAS cap and the challenge to bring your customers", spriteBatch, 0);
                    textWriter.WriteText(400, 450, 1.10f, "right on time to their XMAS party", spriteBatch, 0);
                    break;
            }                
            showBackToMainMenuButton(spriteBatch);  
        }

        /// <summary>
        /// Writes the prompt in white near the bottom of the screen. The ")" at scale 0.4 is the
        /// only text written with 1 as the last argument, and it is placed to the left of the
        /// label.
        /// </summary>
        public void showBackToMainMenuButton(SpriteBatch spriteBatch)
        {                               
            textWriter.setColor(Color.White);
            textWriter.WriteText(520, 505, 0.4f, ")", spriteBatch, 1);
            textWriter.WriteText(625, 505, 1, "Back To Main Menu", spriteBatch, 0);
        }
    }
}
