using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GalteNix
{
    /// <summary>
    /// Writes text in up to three sprite fonts, centred on the given point. Every write opens and
    /// closes its own Begin/End pair, so it must be called outside the caller's batch. The colour
    /// set with setColor is kept for every later write.
    /// </summary>
    class ALTANIA_XNA_TTF
    {
        private Microsoft.Xna.Framework.Game myGame;
        private List<SpriteFont> fonts;
        private Color textColor = Color.White;

        /// <summary>
        /// Loads the first font, which writes when no font number is given.
        /// </summary>
        public void Initialize(Microsoft.Xna.Framework.Game g, string fontName)
        {
            myGame = g;
            fonts = new List<SpriteFont>();
            addFont(fontName);
        }

        /// <summary>
        /// The next font added takes the next number: 1, then 2.
        /// </summary>
        public void addFont(string fontName)
        {
            fonts.Add(myGame.Content.Load<SpriteFont>(fontName));
        }

        public void setColor(Color c)
        {
            textColor = c;
        }

        /// <summary>
        /// Centres the text on (x, y) in both directions, e.g. a title written at x = 400 sits in
        /// the middle of the 800-pixel screen.
        /// </summary>
        public void WriteText(int x, int y, float scale, string text, SpriteBatch spriteBatch, int font = 0)
        {
            Vector2 origin = fonts[font].MeasureString(text) / 2;

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            spriteBatch.DrawString(fonts[font], text, new Vector2(x, y), textColor, 0, origin, scale, SpriteEffects.None, 0);
            spriteBatch.End();
        }

        public void WriteText(int x, int y, string text, SpriteBatch spriteBatch, int font = 0)
        {
            WriteText(x, y, 1, text, spriteBatch, font);
        }

        /// <summary>
        /// The two strings are written one after the other, e.g. a badge's name and description.
        /// </summary>
        public void WriteText(int x, int y, float scale, string text, string text2, SpriteBatch spriteBatch, int font)
        {
            WriteText(x, y, scale, text + text2, spriteBatch, font);
        }

        /// <summary>
        /// The text is followed by the number, e.g. "LEVEL " and 3 give "LEVEL 3".
        /// </summary>
        public void WriteText(int x, int y, float scale, string text, int number, SpriteBatch spriteBatch, int font)
        {
            WriteText(x, y, scale, text + number, spriteBatch, font);
        }

        public void WriteText(int x, int y, string text, int number, SpriteBatch spriteBatch)
        {
            WriteText(x, y, 1, text + number, spriteBatch, 0);
        }

        public void WriteText(int x, int y, float scale, int number, SpriteBatch spriteBatch, int font)
        {
            WriteText(x, y, scale, number.ToString(), spriteBatch, font);
        }

        public void WriteText(int x, int y, int number, SpriteBatch spriteBatch)
        {
            WriteText(x, y, 1, number.ToString(), spriteBatch, 0);
        }
    }
}
