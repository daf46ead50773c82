using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Asphalt_Jungle
{
    /// <summary>
    /// Plays sound effects by asset name, e.g. "Audio/crash01". Each sound is read from its WAV
    /// file under the content folder the first time it is played and kept for later calls.
    /// </summary>
    class SoundFx
    {
        private Game myGame;
        private Dictionary<string, SoundEffect> soundEffects;

        public void Initialize(Game g)
        {
            myGame = g;
            soundEffects = new Dictionary<string, SoundEffect>();
        }

        public void playSound(string assetName)
        {
            SoundEffect soundEffect;
            if (!soundEffects.TryGetValue(assetName, out soundEffect))
            {
                // The content manager can't read a raw WAV, so the file is opened directly.
                using (Stream stream = TitleContainer.OpenStream(Path.Combine(myGame.Content.RootDirectory, assetName + ".wav")))
                {
                    soundEffect = SoundEffect.FromStream(stream);
                }
                soundEffects.Add(assetName, soundEffect);
            }
            soundEffect.Play();
        }
    }
}
