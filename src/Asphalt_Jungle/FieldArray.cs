using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Asphalt_Jungle
{
    /// <summary>
    /// The board: a grid of fields with a cursor, on which the car drives. Every field the car
    /// leaves scores its points and is used up. Each new field gets a random type, weighted by the
    /// percentages the level sets, and a random rotation.
    /// </summary>
    class FieldArray
    {
        /// <summary>
        /// The way the car moved into its new field, e.g. TOP when it drove up into the field above.
        /// </summary>
        public enum BorderChangeType { TOP, RIGHT, DOWN, LEFT };

        private Game myGame;

        /// <summary>
        /// Indexed by field number, row by row from the top left.
        /// </summary>
        public Field[] fieldArray;

        /// <summary>
        /// 7 x 7 fields of 64 px lie under the LEVEL / SCORE / GOAL line and end at x = 498, left of
        /// the side panel.
        /// </summary>
        private static int nrOfColumns = 7;
        private static int nrOfRows = 7;
        private static int fieldSize = 64;
        private static int boardPosX = 50;
        private static int boardPosY = 120;

        /// <summary>
        /// Row 3, column 4: the field under the car's start point (329, 336).
        /// </summary>
        private static int startFieldNr = 25;

        private Texture2D cursorTexture;
        private int cursorFieldNr;

        private SoundFx soundFX;
        private bool deactivateSoundFX;
        private Random random = new Random();

        /// <summary>
        /// Weights of the field types; they need not add up to 100.
        /// </summary>
        private int curvePercentageMax;
        private int straightPercentageMax;
        private int crossingPercentageMax;
        private int decoPercentageMax;

        private bool sandLevel;
        private bool oldGraphics;

        private int points;
        private int bonusCount;
        private int malusCount;

        private bool gamePlayStarted;
        private int carFieldNr;
        private bool borderChange;
        public BorderChangeType borderChangeType;

        /// <summary>
        /// The field whose way out was given last (-1 off the board); it is given once per field.
        /// </summary>
        private int targetRotationFieldNr;
        private bool targetRotationGiven;

        private bool pause;
        private bool fastForward;
        private bool isPlayingWithKeyboard;

        public void Initialize(Game g)
        {
            myGame = g;

            cursorTexture = myGame.Content.Load<Texture2D>("graphics/cursor");

            soundFX = new SoundFx();
            soundFX.Initialize(myGame);

            fieldArray = new Field[nrOfColumns * nrOfRows];
            for (int i = 0; i < fieldArray.Length; i++)
            {
                fieldArray[i] = createField(i);
            }
        }

        #region percentages
        public void setCurvePercentageMax(int p) { curvePercentageMax = p; }

        public void setStraightPercentageMax(int p) { straightPercentageMax = p; }

        public void setCrossingPercentageMax(int p) { crossingPercentageMax = p; }

        public void setDecoPercentageMax(int p) { decoPercentageMax = p; }
        #endregion

        #region board
        /// <summary>
        /// A new game: a new board in the given looks, and the points back to 0.
        /// </summary>
        public void reset(bool sandLevel, bool oldGraphics)
        {
            this.sandLevel = sandLevel;
            this.oldGraphics = oldGraphics;
            points = 0;
            newBoard();
        }

        /// <summary>
        /// A new board for the next level; the points carry over.
        /// </summary>
        public void nextLevel(bool sandLevel)
        {
            this.sandLevel = sandLevel;
            newBoard();
        }

        /// <summary>
        /// Every used-up field gets a new random field.
        /// </summary>
        public void refillField()
        {
            for (int i = 0; i < fieldArray.Length; i++)
            {
                if (fieldArray[i].hasBeenUsed)
                    setRandomField(i);
            }
        }

        private void newBoard()
        {
            for (int i = 0; i < fieldArray.Length; i++)
            {
                if (i == startFieldNr)
                {
                    // The car starts facing up.
                    fieldArray[i] = createField(i);
                    fieldArray[i].setFieldTypeAndRotation(Field.FieldType.START, Field.FieldRotation.TOP);
                }
                else
                {
                    setRandomField(i);
                }
            }

            cursorFieldNr = startFieldNr;
            carFieldNr = startFieldNr;
            gamePlayStarted = false;
            borderChange = false;
            targetRotationGiven = false;
            bonusCount = 0;
            malusCount = 0;
        }

        /// <summary>
        /// The looks must be set before the type, since the type loads the textures.
        /// </summary>
        private Field createField(int fieldNr)
        {
            Field field = new Field();
            field.setSandLevelMode(sandLevel);
            field.setGraphicsMode(oldGraphics);
            field.Initialize(myGame);
            field.setPosition(boardPosX + (fieldNr % nrOfColumns) * fieldSize, boardPosY + (fieldNr / nrOfColumns) * fieldSize);
            return field;
        }

        private void setRandomField(int fieldNr)
        {
            Field field = createField(fieldNr);

            int r = random.Next(curvePercentageMax + straightPercentageMax + crossingPercentageMax + decoPercentageMax);
            if (r < curvePercentageMax)
            {
                field.setFieldType(Field.FieldType.ARROW_LEFTDOWN);
            }
            else if (r < curvePercentageMax + straightPercentageMax)
            {
                field.setFieldType(Field.FieldType.ARROW_STRAIGHT);
            }
            else if (r < curvePercentageMax + straightPercentageMax + crossingPercentageMax)
            {
                field.setFieldType(Field.FieldType.ARROW_CROSSING);
                // Every second crossing carries a bonus, each of the four alike.
                if (random.Next(2) == 0)
                    field.setBonusType((Field.BonusTypes)random.Next(1, 5));
            }
            else
            {
                // One of the three decorations, which follow each other in FieldType.
                field.setFieldType(Field.FieldType.DECO_FOUNTAIN + random.Next(3));
            }
            field.setFieldRotation(random.Next(field.getAvailableNrOfRotations()));

            fieldArray[fieldNr] = field;
        }

        public int getFieldSize() { return fieldSize; }

        /// <summary>
        /// The number of the field that holds the position, or -1 off the board.
        /// </summary>
        private int getFieldNr(Vector2 position)
        {
            int column = (int)Math.Floor((position.X - boardPosX) / fieldSize);
            int row = (int)Math.Floor((position.Y - boardPosY) / fieldSize);

            if (column < 0 || column >= nrOfColumns || row < 0 || row >= nrOfRows)
                return -1;

            return row * nrOfColumns + column;
        }
        #endregion

        #region cursor
        public void moveUp()
        {
            if (cursorFieldNr >= nrOfColumns) cursorFieldNr -= nrOfColumns;
        }

        public void moveDown()
        {
            if (cursorFieldNr + nrOfColumns < fieldArray.Length) cursorFieldNr += nrOfColumns;
        }

        public void moveLeft()
        {
            if (cursorFieldNr % nrOfColumns > 0) cursorFieldNr--;
        }

        public void moveRight()
        {
            if (cursorFieldNr % nrOfColumns < nrOfColumns - 1) cursorFieldNr++;
        }

        /// <summary>
        /// Turns the field under the cursor, unless it is used up or the car drives on it. Returns
        /// true when the car stands on the field turned, which is only possible before it starts.
        /// </summary>
        public bool rotateLeft(bool carIsDriving)
        {
            if (!isTurnable(carIsDriving)) return false;

            fieldArray[cursorFieldNr].rotateLeft();
            return cursorFieldNr == carFieldNr;
        }

        public bool rotateRight(bool carIsDriving)
        {
            if (!isTurnable(carIsDriving)) return false;

            fieldArray[cursorFieldNr].rotateRight();
            return cursorFieldNr == carFieldNr;
        }

        private bool isTurnable(bool carIsDriving)
        {
            if (fieldArray[cursorFieldNr].hasBeenUsed) return false;

            return !(carIsDriving && cursorFieldNr == carFieldNr);
        }
        #endregion

        #region car
        /// <summary>
        /// Called every frame once the car's countdown is over; from then on the board follows the
        /// car.
        /// </summary>
        public void startGamePlay()
        {
            gamePlayStarted = true;
        }

        /// <summary>
        /// Returns the car's field. When the car has moved into another field, the field left
        /// behind has been driven over: it scores and is used up. Off the board the car keeps its
        /// last field.
        /// </summary>
        public int findField(Vector2 carPosition)
        {
            int fieldNr = getFieldNr(carPosition);
            if (fieldNr < 0) return carFieldNr;

            if (gamePlayStarted && fieldNr != carFieldNr)
            {
                if (fieldNr / nrOfColumns < carFieldNr / nrOfColumns)
                    borderChangeType = BorderChangeType.TOP;
                else if (fieldNr / nrOfColumns > carFieldNr / nrOfColumns)
                    borderChangeType = BorderChangeType.DOWN;
                else if (fieldNr < carFieldNr)
                    borderChangeType = BorderChangeType.LEFT;
                else
                    borderChangeType = BorderChangeType.RIGHT;
                borderChange = true;

                fieldDrivenOver(fieldArray[carFieldNr]);
            }
            carFieldNr = fieldNr;
            return fieldNr;
        }

        private void fieldDrivenOver(Field field)
        {
            points += field.getPoints();

            switch (field.getBonusType())
            {
                case Field.BonusTypes.PLUS_100:
                case Field.BonusTypes.PLUS_250:
                    bonusCount++;
                    break;
                case Field.BonusTypes.MINUS100:
                case Field.BonusTypes.MINUS250:
                    malusCount++;
                    break;
            }

            if (!deactivateSoundFX)
                soundFX.playSound("Audio/score");

            field.deactivate();
        }

        public bool isBorderChange() { return borderChange; }

        public void resetBorderChange() { borderChange = false; }

        /// <summary>
        /// The way out of the car's field, the first time it is asked after the car entered it, and
        /// UNCHANGED after that. Off the board it is INVALID_MOVEMENT, so the car crashes there.
        /// </summary>
        public Field.TargetRotation getTargetRotation(Vector2 carPosition, Field.TargetRotation heading)
        {
            int fieldNr = getFieldNr(carPosition);
            if (targetRotationGiven && fieldNr == targetRotationFieldNr)
                return Field.TargetRotation.UNCHANGED;

            targetRotationGiven = true;
            targetRotationFieldNr = fieldNr;

            if (fieldNr < 0)
                return Field.TargetRotation.INVALID_MOVEMENT;

            return fieldArray[fieldNr].getTargetRotation(heading);
        }
        #endregion

        #region score
        public int getPoints() { return points; }

        public int getBonusCount() { return bonusCount; }

        public int getMalusCount() { return malusCount; }

        public void switchSoundFX() { deactivateSoundFX = !deactivateSoundFX; }

        public bool getDeactivateSoundFX() { return deactivateSoundFX; }
        #endregion

        #region flags
        public void setPause(bool p) { pause = p; }

        public void setFastForward(bool b) { fastForward = b; }

        public void setIsPlayingWithKeyboard(bool b) { isPlayingWithKeyboard = b; }
        #endregion

        /// <summary>
        /// The level times the refill, the car and the countdown, so the board has nothing to do
        /// here.
        /// </summary>
        public void Update(GameTime gameTime)
        {
        }

        /// <summary>
        /// Each field opens its own batch; the cursor is drawn over the field it marks.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < fieldArray.Length; i++)
            {
                fieldArray[i].Draw(spriteBatch);
            }

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            spriteBatch.Draw(cursorTexture, fieldArray[cursorFieldNr].getPosition(), Color.White);
            spriteBatch.End();
        }
    }
}
