/*
 * Loads one overlay image in Initialize and draws it at the screen origin in its own alpha-blended
 * sprite batch. Initialize must run before Draw, because Draw uses the texture that Initialize
 * loads.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GalteNix
{
    class ALTANIA_SafeArea
    {
        private Microsoft.Xna.Framework.Game myGame;
        private Texture2D safeAreaTexture;
        private Vector2 safeAreaPos = Vector2.Zero;

        public void Initialize(Microsoft.Xna.Framework.Game g)
        {
            myGame = g;
            safeAreaTexture = myGame.Content.Load<Texture2D>("graphics/safeArea800_600");
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            spriteBatch.Draw(safeAreaTexture, safeAreaPos, Color.White);
            spriteBatch.End();
        }
    }
}
