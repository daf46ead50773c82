/*
 * Runs one play session of a tile-rotation puzzle in which the player turns fields of a FieldArray
 * while a Puzzle_Car drives across them. Initialize creates the field, the car and the difficulty
 * table, and it must run before setSettings, setControllingPlayer or setIsPlayingWithKeyboard,
 * because those write straight into the car or field. setSettings must run before Update or reset,
 * which read the stored Settings. Each frame, Update turns crash and score state into finished or
 * game-over flags, advances timers, and maps gamepad edges to cursor moves, rotations, finishing
 * and fast-forward. It then repositions the car on border crossings, before updating car and
 * field. startNextLevel and reset rebuild the state between levels and games, and Draw paints the
 * board, HUD and end-of-level panels.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using GalteNix;

namespace Asphalt_Jungle
{
    class Level
    {
        Game myGame;
        ALTANIA_XNA_TTF textWriter;

        Settings settings;
        FieldArray fieldArray;

        /// <summary>
        /// Starts true, so Update does nothing until some caller unpauses through setPause(false).
        /// </summary>
        bool pause = true;
        /// <summary>
        /// Set only in Update, when the car has crashed with points below the goal; only reset
        /// clears it.
        /// </summary>
        bool gameOver = false;
        /// <summary>
        /// Set by a crash at or above the goal, or by pressing X once the goal is reached; while it
        /// is true, setPause ignores requests to pause.
        /// </summary>
        bool levelFinished = false;
        /// <summary>
        /// Minimum gap in milliseconds between two handled border crossings; the countdown uses
        /// unscaled frame time.
        /// </summary>
        static double borderChangeStartTime = 100;
        /// <summary>
        /// Repeat interval in milliseconds for gamepad cursor moves, so a held stick moves the
        /// cursor at most one step per direction every 100 ms.
        /// </summary>
        static double rectangleMovementTime = 100;
        
        PlayerIndex controllingPlayer;
        KeyboardState previousKeyboardState,actualKeyboardState;
        GamePadState currentState,previousState;
        MouseState mouseState, previousMouseState;

        Texture2D fontBackground;
        Vector2 fontBackgroundPosition;
        /// <summary>
        /// The first A press after reset, or after the goal panel has been drawn, only sets this
        /// flag and does not rotate a field, so the press that left a menu or panel is swallowed.
        /// </summary>
        bool initiallyClicked = false;

        /// <summary>
        /// In trial mode, any level number above this pauses Update and shows the trial notice.
        /// </summary>
        int numberOfTrialLevels = 2;
        int activeLevelNr = 1;        
        double refillStartTimer = 40000; // 40 sec 
        /// <summary>
        /// Countdown in milliseconds to the next field refill; it runs only while the car is not
        /// crashed and is scaled by fast-forward.
        /// </summary>
        double refillTimer = 40000; // 40 sec 
        int nrOfRefillsInThisLevel = 0;
        /// <summary>
        /// Each refill lengthens the next countdown: after the first refill it is 40000 + 1 × 5000
        /// = 45000 ms, after the second 50000 ms.
        /// </summary>
        int increaseTimePerRefill = 5000; // 5 secs
        double borderChangeTimer = borderChangeStartTime;
        /// <summary>
        /// Accumulates unscaled time between cursor moves and is cleared each time a move window
        /// opens.
        /// </summary>
        double timeSinceLastRectangleMove = 0;
        Puzzle_Car car;
        bool goBackToMenu = false;

        /// <summary>
        /// Points needed to finish the current level; reset restores 1000 and startNextLevel sets
        /// it relative to the points held at that moment.
        /// </summary>
        int levelGoal = 1000;
        int levelGoalIncreaser = 1250;

        bool isPlayingWithKeyboard = false;

        DifficultyLevels difficultyLevels;
        /// <summary>
        /// Tier 0 to 9 taken from the level number; the offset for the starting difficulty is added
        /// only inside setDifficultySettings, so this field keeps the raw tier.
        /// </summary>
        int actualDifficultyLevel = 0;

        bool fastForward;
        /// <summary>
        /// While fast-forward is held, play time and the refill countdown advance 2.5 times faster,
        /// so a 16 ms frame counts as 40 ms.
        /// </summary>
        float fastForwardMultiplier = 2.5f;
        /// <summary>
        /// Scaled play time of the current level; startNextLevel and reset clear it, and it is
        /// passed to the medal check every frame.
        /// </summary>
        double levelPlayTime = 0;

        /// <summary>
        /// Builds all parts of the level; the field array and the car must exist before
        /// setDifficultySettings, because that method writes speed and tile percentages into both.
        /// </summary>
        public void Initialize(Game g)
        {          
            myGame = g;
            
            textWriter = new ALTANIA_XNA_TTF();
            textWriter.Initialize(myGame, "MenuFont");
            // The second font becomes font index 1, which Draw uses for the single-character
            // glyphs placed into the prompts.
            textWriter.addFont("xboxControllerSpriteFont");

            fontBackground = myGame.Content.Load<Texture2D>("graphics/font_background2");
            fontBackgroundPosition.X = 145;
            fontBackgroundPosition.Y = 150;

            fieldArray = new FieldArray();
            fieldArray.Initialize(myGame);

            car = new Puzzle_Car();
            car.Initialize(myGame);

            myGame.IsMouseVisible = true;

            difficultyLevels = new DifficultyLevels();
            setDifficultySettings(actualDifficultyLevel);

            difficultyLevels.setStartingDifficulty(DifficultyLevels.DIFFICULTY.EASY);
        }

        /// <summary>
        /// Reapplies the current tier right away, so a new starting difficulty changes the car
        /// speed and tile mix without waiting for the next level.
        /// </summary>
        public void setStartingDifficulty(DifficultyLevels.DIFFICULTY d)
        {
            difficultyLevels.setStartingDifficulty(d);
            setDifficultySettings(actualDifficultyLevel);            
        }        

        /// <summary>
        /// Adds the starting-difficulty offset (HARD +1, IMPOSSIBLE +2, others +0) to the tier,
        /// clamps it to the table maximum, then pushes the car speed and the four tile percentages.
        /// For example, tier 9 on IMPOSSIBLE becomes 11 and is then cut to getMaxDifficulty(). The
        /// parameter is a local copy, so actualDifficultyLevel is not changed.
        /// </summary>
        public void setDifficultySettings(int difficulty)
        {
            switch (difficultyLevels.getStartingDifficulty())
            {
                case DifficultyLevels.DIFFICULTY.HARD:
                    difficulty++;
                    break;
                case DifficultyLevels.DIFFICULTY.IMPOSSIBLE:
                    difficulty += 2;
                    break;
                default:
                    break;
            }//end switch

            // Only the upper bound is clamped; callers in this class pass tiers 0 to 9.
            if (difficulty > difficultyLevels.getMaxDifficulty())
            {
                difficulty = difficultyLevels.getMaxDifficulty();
            }
            
            car.setSpeed(difficultyLevels.getCarSpeed(difficulty));
            fieldArray.setCrossingPercentageMax(difficultyLevels.getCrossingPercentage(difficulty));
            fieldArray.setDecoPercentageMax(difficultyLevels.getDecorationsPercentage(difficulty));
            fieldArray.setStraightPercentageMax(difficultyLevels.getStraightPercentage(difficulty));
            fieldArray.setCurvePercentageMax(difficultyLevels.getCurvePercentage(difficulty));
        }

        /// <summary>
        /// The stored settings are read later by Update for medals and by reset for graphics mode
        /// and force feedback.
        /// </summary>
        public void setSettings(Settings s)
        {
            settings = s;
            car.setForceFeedback(settings.getForceFeedback());
            car.setSettings(settings);
        }

        public void setControllingPlayer(PlayerIndex p) 
        { 
            controllingPlayer = p;
            car.setControllingPlayer(p);
        }

        public void setIsPlayingWithKeyboard(bool b)
        {
            isPlayingWithKeyboard = b;
            fieldArray.setIsPlayingWithKeyboard(isPlayingWithKeyboard);
        }

        public bool getGameOver() { return gameOver; }
        public bool getPause() { return pause; }
        /// <summary>
        /// Once the level is finished, pause requests are dropped but unpause requests still pass,
        /// so startNextLevel can resume play; car and field always receive the same flag.
        /// </summary>
        public void setPause(bool p) 
        {
            if(levelFinished == true)
            {
                if(p == true)
                {
                    return;
                }
            }
            
            pause = p;
            car.setPause(pause);
            fieldArray.setPause(pause);
        }

        public bool isFinished() { return levelFinished; }

        /// <summary>
        /// True only in trial mode and only once the level number is past the trial limit, for
        /// example on level 3.
        /// </summary>
        public bool isEndOfTrialMode()
        {
            if (!Guide.IsTrialMode)
            {
                return false;
            }

            if(activeLevelNr <= numberOfTrialLevels)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Scales the field's points by the starting difficulty; the float cast truncates, so 333
        /// points on NORMAL give 416.25, returned as 416. IMPOSSIBLE multiplies by an integer, so
        /// nothing is lost there.
        /// </summary>
        public int getScore() 
        {
            switch (difficultyLevels.getStartingDifficulty())
            {
                case DifficultyLevels.DIFFICULTY.EASY:
                    return fieldArray.getPoints();                    

                case DifficultyLevels.DIFFICULTY.NORMAL:
                    return (int)(fieldArray.getPoints() * 1.25f);                    

                case DifficultyLevels.DIFFICULTY.HARD:
                    return (int)(fieldArray.getPoints() * 1.5f);
                    
                case DifficultyLevels.DIFFICULTY.IMPOSSIBLE:
                    return fieldArray.getPoints() * 2;
                    
                default:
                    return fieldArray.getPoints();
            } 
            
        }

        /// <summary>
        /// Counts the level now in play, finished or not, starting at 1 after reset.
        /// </summary>
        public int getNrOfPlayedLevels() { return activeLevelNr; }
        /// <summary>
        /// The order matters: the crash check runs before the pause check, and the border handling
        /// can return before the car and field are updated for this frame.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Because this runs before the pause early-return, a crash with enough points marks
            // the level finished even while paused.
            if(car.isCrashed() == true)
            {
                if(fieldArray.getPoints() >= levelGoal)
                {
                    levelFinished = true;
                }
            }

            if (pause == true)
            {
                return;
            }

            // Trial mode stops play on the first level past the trial limit by pausing and
            // skipping the rest of the frame.
            if (activeLevelNr > numberOfTrialLevels)
            {
                if (Guide.IsTrialMode)
                {
                    setPause(true);
                    return;
                }                
            }
            
            if (fastForward == true)
            {
                levelPlayTime += gameTime.ElapsedGameTime.TotalMilliseconds * fastForwardMultiplier;
            }
            else
            {
                levelPlayTime += gameTime.ElapsedGameTime.TotalMilliseconds;
            }       

            // Medals are checked every unpaused frame with the scaled score, the level number, the
            // starting difficulty as an int, bonus and malus counts, and scaled play time.
            settings.medals.testForNewMedals(getScore(), activeLevelNr,
                                             (int)difficultyLevels.getStartingDifficulty(),
                                             fieldArray.getBonusCount(), fieldArray.getMalusCount(),
                                             levelPlayTime, gameTime);


            if (car.isCrashed() == false)
            {
                 // Called on every frame once the car's starting countdown has reached zero, not
                 // only on the first such frame.
                 if (car.getStartingTimer() <= 0)
                {
                    fieldArray.startGamePlay();
                }

                if (refillTimer > 0)
                {
                    if (fastForward == true)
                    {
                        refillTimer -= gameTime.ElapsedGameTime.TotalMilliseconds * fastForwardMultiplier;
                    }
                    else
                    {
                        refillTimer -= gameTime.ElapsedGameTime.TotalMilliseconds;
                    }                    
                }
                else
                {
                    // When the countdown runs out the field is refilled, the counter feeds the
                    // longer next countdown, and the car speed rises by 0.002 on top of its
                    // current value.
                    fieldArray.refillField();
                    nrOfRefillsInThisLevel++;
                    refillTimer = refillStartTimer + nrOfRefillsInThisLevel * increaseTimePerRefill;                    
                    car.setSpeed(car.getSpeed() + 0.002f);
                }                
            }
            else
            {
                // A crash with enough points is treated as a finished level instead, so game over
                // needs both a crash and too few points.
                if (fieldArray.getPoints() < levelGoal)
                {
                    gameOver = true;
                }
            }

            // Keeping the previous state allows edge detection: a button acts only when pressed
            // now and released in the previous frame.
            previousState = currentState;
            currentState = GamePad.GetState(controllingPlayer);

            timeSinceLastRectangleMove += gameTime.ElapsedGameTime.TotalMilliseconds;           
            // Each direction is checked on its own with a 0.05 stick dead zone, so a diagonal
            // stick can move the cursor on both axes in the same window.
            if (timeSinceLastRectangleMove >= rectangleMovementTime)
            {
                timeSinceLastRectangleMove = 0;

                if ((currentState.DPad.Up == ButtonState.Pressed) ||
                (currentState.ThumbSticks.Left.Y > 0.05f))
                {
                    fieldArray.moveUp();
                }

                if ((currentState.DPad.Down == ButtonState.Pressed) ||
                    (currentState.ThumbSticks.Left.Y < -0.05f))
                {
                    fieldArray.moveDown();
                }

                if ((currentState.DPad.Right == ButtonState.Pressed) ||
                    (currentState.ThumbSticks.Left.X > 0.05f))
                {
                    fieldArray.moveRight();
                }

                if ((currentState.DPad.Left == ButtonState.Pressed) ||
                    (currentState.ThumbSticks.Left.X < -0.05f))
                {
                    fieldArray.moveLeft();
                }
            }


            // A rotates the selected field left; the field call gets false while the car's
            // starting countdown runs and true after it.
            if (currentState.Buttons.A == ButtonState.Pressed)
            {
                if (previousState.Buttons.A == ButtonState.Released)
                {
                    if (initiallyClicked == true)
                    {
                        // Rotation is allowed while the car still drives, or after a crash once
                        // the goal has been reached.
                        if (car.isCrashed() == false || fieldArray.getPoints() >= levelGoal)
                        {
                            if (levelFinished == false)
                            {
                                bool rotationSuccess = false;
                                if (car.getStartingTimer() > 0)
                                {
                                    rotationSuccess = fieldArray.rotateLeft(false);
                                }
                                else
                                {
                                    rotationSuccess = fieldArray.rotateLeft(true);
                                }

                                // The car is turned along with the field only if the rotation
                                // succeeded and the starting countdown is still running.
                                if (rotationSuccess == true)
                                {
                                    if (car.getStartingTimer() > 0)
                                    {
                                        car.rotateLeft();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        initiallyClicked = true;
                    }
                }
            }

            // Y toggles the score sound effects on each new press; Draw shows the resulting state.
            if (currentState.Buttons.Y == ButtonState.Pressed)
            {
                if (previousState.Buttons.Y == ButtonState.Released)
                {
                    fieldArray.switchSoundFX();
                }
            }

            // X ends the level only when the goal is reached; the pause is set before the flag,
            // because setPause ignores pause requests once levelFinished is true.
            if (currentState.Buttons.X == ButtonState.Pressed)
            {
                if (previousState.Buttons.X == ButtonState.Released)
                {
                    if (fieldArray.getPoints() >= levelGoal)
                    {
                        setPause(true);
                        levelFinished = true;
                    }
                }
            }            

            // Set every frame from the right trigger at a 0.2 threshold, so releasing the trigger
            // stops fast-forward on the next frame for the level, the field and the car.
            if (currentState.Triggers.Right >= 0.2f)
            {
                fastForward = true;
                fieldArray.setFastForward(true);
                car.setFastForward(true);
            }
            else
            {
                fastForward = false;
                fieldArray.setFastForward(false);
                car.setFastForward(false);
            }

            // B rotates the selected field right under the same crash and goal condition as A,
            // with the same false or true argument depending on the starting countdown.
            if (currentState.Buttons.B == ButtonState.Pressed)
            {
                if (previousState.Buttons.B == ButtonState.Released)
                {
                    if (car.isCrashed() == false || fieldArray.getPoints() >= levelGoal)
                    {
                        bool rotationSuccess = false;
                        if (car.getStartingTimer() > 0)
                        {
                            rotationSuccess = fieldArray.rotateRight(false);
                        }
                        else
                        {
                            rotationSuccess = fieldArray.rotateRight(true);
                        }

                        if (rotationSuccess == true)
                        {
                            if (car.getStartingTimer() > 0)
                            {
                                car.rotateRight();
                            }
                        }
                    }
                }
            }            

            // Index of the field under the car, used as the reference cell when a border crossing
            // moves the car.
            int fieldNumber = fieldArray.findField(car.getPosition());

            // The countdown runs every frame; a pending border change is kept and handled only
            // once the timer has reached zero.
            borderChangeTimer -= gameTime.ElapsedGameTime.TotalMilliseconds;
            if ((fieldArray.isBorderChange() == true) && (borderChangeTimer <= 0))
            {
                borderChangeTimer = borderChangeStartTime;
                fieldArray.resetBorderChange();
                Vector2 refPos = fieldArray.fieldArray[fieldNumber].getPosition();
                Vector2 carPos = car.getPosition();

                // The car is moved inside the reference field on the crossed side. For example,
                // with a 64-pixel field whose top is at y 200, TOP puts the car at y 254, DOWN at
                // y 210, and LEFT or RIGHT change only x, to left + 54 or left + 5.
                switch (fieldArray.borderChangeType)
                {
                    case FieldArray.BorderChangeType.TOP:
                        refPos.Y = refPos.Y + (fieldArray.getFieldSize() - 10);
                        car.setPosition((int)carPos.X, (int)refPos.Y);
                        break;

                    case FieldArray.BorderChangeType.LEFT:
                        refPos.X = refPos.X + (fieldArray.getFieldSize() - 10);
                        car.setPosition((int)refPos.X, (int)carPos.Y);                        
                        break;

                    case FieldArray.BorderChangeType.RIGHT:
                        refPos.X = refPos.X + 5;
                        car.setPosition((int)refPos.X, (int)carPos.Y);                        
                        break;

                    case FieldArray.BorderChangeType.DOWN:
                        refPos.Y = refPos.Y + 10;
                        car.setPosition((int)carPos.X, (int)refPos.Y);
                        break;
                        
                    default:                                           
                        break;
                }// end switch 


                // After moving the car, the field is asked for a new heading; a change is applied
                // with true, and the frame ends before the car and field updates.
                Field.TargetRotation delayedRotation = fieldArray.getTargetRotation(car.getPosition(), this.convertAvatarRotationToTargetRotation(car.getRotation()));

                if (delayedRotation != Field.TargetRotation.UNCHANGED)
                {
                    car.setDelayedRotation(this.convertTargetRotationToAvatarRotation(delayedRotation), true);
                    return;
                }
            }
            else
            {
                // Without a border change, any heading change is applied with false and the frame
                // goes on to the car and field updates.
                Field.TargetRotation delayedRotation = fieldArray.getTargetRotation(car.getPosition(), this.convertAvatarRotationToTargetRotation(car.getRotation()));

                if (delayedRotation != Field.TargetRotation.UNCHANGED)
                {
                    car.setDelayedRotation(this.convertTargetRotationToAvatarRotation(delayedRotation), false);
                }
            }            

            car.Update(gameTime);
            fieldArray.Update(gameTime);
        }

        /// <summary>
        /// STAND maps to UNCHANGED, which callers treat as no turn; any other unlisted movement
        /// maps to INVALID_MOVEMENT.
        /// </summary>
        public Field.TargetRotation convertAvatarRotationToTargetRotation(Puzzle_Car.MovementType rot)
        {
            switch (rot)
            {
                case Puzzle_Car.MovementType.WALKUP:
                    return Field.TargetRotation.UP;

                case Puzzle_Car.MovementType.WALKRIGHT:
                    return Field.TargetRotation.RIGHT;

                case Puzzle_Car.MovementType.WALKLEFT:
                    return Field.TargetRotation.LEFT;

                case Puzzle_Car.MovementType.WALKDOWN:
                    return Field.TargetRotation.DOWN;

                case Puzzle_Car.MovementType.STAND:                
                    return Field.TargetRotation.UNCHANGED;

                default:
                    return Field.TargetRotation.INVALID_MOVEMENT;
            }// end switch
        }

        /// <summary>
        /// INVALID_MOVEMENT and every unlisted value, UNCHANGED included, map to STAND; Update
        /// never passes UNCHANGED because it checks for it first.
        /// </summary>
        public Puzzle_Car.MovementType convertTargetRotationToAvatarRotation(Field.TargetRotation rot)
        {
            switch (rot)
            {
                case Field.TargetRotation.UP:
                    return Puzzle_Car.MovementType.WALKUP;

                case Field.TargetRotation.LEFT:
                    return Puzzle_Car.MovementType.WALKLEFT;

                case Field.TargetRotation.RIGHT:
                    return Puzzle_Car.MovementType.WALKRIGHT;

                case Field.TargetRotation.DOWN:
                    return Puzzle_Car.MovementType.WALKDOWN;
                    
                case Field.TargetRotation.INVALID_MOVEMENT:
                    return Puzzle_Car.MovementType.STAND;

                default:                    
                    return Puzzle_Car.MovementType.STAND;
            }// end switch
        }

        public bool getBackToMenu() { return goBackToMenu; }

        /// <summary>
        /// The level number is raised first, so the tier is chosen for the new level: levels 1–2
        /// give tier 0, 3–5 tier 1, and so on up to tier 9 from level 27. For example, level 7
        /// gives tier 2.
        /// </summary>
        public void startNextLevel()
        {
            activeLevelNr++;

            levelPlayTime = 0;

            // 10 difficulty settings           
            if (activeLevelNr < 3)
            {
                // easy
                actualDifficultyLevel = 0;
            }
            // The checks are not exclusive; each later match overwrites the earlier one, so the
            // highest threshold reached decides the tier.
            if (activeLevelNr >= 3)
            {
                // easy
                actualDifficultyLevel = 1;
            }

            if (activeLevelNr >= 6)
            {
                // easy                
                actualDifficultyLevel = 2;                
            }

            if (activeLevelNr >= 9)
            {
                // easy                
                actualDifficultyLevel = 3;                
            }

            if (activeLevelNr >= 12)
            {
                // easy                
                actualDifficultyLevel = 4;                
            }

            if (activeLevelNr >= 15)
            {
                // medium                
                actualDifficultyLevel = 5;                
            }

            if (activeLevelNr >= 18)
            {
                // medium                
                actualDifficultyLevel = 6;                
            }

            if (activeLevelNr >= 21)
            {
                // medium                
                actualDifficultyLevel = 7;                
            }

            if (activeLevelNr >= 24)
            {
                // medium                
                actualDifficultyLevel = 8;                
            }
            
            if (activeLevelNr >= 27)
            {
                // medium                
                actualDifficultyLevel = 9;                
            }          

            setDifficultySettings(actualDifficultyLevel);

            // The goal is based on current points, not on the old goal: finishing with 1500 points
            // sets the next goal to 2750.
            levelGoal = fieldArray.getPoints() + levelGoalIncreaser;

            // Only an EASY start gets the false layout, and only in levels 1 and 2.
            if (difficultyLevels.getStartingDifficulty() == DifficultyLevels.DIFFICULTY.EASY && activeLevelNr <= 2)
            {
                fieldArray.nextLevel(false);
            }
            else
            {
                fieldArray.nextLevel(true);
            }
            // Timers, the refill count and the finished flag are cleared after the field and car
            // are rebuilt, and setPause(false) then starts play at once.
            car.reset();

            refillTimer = refillStartTimer;
            nrOfRefillsInThisLevel = 0;

            borderChangeTimer = borderChangeStartTime;
            
            levelFinished = false;
            setPause(false);
        }

        /// <summary>
        /// Starts a new game from level 1 with the first goal of 1000; the pause flag is left as it
        /// is, so play resumes only through setPause.
        /// </summary>
        public void reset()
        {
            // A new game starts on the first tier again, before the board is filled for it.
            actualDifficultyLevel = 0;
            setDifficultySettings(actualDifficultyLevel);

            // HARD and IMPOSSIBLE starts pass true to the field reset, every other start passes
            // false, along with the graphics mode from the settings.
            if (difficultyLevels.getStartingDifficulty() == DifficultyLevels.DIFFICULTY.HARD || difficultyLevels.getStartingDifficulty() == DifficultyLevels.DIFFICULTY.IMPOSSIBLE)
            {
                fieldArray.reset(true, settings.getGraphicsMode());
            }
            else
            {
                fieldArray.reset(false, settings.getGraphicsMode());
            }
            // The refill count and the timers are reset as well, so the first refill again comes
            // after 40 seconds.
            car.reset();
            activeLevelNr = 1;

            gameOver = false;
            goBackToMenu = false;
            refillTimer = refillStartTimer;
            nrOfRefillsInThisLevel = 0;
            levelGoal = 1000;

            borderChangeTimer = borderChangeStartTime;

            car.setForceFeedback(settings.getForceFeedback());

            borderChangeTimer = borderChangeStartTime;

            levelFinished = false;
            // Clearing this flag makes the next A press only arm rotation again.
            initiallyClicked = false;
            levelPlayTime = 0;
        }

        /// <summary>
        /// Draws the field first and the car over it, then the HUD text; it also clears
        /// initiallyClicked while the goal panel shows.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            fieldArray.Draw(spriteBatch);
            car.Draw(spriteBatch);

            textWriter.setColor(Color.LightGoldenrodYellow);
            textWriter.WriteText(150, 72, 0.5f, "LEVEL ", activeLevelNr, spriteBatch, 0);
            textWriter.WriteText(535, 72, 0.5f, "GOAL: ", levelGoal, spriteBatch, 0);
            textWriter.WriteText(625, 400, 0.5f, "Field refill in", spriteBatch, 0);
            // Integer division shows whole seconds left, so 12999 ms displays as 12.
            textWriter.WriteText(625, 430, 0.5f, (int)refillTimer / 1000, spriteBatch, 0);
            textWriter.WriteText(625, 460, 0.5f, "seconds", spriteBatch, 0);
            textWriter.setColor(Color.White);

            // The countdown text disappears once 50 ms or less remain; 1999 ms shows as 1.
            if (car.getStartingTimer() > 50)
            {
                textWriter.WriteText(350, 250, 0.8f, "CAR STARTS IN ", (int)car.getStartingTimer() / 1000, spriteBatch, 0);
            }

            if (activeLevelNr > numberOfTrialLevels)
            {
                if (Guide.IsTrialMode)
                {
                    textWriter.WriteText(350, 150, 0.8f, "END OF TRIAL", spriteBatch, 0);
                }   
            }  

            textWriter.setColor(Color.LightGoldenrodYellow);
            textWriter.WriteText(320, 72, 0.5f, "SCORE: ", fieldArray.getPoints(), spriteBatch, 0);            

            // A panel appears after a crash or once finished; points below the goal give the
            // game-over panel, otherwise the goal panel.
            if (car.isCrashed() || levelFinished == true)
            {
                if (fieldArray.getPoints() < levelGoal)
                {
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    spriteBatch.Draw(fontBackground, fontBackgroundPosition, Color.White);
                    spriteBatch.End();                    

                    textWriter.WriteText(340, 185, 0.7f, "Game Over", spriteBatch, 0);
                    if (isPlayingWithKeyboard == false)
                    {
                        textWriter.WriteText(340, 250, 0.7f, "Press      to continue", spriteBatch, 0);
                        textWriter.setColor(Color.White);
                        // The single character is drawn with font 1 into the gap left in the
                        // prompt text.
                        textWriter.WriteText(285, 250, 0.45f, "%", spriteBatch, 1);
                    }
                    else
                    {
                        textWriter.WriteText(340, 250, 0.7f, "ESCAPE to Continue", spriteBatch, 0);
                    }                    
                }
                else
                {
                    // Clearing the flag here means the A press that leaves the goal panel is
                    // swallowed and does not rotate a field in the next level.
                    initiallyClicked = false;
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    spriteBatch.Draw(fontBackground, fontBackgroundPosition, Color.White);
                    spriteBatch.End();

                    textWriter.setColor(Color.White);
                    textWriter.WriteText(350, 185, 0.6f, "You reached the goal", spriteBatch, 0);

                    if (isPlayingWithKeyboard == false)
                    {
                        textWriter.WriteText(350, 245, 0.6f, "Press      for the next level", spriteBatch, 0);
                        textWriter.setColor(Color.White);
                        textWriter.WriteText(265, 245, 0.45f, "'", spriteBatch, 1);
                    }
                    else
                    {
                        textWriter.WriteText(350, 245, 0.6f, "Click left for the next level", spriteBatch, 0);
                    }                    
                }
            }
            else
            {
                // While the car still drives and the goal is reached, a prompt to finish the level
                // is shown at the side.
                if (fieldArray.getPoints() >= levelGoal)
                {
                    textWriter.setColor(Color.White);

                    if (isPlayingWithKeyboard == false)
                    {
                        textWriter.WriteText(620, 270, 0.5f, "Press     to", spriteBatch, 0);
                        textWriter.WriteText(620, 310, 0.5f, "complete", spriteBatch, 0);
                        textWriter.WriteText(615, 350, 0.5f, "level", spriteBatch, 0);
                        textWriter.setColor(Color.White);
                        textWriter.WriteText(637, 270, 0.35f, "&", spriteBatch, 1);
                    }
                    else
                    {
                        textWriter.WriteText(645, 270, 0.5f, "Press ENTER to", spriteBatch, 0);
                        textWriter.WriteText(645, 310, 0.5f, "complete level", spriteBatch, 0);
                    }
                }
            }

            if (fastForward == true)
            {
                textWriter.setColor(Color.White);
                textWriter.WriteText(625, 225, 0.45f, "FAST FORWARD", spriteBatch, 0);
            }

            textWriter.setColor(Color.Aquamarine);            
            // Shows the sound-effect state toggled by Y, read back from the field array.
            if (fieldArray.getDeactivateSoundFX() == true)
            {
                textWriter.WriteText(653, 520, 0.35f, "SCORE SFX OFF", spriteBatch, 0);
            }
            else
            {
                textWriter.WriteText(651, 520, 0.35f, "SCORE SFX ON", spriteBatch, 0);
            }
            textWriter.setColor(Color.White);
            textWriter.WriteText(571, 520, 0.3f, "(", spriteBatch, 1);
        }
    }
}
