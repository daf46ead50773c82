// Stand-in for XNA 3.1's SpriteBlendMode, the blend argument of SpriteBatch.Begin.
namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode
    {
        AlphaBlend
    }
}
