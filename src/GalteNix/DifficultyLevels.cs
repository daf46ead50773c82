/*
 * Holds per-level tables for track generation and car speed, indexed by a difficulty level from 0
 * to maxDifficulty. It also holds a starting difficulty whose speed offset is added to every car
 * speed lookup. setStartingDifficulty should be called before getCarSpeed; until then the start is
 * EASY and the offset is zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace GalteNix
{
    class DifficultyLevels
    {
        public enum DIFFICULTY {EASY, NORMAL, HARD, IMPOSSIBLE};
        DIFFICULTY startingDifficulty;
        private int maxDifficulty = 9;
        private float addCarSpeedDifficulty;

        /// <summary>
        /// Each table has ten entries, so every getter needs a level from 0 to 9. Any other level
        /// throws IndexOutOfRangeException.
        /// </summary>
        private int[] curvePercentage = { 65, 65, 65, 60, 55, 55, 53, 52, 51, 50};
        private int[] straightPercentage = { 32, 32, 32, 35, 38, 40, 40, 40, 42, 42 };
        private int[] crossingPercentage = { 5,  5,  5,  5,  5,  7,  7,  8,  8,  8 };
        private int[] decorationsPercentage = { 1,  2,  3,  3,  3,  3,  3,  3,  3,  3 };
        private float[] carSpeed = {0.024f, 0.026f, 0.028f, 0.030f, 0.032f, 
                                    0.034f, 0.036f, 0.038f, 0.040f, 0.042f };
        private int[] goalIncreasePoints = { 1350, 1600, 1850, 2000, 2500, 
                                             3000, 3500, 3500, 3500, 3500};
        
        public void setStartingDifficulty(DIFFICULTY d)
        {
            this.startingDifficulty = d;
            switch (startingDifficulty)
            {
                case DIFFICULTY.EASY: addCarSpeedDifficulty = 0.0f; break;
                case DIFFICULTY.NORMAL: addCarSpeedDifficulty = 0.008f;  break;
                case DIFFICULTY.HARD: addCarSpeedDifficulty = 0.014f; break;
                case DIFFICULTY.IMPOSSIBLE: addCarSpeedDifficulty = 0.020f; break;
            }
        }

        public DIFFICULTY getStartingDifficulty()
        {
            return this.startingDifficulty;
        }

        public int getMaxDifficulty()
        {
            return maxDifficulty;
        }

        /// <summary>
        /// Adds the starting difficulty offset to the level's base speed. For example, level 3 on
        /// HARD gives 0.030 + 0.014 = 0.044.
        /// </summary>
        public float getCarSpeed(int difficultyLevel)
        {
            return carSpeed[difficultyLevel] + addCarSpeedDifficulty;
        }

        public int getStraightPercentage(int difficultyLevel)
        {
            return straightPercentage[difficultyLevel];
        }

        public int getCrossingPercentage(int difficultyLevel)
        {
            return crossingPercentage[difficultyLevel];
        }

        public int getDecorationsPercentage(int difficultyLevel)
        {
            return decorationsPercentage[difficultyLevel];
        }

        public int getCurvePercentage(int difficultyLevel)
        {
            return curvePercentage[difficultyLevel];
        }

        public int getGoalIncreasePoints(int difficultyLevel)
        {
            return goalIncreasePoints[difficultyLevel];
        }


    }
}
