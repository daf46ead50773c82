/*
 * Draws a static credits screen. Initialize stores the game, sets up a text writer with the
 * "Font1" font and loads the highscore background texture. Draw then paints that texture and the
 * credit lines over it. Initialize must run before Draw, which uses both loaded objects.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GalteNix;

namespace Asphalt_Jungle
{
    class Credits
    {
         // for Background Texture
        private Vector2 backgroundTexturePosition=Vector2.Zero;
        private Texture2D backgroundTexture;

        ALTANIA_XNA_TTF textWriter;

        private Game myGame;
        
    
        #region Class Methods

        /// <summary>
        /// Must be called once before Draw. It loads the same background texture that the highscore
        /// screen uses.
        /// </summary>
        public void Initialize(Game g)
        {


            this.myGame = g;

            textWriter = new ALTANIA_XNA_TTF();
            textWriter.Initialize(myGame, "Font1");


                // Get Texture
            backgroundTexture = myGame.Content.Load<Texture2D>("graphics/highscoreBackground");
        
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // The background gets its own Begin/End batch before any text, so every credit line
            // lands on top of it.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            spriteBatch.Draw(backgroundTexture, this.backgroundTexturePosition, Color.White);
            spriteBatch.End();


            // Headings are written in light cyan and names in light green. Each setColor holds for
            // all following WriteText calls until it is changed.
            textWriter.setColor(Color.LightCyan);

            textWriter.WriteText(400, 150, 2, "Developed by", spriteBatch, 0);
            textWriter.setColor(Color.LightGreen);
            textWriter.WriteText(400, 200, 2, "Jon Sample", spriteBatch, 0);
            textWriter.setColor(Color.LightCyan);
            textWriter.WriteText(400, 300, 2, "Additional Testing", spriteBatch, 0);
            textWriter.setColor(Color.LightGreen);
            textWriter.WriteText(400, 360, 2, "Tom Tester", spriteBatch, 0);
            textWriter.WriteText(400, 400, 2, "roadtester", spriteBatch, 0);

        }

        #endregion
        
    }
}
