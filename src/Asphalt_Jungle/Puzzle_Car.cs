/*
 * Moves a single car sprite: after a start countdown it drives in its current facing on every
 * Update, and turns are either applied at once or queued to take effect after a set distance.
 * Update first decays the gamepad rumble, then counts the start timer down, then moves the car and
 * takes the same distance off the queued-turn budget; when that budget reaches zero, the queued
 * facing is applied through setInstantRotation. Passing STAND to either rotation setter marks the
 * car crashed, which stops movement until reset. setSettings must be called before reset, because
 * reset reads the car colour to choose its textures.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Asphalt_Jungle
{
    class Puzzle_Car
    {
        private Vector2 carPos = Vector2.Zero;

        /// <summary>
        /// Top-left draw position of the car at the start, facing up. rotateLeft and rotateRight
        /// place the other facings at fixed offsets from this point.
        /// </summary>
        private int carStartX = 329;
        private int carStartY = 336;

        /// <summary>
        /// setInstantRotation never stores STAND as the facing; passing it only signals a crash.
        /// </summary>
        public enum MovementType { WALKUP, WALKRIGHT, WALKDOWN, WALKLEFT, STAND };

        private Game myGame;
        private GalteNix.ALTANIA_XNA_TTF textWriter;

        private SoundFx soundFX;

        private Texture2D carTextureUp;
        private Texture2D carTextureRight;
        private Texture2D carTextureDown;
        private Texture2D carTextureLeft;

        private Settings settings;

        /// <summary>
        /// Countdown in game milliseconds before the car starts moving. reset restores it from the
        /// shared static value.
        /// </summary>
        private double startingTimer = staticStartingTimer;
        static double staticStartingTimer = 5500;

        /// <summary>
        /// crashed stops all movement in Update until reset. engineStarted makes the start sound
        /// play only once per countdown.
        /// </summary>
        private bool crashed = false;
        private bool engineStarted = false;
        private bool pause;

        private PlayerIndex controllingPlayer;
        /// <summary>
        /// Motor strengths for the crash rumble. A crash sets them to 0.6 and each Update call
        /// lowers them by 0.005, so a full rumble lasts about 120 calls.
        /// </summary>
        private float gamePadVibration1;
        private float gamePadVibration2;

        private bool forceFeedback = true;

        private bool fastForward;
        /// <summary>
        /// Fast forward scales movement, turn distance and countdown alike, so a 16 ms frame counts
        /// as 40 ms.
        /// </summary>
        private float fastForwardMultiplier = 2.5f;

        /// <summary>
        /// Pixels per millisecond. At 0.03, a 16 ms frame moves the car 0.48 px, or 1.2 px under
        /// fast forward.
        /// </summary>
        private float speed = 0.03f;

        public MovementType movementType;
        public MovementType nextMovementType;

        /// <summary>
        /// Pixels the car still has to drive before nextMovementType replaces movementType. A value
        /// of 0 or less means the queued facing applies on the next moving Update.
        /// </summary>
        private float pixelsUntilMovementChange;


        /// <summary>
        /// Loads the red texture set and places the car at the start point. A different colour is
        /// only picked up later, by reset.
        /// </summary>
        public void Initialize(Game g)
        {
            myGame = g;

            textWriter = new GalteNix.ALTANIA_XNA_TTF();
            textWriter.Initialize(myGame, "MenuFont");

            carTextureUp = myGame.Content.Load<Texture2D>("graphics/Car/car_up");
            carTextureRight = myGame.Content.Load<Texture2D>("graphics/Car/car_right");
            carTextureDown = myGame.Content.Load<Texture2D>("graphics/Car/car_down");
            carTextureLeft = myGame.Content.Load<Texture2D>("graphics/Car/car_left");

            carPos.X = carStartX;
            carPos.Y = carStartY;

            soundFX = new SoundFx();
            soundFX.Initialize(myGame);
        }

        public void setSettings(Settings s)
        {
            settings = s;
        }

        public void setFastForward(bool b)
        {
            fastForward = b;
        }

        public void setPause(bool b)
        {
            this.pause = b;
        }

        public void setForceFeedback(bool b)
        {
            forceFeedback = b;
        }

        public void setControllingPlayer(PlayerIndex p)
        {
            controllingPlayer = p;
        }

        /// <summary>
        /// Each move method scales by the integer millisecond part of the frame's elapsed time.
        /// Update calls the one that matches the current facing.
        /// </summary>
        public void moveUp(GameTime gameTime)
        {
            if (fastForward)
                carPos.Y -= speed * gameTime.ElapsedGameTime.Milliseconds * fastForwardMultiplier;
            else
                carPos.Y -= speed * gameTime.ElapsedGameTime.Milliseconds;
        }

        public void moveDown(GameTime gameTime)
        {
            if (fastForward)
                carPos.Y += speed * gameTime.ElapsedGameTime.Milliseconds * fastForwardMultiplier;
            else
                carPos.Y += speed * gameTime.ElapsedGameTime.Milliseconds;
        }

        public void moveLeft(GameTime gameTime)
        {
            if (fastForward)
                carPos.X -= speed * gameTime.ElapsedGameTime.Milliseconds * fastForwardMultiplier;
            else
                carPos.X -= speed * gameTime.ElapsedGameTime.Milliseconds;
        }

        public void moveRight(GameTime gameTime)
        {
            if (fastForward)
                carPos.X += speed * gameTime.ElapsedGameTime.Milliseconds * fastForwardMultiplier;
            else
                carPos.X += speed * gameTime.ElapsedGameTime.Milliseconds;
        }

        public void setSpeed(float s)
        {
            speed = s;
        }

        public float getSpeed()
        {
            return speed;
        }

        public MovementType getRotation()
        {
            return movementType;
        }

        /// <summary>
        /// Turns a quarter counter-clockwise (up, left, down, right, up) and snaps the car to the
        /// spot fixed for the new facing, measured from the start point rather than from where the
        /// car is. STAND matches no case, so nothing changes.
        /// </summary>
        public void rotateLeft()
        {
            switch (movementType)
            {
                case MovementType.WALKUP:
                    carPos.X = carStartX - 5;
                    carPos.Y = carStartY - 12;

                    setInstantRotation(MovementType.WALKLEFT);
                    break;

                case MovementType.WALKRIGHT:
                    carPos.X = carStartX;
                    carPos.Y = carStartY;

                    setInstantRotation(MovementType.WALKUP);
                    break;

                case MovementType.WALKDOWN:
                    carPos.X = carStartX - 17;
                    carPos.Y = carStartY + 5;

                    setInstantRotation(MovementType.WALKRIGHT);
                    break;

                case MovementType.WALKLEFT:
                    carPos.X = carStartX - 12;
                    carPos.Y = carStartY - 16;

                    setInstantRotation(MovementType.WALKDOWN);
                    break;
            }
        }

        /// <summary>
        /// Clockwise counterpart of rotateLeft. The offset depends only on the new facing: right at
        /// (-17,+5), down at (-12,-16), left at (-5,-12) and up at the start point. A left turn
        /// followed by a right turn therefore puts the car back exactly where it was.
        /// </summary>
        public void rotateRight()
        {
            switch (movementType)
            {
                case MovementType.WALKUP:
                    carPos.X = carStartX - 17;
                    carPos.Y = carStartY + 5;

                    setInstantRotation(MovementType.WALKRIGHT);
                    break;

                case MovementType.WALKRIGHT:
                    carPos.X = carStartX - 12;
                    carPos.Y = carStartY - 16;

                    setInstantRotation(MovementType.WALKDOWN);
                    break;

                case MovementType.WALKDOWN:
                    carPos.X = carStartX - 5;
                    carPos.Y = carStartY - 12;

                    setInstantRotation(MovementType.WALKLEFT);

                    break;

                case MovementType.WALKLEFT:
                    carPos.X = carStartX;
                    carPos.Y = carStartY;

                    setInstantRotation(MovementType.WALKUP);
                    break;
            }
        }

        /// <summary>
        /// STAND means a crash: the facing is kept, the crashed flag stops movement, the crash
        /// sound plays and, when force feedback is on, both motors start at 0.6. Any other value
        /// becomes the facing at once and empties the queue by making it the next facing with no
        /// distance left.
        /// </summary>
        public void setInstantRotation(MovementType rot)
        {
            if (rot == MovementType.STAND)
            {
                crashed = true;
                soundFX.playSound("Audio/crash01");

                if (forceFeedback)
                {
                    gamePadVibration1 = 0.6f;
                    gamePadVibration2 = 0.6f;
                    GamePad.SetVibration(controllingPlayer, gamePadVibration1, gamePadVibration2);
                }
            }
            else
            {
                movementType = rot;
                pixelsUntilMovementChange = 0;
                nextMovementType = rot;
            }
        }

        /// <summary>
        /// Queues a turn that applies after a distance chosen from the current and next facing,
        /// shorter when borderChange is set. For example, facing up and queuing right without
        /// borderChange sets 20 px, about 42 frames of 16 ms at normal speed. Pairs not listed
        /// (same direction or reversing) keep any pending distance, so with none pending the turn
        /// applies on the next moving Update. STAND is not queued and crashes the car at once.
        /// </summary>
        public void setDelayedRotation(MovementType rot, bool borderChange)
        {
            if (rot != MovementType.STAND)
            {
                nextMovementType = rot;

                switch (nextMovementType)
                {
                    case MovementType.WALKUP:
                        switch (movementType)
                        {
                            case MovementType.WALKLEFT:
                                if (borderChange)
                                    pixelsUntilMovementChange = 10;
                                else
                                    pixelsUntilMovementChange = 20;
                                break;

                            case MovementType.WALKRIGHT:
                                if (borderChange)
                                    pixelsUntilMovementChange = 20;
                                else
                                    pixelsUntilMovementChange = 25;
                                break;
                        }
                        break;

                    case MovementType.WALKRIGHT:
                        switch (movementType)
                        {
                            case MovementType.WALKUP:
                                if (borderChange)
                                    pixelsUntilMovementChange = 10;
                                else
                                    pixelsUntilMovementChange = 20;
                                break;

                            case MovementType.WALKDOWN:
                                if (borderChange)
                                    pixelsUntilMovementChange = 18;
                                else
                                    pixelsUntilMovementChange = 25;
                                break;
                        }
                        break;

                    case MovementType.WALKDOWN:
                        switch (movementType)
                        {
                            case MovementType.WALKLEFT:
                                if (borderChange)
                                    pixelsUntilMovementChange = 22;
                                else
                                    pixelsUntilMovementChange = 32;
                                break;

                            case MovementType.WALKRIGHT:
                                if (borderChange)
                                    pixelsUntilMovementChange = 5;
                                else
                                    pixelsUntilMovementChange = 10;
                                break;
                        }
                        break;

                    case MovementType.WALKLEFT:
                        switch (movementType)
                        {
                            case MovementType.WALKUP:
                                if (borderChange)
                                    pixelsUntilMovementChange = 22;
                                else
                                    pixelsUntilMovementChange = 32;
                                break;

                            case MovementType.WALKDOWN:
                                if (borderChange)
                                    pixelsUntilMovementChange = 0;
                                else
                                    pixelsUntilMovementChange = 10;
                                break;
                        }
                        break;

                }
            }
            else
                setInstantRotation(MovementType.STAND);
        }

        public void setPosition(int x, int y)
        {
            carPos.X = x;
            carPos.Y = y;
        }

        public void setPosition(Vector2 pos)
        {
            carPos = pos;
        }

        public Vector2 getPosition()
        {
            return carPos;
        }

        /// <summary>
        /// Remaining countdown in ms. It can end slightly below zero, because the whole of the last
        /// frame's time is subtracted.
        /// </summary>
        public double getStartingTimer()
        {
            return startingTimer;
        }

        /// <summary>
        /// The rumble handling runs on every call, even while paused, and sends the current
        /// strengths to the controlling player's pad each time. While the guide overlay is visible,
        /// the pad is forced to stop.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // The decay is applied per call rather than per elapsed time, so how long the rumble
            // lasts depends on the frame rate.
            if (gamePadVibration1 > 0)
                gamePadVibration1 -= 0.005f;
            if (gamePadVibration2 > 0)
                gamePadVibration2 -= 0.005f;

            if (gamePadVibration1 > 0 || gamePadVibration2 > 0)
                GamePad.SetVibration(controllingPlayer, gamePadVibration1, gamePadVibration2);
            else
                GamePad.SetVibration(controllingPlayer, 0, 0);

            if (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
                GamePad.SetVibration(controllingPlayer, 0, 0);

            // While paused, nothing below advances: countdown, movement and queued turns all
            // freeze.
            if (!pause)
            {
                if (startingTimer > 0)
                {
                    // The engine sound fires once when 1300 ms or less remain, about 4200 ms into
                    // a normal-speed countdown from 5500.
                    if (startingTimer <= 1300 && engineStarted == false)
                    {
                        soundFX.playSound("Audio/car_starting");
                        engineStarted = true;
                    }

                    if (fastForward)
                        startingTimer -= gameTime.ElapsedGameTime.TotalMilliseconds * fastForwardMultiplier;
                    else
                        startingTimer -= gameTime.ElapsedGameTime.TotalMilliseconds;
                }
                else if (!crashed)
                {
                    // Once the countdown is spent and the car has not crashed, it moves every
                    // frame in its current facing.
                    switch (movementType)
                    {
                        case MovementType.WALKUP:
                            moveUp(gameTime);
                            break;

                        case MovementType.WALKRIGHT:
                            moveRight(gameTime);
                            break;

                        case MovementType.WALKLEFT:
                            moveLeft(gameTime);
                            break;

                        case MovementType.WALKDOWN:
                            moveDown(gameTime);
                            break;

                        case MovementType.STAND:
                            break;
                    }

                    // Uses the same formula as the move methods, so the budget is counted in
                    // pixels actually driven. For example, a 20 px budget with 0.48 px frames runs
                    // out on the 42nd frame.
                    if (fastForward)
                        pixelsUntilMovementChange -= speed * gameTime.ElapsedGameTime.Milliseconds * fastForwardMultiplier;
                    else
                        pixelsUntilMovementChange -= speed * gameTime.ElapsedGameTime.Milliseconds;

                    // After a direction change the budget stays at 0, so this call repeats on
                    // every later frame. It only reassigns the same facing and sets the budget
                    // back to 0.
                    if (pixelsUntilMovementChange <= 0)
                        setInstantRotation(nextMovementType);
                }
            }
        }

        public Boolean isCrashed()
        {
            return crashed;
        }

        /// <summary>
        /// Picks the texture set for the chosen car colour; a colour with no case keeps the
        /// textures already loaded. It then restores the start point, the full countdown, the
        /// uncrashed state, a stopped rumble and an upward facing. Pause, fast forward, speed and
        /// force feedback are left as they are.
        /// </summary>
        public void reset()
        {
            switch (settings.getCarColor())
            {
                case Settings.CarColor.RED:
                    carTextureUp = myGame.Content.Load<Texture2D>("graphics/Car/car_up");
                    carTextureRight = myGame.Content.Load<Texture2D>("graphics/Car/car_right");
                    carTextureDown = myGame.Content.Load<Texture2D>("graphics/Car/car_down");
                    carTextureLeft = myGame.Content.Load<Texture2D>("graphics/Car/car_left");
                    break;

                case Settings.CarColor.BLUE:
                    carTextureUp = myGame.Content.Load<Texture2D>("graphics/Car/car_up_blue");
                    carTextureRight = myGame.Content.Load<Texture2D>("graphics/Car/car_right_blue");
                    carTextureDown = myGame.Content.Load<Texture2D>("graphics/Car/car_down_blue");
                    carTextureLeft = myGame.Content.Load<Texture2D>("graphics/Car/car_left_blue");
                    break;

                case Settings.CarColor.YELLOW:
                    carTextureUp = myGame.Content.Load<Texture2D>("graphics/Car/car_up_brown");
                    carTextureRight = myGame.Content.Load<Texture2D>("graphics/Car/car_right_brown");
                    carTextureDown = myGame.Content.Load<Texture2D>("graphics/Car/car_down_brown");
                    carTextureLeft = myGame.Content.Load<Texture2D>("graphics/Car/car_left_brown");
                    break;

                case Settings.CarColor.GREEN:
                    carTextureUp = myGame.Content.Load<Texture2D>("graphics/Car/car_up_green");
                    carTextureRight = myGame.Content.Load<Texture2D>("graphics/Car/car_right_green");
                    carTextureDown = myGame.Content.Load<Texture2D>("graphics/Car/car_down_green");
                    carTextureLeft = myGame.Content.Load<Texture2D>("graphics/Car/car_left_green");
                    break;
            }

            carPos.X = carStartX;
            carPos.Y = carStartY;

            pixelsUntilMovementChange = 0;

            startingTimer = staticStartingTimer;
            crashed = false;
            engineStarted = false;

            // With both values at 0, the next Update sends a stop to the pad, because neither
            // passes the greater-than-zero test.
            gamePadVibration1 = 0;
            gamePadVibration2 = 0;

            movementType = MovementType.WALKUP;
            nextMovementType = MovementType.WALKUP;
        }

        /// <summary>
        /// Opens and closes its own sprite batch and draws the texture for the current facing.
        /// STAND has no texture of its own and shows the upward one.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            switch (movementType)
            {
                case MovementType.WALKUP:
                    spriteBatch.Draw(carTextureUp, carPos, Color.White);
                    spriteBatch.End();
                    break;

                case MovementType.WALKRIGHT:
                    spriteBatch.Draw(carTextureRight, carPos, Color.White);
                    spriteBatch.End();
                    break;

                case MovementType.WALKLEFT:
                    spriteBatch.Draw(carTextureLeft, carPos, Color.White);
                    spriteBatch.End();
                    break;

                case MovementType.WALKDOWN:
                    spriteBatch.Draw(carTextureDown, carPos, Color.White);
                    spriteBatch.End();
                    break;

                case MovementType.STAND:
                    spriteBatch.Draw(carTextureUp, carPos, Color.White);
                    spriteBatch.End();
                    break;
            }
        }
    }
}
