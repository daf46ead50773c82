using System.Linq;
using GalteNix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Asphalt_Jungle.Tests
{
    /// <summary>
    /// The text writer with the game's own fonts, writing into a picture of the screen's size.
    /// </summary>
    public class TextWriterTests
    {
        private static Color[] Write(GameDriver d, System.Action<ALTANIA_XNA_TTF, SpriteBatch> write)
        {
            ALTANIA_XNA_TTF textWriter = new ALTANIA_XNA_TTF();
            textWriter.Initialize(d.Game, "MenuFont");
            using RenderTarget2D picture = new RenderTarget2D(d.Game.GraphicsDevice, 800, 600);
            d.Game.GraphicsDevice.SetRenderTarget(picture);
            d.Game.GraphicsDevice.Clear(Color.Transparent);
            write(textWriter, new SpriteBatch(d.Game.GraphicsDevice));
            d.Game.GraphicsDevice.SetRenderTarget(null);
            Color[] pixels = new Color[800 * 600];
            picture.GetData(pixels);
            return pixels;
        }

        [Fact]
        public void TextIsCentredOnThePointGiven()
        {
            using GameDriver d = new GameDriver();
            Color[] pixels = Write(d, (textWriter, spriteBatch) => textWriter.WriteText(400, 300, "HOH", spriteBatch));

            // The text's box is centred; the ink within it sits a few pixels off with the glyphs'
            // bearings. Text written from (400, 300) would have its ink centred some 70 px right.
            int[] ink = Enumerable.Range(0, pixels.Length).Where(i => pixels[i].A > 128).ToArray();
            Assert.InRange((ink.Min(i => i % 800) + ink.Max(i => i % 800)) / 2.0, 390, 410);
            Assert.InRange((ink.Min(i => i / 800) + ink.Max(i => i / 800)) / 2.0, 290, 310);
        }

        [Fact]
        public void AColourSetOnceIsKeptForTheNextWrites()
        {
            using GameDriver d = new GameDriver();
            Color[] pixels = Write(d, (textWriter, spriteBatch) =>
            {
                textWriter.setColor(Color.Red);
                textWriter.WriteText(200, 300, "HOH", spriteBatch);
                textWriter.WriteText(600, 300, 0.5f, "HOH", 1, spriteBatch, 0);
            });

            Color[] right = pixels.Where((pixel, i) => i % 800 > 400 && pixel.A == 255).ToArray();
            Assert.NotEmpty(right);
            Assert.All(right, pixel => Assert.Equal(Color.Red, pixel));
        }
    }
}
