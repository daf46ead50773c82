// Stand-in for XNA 3.1's SpriteBatch.Begin(SpriteBlendMode), handed on to MonoGame's Begin.
namespace Microsoft.Xna.Framework.Graphics
{
    public static class SpriteBatchExtensions
    {
        /// <summary>
        /// XNA 3.1's AlphaBlend blended colours that were not premultiplied by their alpha.
        /// </summary>
        public static void Begin(this SpriteBatch spriteBatch, SpriteBlendMode blendMode)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
        }
    }
}
