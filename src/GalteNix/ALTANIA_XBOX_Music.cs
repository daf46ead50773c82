/*
 * Plays random songs from the device's local media libraries as background music through the XNA
 * MediaPlayer. Initialize builds the library list through initSampleMediaLibrary. After that,
 * Update is called each frame: it tracks how long the current song has run and starts a new random
 * song once that song has finished and music is allowed. gameIsAllowedToPlayMusic is the caller's
 * on/off switch, and gameIsPlayingMusic records whether a song is believed to be running. Both
 * play methods choose a library, album and song the same way, and both rebuild the library if
 * playback throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GalteNix
{
    class ALTANIA_XBOX_Music
    {
        Game myGame;
        /// <summary>
        /// Holds one entry for each local media source that has at least one song. nrOfSongs and
        /// nrOfAlbums hold that library's counts at the same index, so all three lists must be
        /// changed together.
        /// </summary>
        private List<MediaLibrary> sampleMediaLibrary; 

        System.Random rand;

        private bool gameIsPlayingMusic;
        private bool gameIsAllowedToPlayMusic;

        private int actualAlbum, actualSong, actualLibrary;

        /// <summary>
        /// Update uses this song duration as the end-of-song threshold. Each library build sets it
        /// to 3000 ms, and it keeps that value until a real song duration is read.
        /// </summary>
        private double activeSongMiliseconds;
        /// <summary>
        /// Adds up frame elapsed time since the current song was started, and is reset to zero on
        /// each successful play.
        /// </summary>
        private double playedSongMiliseconds;

        private List<int> nrOfSongs;
        private List<int> nrOfAlbums;

        private int sumOfSongsAvailable;
        private bool libraryInitialized;


        /// <summary>
        /// Must run before any other method, because the lists are created here. A failing library
        /// build is swallowed, so the game can start without music.
        /// </summary>
        public void Initialize(Game g)
        {
            myGame = g;
            sampleMediaLibrary = new List<MediaLibrary>();

            nrOfSongs = new List<int>();
            nrOfAlbums = new List<int>();

            try
            {
                initSampleMediaLibrary();
            }
            catch
            {
                libraryInitialized = false;
            }

            rand = new Random();

            // Volume starts at 0.2 and repeat is off, because Update detects the end of each song
            // and picks the next one itself.
            MediaPlayer.Volume = 0.2f;
            MediaPlayer.IsRepeating = false;
        }

        public void initSampleMediaLibrary()
        {
            // A later call first drops the previous libraries and counts, so no song is counted
            // twice.
            if (sampleMediaLibrary.Count > 0)
            {
                // Disposed as the empty ones are below, before they are dropped.
                foreach (MediaLibrary library in sampleMediaLibrary) library.Dispose();
                sampleMediaLibrary.Clear();
                nrOfAlbums.Clear();
                nrOfSongs.Clear();
                sumOfSongsAvailable = 0;
            }

            for (int i = 0; i < MediaSource.GetAvailableMediaSources().Count; i++)
            {
                if (MediaSource.GetAvailableMediaSources()[i].MediaSourceType == MediaSourceType.LocalDevice)
                {
                    sampleMediaLibrary.Add(new MediaLibrary(MediaSource.GetAvailableMediaSources()[i]));

                    int last = sampleMediaLibrary.Count - 1;
                    nrOfSongs.Add((sampleMediaLibrary[last].Songs).Count);
                    nrOfAlbums.Add((sampleMediaLibrary[last].Albums).Count);
                }
            }

            // Removing an entry shifts later entries down, so k is decremented to check the entry
            // that moved into slot k. The count lists are trimmed at the same index to stay
            // aligned.
            for (int k = 0; k < sampleMediaLibrary.Count; k++)
            {
                if (sampleMediaLibrary[k].Songs.Count <= 0)
                {
                    sampleMediaLibrary[k].Dispose();
                    sampleMediaLibrary.RemoveAt(k);
                    nrOfAlbums.RemoveAt(k);
                    nrOfSongs.RemoveAt(k);
                    k--;
                }
            }

            for (int i = 0; i < sampleMediaLibrary.Count; i++)
            {
                sumOfSongsAvailable += nrOfSongs[i];
            }

            activeSongMiliseconds = 3000; //ms

            // With no songs anywhere, any playback is stopped and the playing flag is cleared.
            if (sumOfSongsAvailable <= 0)
            {
                this.stopPlaying();
            }

            libraryInitialized = true;

        }

        public int getNrOfTitlesAvailable()
        {
            return sumOfSongsAvailable;
        }

        /// <summary>
        /// Sets actualLibrary from an index. An index at or past the end falls back to 0, and an
        /// index whose library has songs is used as is.
        /// </summary>
        public void chooseActualLibrary(int randomNr)
        {
            if (randomNr >= sampleMediaLibrary.Count)
                randomNr = 0;

            if (nrOfSongs[randomNr] <= 0)
            {
                switch (sampleMediaLibrary.Count)
                {
                    case 0: actualLibrary = 0; break;

                    case 1: if (randomNr == 0) actualLibrary = 1;
                            else actualLibrary = 0;
                        break;

                    case 2: if (randomNr == 0) actualLibrary = 1;
                            else if (randomNr == 1) actualLibrary = 2;
                            else actualLibrary = 0;
                        break;

                    case 3: if (randomNr == 0) actualLibrary = 1;
                            else if (randomNr == 1) actualLibrary = 2;
                            else if (randomNr == 2) actualLibrary = 3;
                            else actualLibrary = 0;
                        break;
                }
            }
            else
                actualLibrary = randomNr;

        }


        //stop playing and play random song
        public void playNewRandomSongEvenIfAlreadyPlaying()
        {
            // Unlike playRandomSong, this neither checks gameIsPlayingMusic nor sets
            // gameIsAllowedToPlayMusic. Music must already be allowed, and whatever is playing is
            // replaced.
            if (sampleMediaLibrary.Count <= 0)
            {
                activeSongMiliseconds = 0; //ms
                return;
            }
            if (sumOfSongsAvailable <= 0)
            {
                activeSongMiliseconds = 0;//ms
                return;
            }
            
            if (!MediaPlayer.GameHasControl)
                return;

            if (!gameIsAllowedToPlayMusic)
                return;

            gameIsPlayingMusic = true;

            try
            {
                

                chooseActualLibrary(rand.Next(sampleMediaLibrary.Count));

                // An album is picked first, then a song within it, so songs on small albums are
                // more likely. With albums of 1 and 9 songs, the lone song is chosen half the time
                // and each other song 1/18 of the time.
                actualAlbum = rand.Next(0, sampleMediaLibrary[actualLibrary].Albums.Count);
                actualSong = rand.Next(0, sampleMediaLibrary[actualLibrary].Albums[actualAlbum].Songs.Count);

                MediaPlayer.Play(sampleMediaLibrary[actualLibrary].Albums[actualAlbum].Songs[actualSong]);
            }
            catch
            {
                // Any lookup or playback failure rebuilds the library. gameIsPlayingMusic stays
                // true and the timer is not reset, so Update retries only after the old timer
                // passes activeSongMiliseconds.
                try
                {
                    initSampleMediaLibrary();
                }
                catch
                {
                    libraryInitialized = false;
                }
                return;
            }

           
            playedSongMiliseconds = 0;
        }


        /// <summary>
        /// Starts a song only when none is believed to be playing. As a side effect it sets
        /// gameIsAllowedToPlayMusic, so later Update calls keep choosing songs.
        /// </summary>
        public void playRandomSong()
        {
            if (sampleMediaLibrary.Count <= 0)
            {
                activeSongMiliseconds = 0; //ms
                return;
            }
            if (sumOfSongsAvailable <= 0)
            {
                activeSongMiliseconds = 0;//ms
                return;
            }

            if (!MediaPlayer.GameHasControl)
                return;

            if (gameIsPlayingMusic)
            {
                return;
            }

            gameIsAllowedToPlayMusic = true;
            gameIsPlayingMusic = true;

            try
            {
               

                chooseActualLibrary(rand.Next(sampleMediaLibrary.Count));

                actualAlbum = rand.Next(0, sampleMediaLibrary[actualLibrary].Albums.Count);
                actualSong = rand.Next(0, sampleMediaLibrary[actualLibrary].Albums[actualAlbum].Songs.Count);

                MediaPlayer.Play(sampleMediaLibrary[actualLibrary].Albums[actualAlbum].Songs[actualSong]);
            }
            catch
            {
                try
                {
                    initSampleMediaLibrary();
                }
                catch
                {
                    libraryInitialized = false;
                }
                return;
            }

           
            playedSongMiliseconds = 0;

        }

       
        /// <summary>
        /// Only sets the flag; Update stops or starts playback on its next call.
        /// </summary>
        public void setGameIsAllowedToPlayMusic(bool b)
        {
            gameIsAllowedToPlayMusic = b;
        }
        
        public void stopPlaying()
        {
            MediaPlayer.Stop();
            gameIsPlayingMusic = false;
        }

        
        public void setVolumeUp()
        {
            MediaPlayer.Volume += 0.05F;
        }
        
        public void setVolumeDown()
        {
            // At full volume the step down goes to 0.96 rather than 0.95.
            if (MediaPlayer.Volume == 1.0)
                MediaPlayer.Volume = 0.96F;
            else
                MediaPlayer.Volume -= 0.05F;
        }

        public float getVolume()
        {
            return MediaPlayer.Volume;
        }
        
        
        public void Update(GameTime gameTime)
        {
            if (MediaPlayer.GameHasControl)
            {
                if (MediaPlayer.Queue.ActiveSong != null)
                    activeSongMiliseconds = MediaPlayer.Queue.ActiveSong.Duration.TotalMilliseconds;

                if (gameIsPlayingMusic)
                {
                    playedSongMiliseconds += gameTime.ElapsedGameTime.TotalMilliseconds;
                    // A song counts as over 1500 ms after its duration. For a 180000 ms song, the
                    // flag clears once 181500 ms have accumulated, and the next Update starts a
                    // new song if music is allowed.
                    if ((playedSongMiliseconds - 1500) >= activeSongMiliseconds)
                    {
                        playedSongMiliseconds = 0;
                        gameIsPlayingMusic = false;
                    }
                    if (!gameIsAllowedToPlayMusic)
                        this.stopPlaying();

                }
                else
                {
                    if (gameIsAllowedToPlayMusic)
                        this.playRandomSong();
                }

            }
            else
            {
                // While the system holds the media player, the flag is cleared. Once control
                // returns and music is allowed, the else branch above starts a new random song.
                gameIsPlayingMusic = false;
            }

            
        }


    }
}
