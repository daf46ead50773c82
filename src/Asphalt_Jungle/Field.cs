/*
 * Holds one tile of a road grid: its kind, its facing, a base score, an optional bonus, and four
 * textures, one per facing, from which Draw picks. setFieldType loads those textures through the
 * stored Game's content manager and resets the score. The textures follow the old-graphics flag
 * and, for road kinds, the sand flag as they stand at that moment, so both flags must be set
 * before the type, and Initialize must run before any load. getTargetRotation decides from type
 * and rotation how movement entering the tile is turned or refused. deactivate and activate toggle
 * hasBeenUsed, which hides the tile and blocks every move through it.
 */
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GalteNix;


namespace Asphalt_Jungle
{
    class Field
    {
        #region FieldType, FieldRotation
        /// <summary>
        /// Kinds of tile. setFieldType gives the three road kinds a base score of 50 and the rest
        /// 0. getTargetRotation has no case for the DECO kinds, so they always refuse movement.
        /// </summary>
        public enum FieldType
        {
            ARROW_STRAIGHT,
            ARROW_LEFTDOWN,
            ARROW_CROSSING,
            DECO_FOUNTAIN,
            DECO_PLAZA,
            DECO_PLAZA3,
            START,
        }

        private static int nrOfFieldTypes = 6;

        /// <summary>
        /// Facing of the tile. It only selects which of the four already loaded textures Draw shows
        /// and which branch getTargetRotation takes, so rotating never reloads textures.
        /// </summary>
        public enum FieldRotation
        {
            TOP,
            RIGHT,
            DOWN,
            LEFT
        }

        /// <summary>
        /// Matches the four FieldRotation values, so any value 0..nrOfRotations-1 passed to
        /// setFieldRotation(int) maps to a named facing.
        /// </summary>
        private static int nrOfRotations = 4;

        public enum TargetRotation //direction of target relative to this field, f.ex. f(target)=UP
        {
            UP,
            RIGHT,
            DOWN,
            LEFT,
            UNCHANGED, //means not moved
            INVALID_MOVEMENT
        }

        /// <summary>
        /// Bonus kinds a crossing can carry; getPoints turns them into a signed offset on the base
        /// score.
        /// </summary>
        public enum BonusTypes
        {
            NOTHING,
            PLUS_100,
            PLUS_250,
            MINUS100,
            MINUS250
        }
        #endregion


        /// <summary>
        /// Every texture load in this class goes through this game's content manager. It is null
        /// until Initialize, so setFieldType and setBonusType must not run before Initialize.
        /// </summary>
        private Microsoft.Xna.Framework.Game myGame;
        /// <summary>
        /// One texture per facing, selected by rotation in Draw. Symmetric tiles such as the
        /// crossing store the same image in all four.
        /// </summary>
        private Texture2D topTexture;
        private Texture2D rightTexture;
        private Texture2D downTexture;
        private Texture2D leftTexture;

        /// <summary>
        /// Screen position of the tile's top-left corner as passed to SpriteBatch.Draw; getPosX and
        /// getPosY truncate it to int.
        /// </summary>
        private Vector2 texturePos = Vector2.Zero;

        /// <summary>
        /// Set through deactivate and activate as well as directly. While true, Draw draws nothing
        /// and getTargetRotation returns INVALID_MOVEMENT.
        /// </summary>
        public bool hasBeenUsed;

        /// <summary>
        /// Base score, overwritten by every setFieldType call for a named type; getPoints adds the
        /// bonus offset on top without changing it.
        /// </summary>
        private int points;

        /// <summary>
        /// Both flags are read only while textures load. Changing one takes effect on the next
        /// setFieldType or setBonusType call, not on textures already held.
        /// </summary>
        private bool useOldGraphicSet;
        private bool sandLevel;

        private FieldType type;
        private FieldRotation rotation;

        /// <summary>
        /// Starts as NOTHING; only setBonusType on a crossing changes it.
        /// </summary>
        private BonusTypes bonusType;
        

        /// <summary>
        /// Stores the game first because setFieldType loads through it. The default straight tile
        /// is then loaded with whatever flag values are set at this moment, which are false unless
        /// a setter ran earlier. Callers that set the flags afterwards need another setFieldType
        /// call to see them.
        /// </summary>
        public void Initialize(Microsoft.Xna.Framework.Game g)
        {
            myGame = g;
            setFieldType(FieldType.ARROW_STRAIGHT);
            setFieldRotation(FieldRotation.TOP);
        }

        /// <summary>
        /// Affects only later loads; already loaded textures stay until setFieldType or
        /// setBonusType runs again.
        /// </summary>
        public void setSandLevelMode(bool b)
        {
            sandLevel = b;
        }

        /// <summary>
        /// Like the sand flag, this is read only at load time, and when true it takes precedence
        /// over sand for every kind.
        /// </summary>
        public void setGraphicsMode(bool old)
        {
            useOldGraphicSet = old;
        }


        public int getPoints() { 
            //load texture
            if (bonusType != BonusTypes.NOTHING)
            {
                if (useOldGraphicSet)
                {
                    topTexture = myGame.Content.Load<Texture2D>("graphics/old/road_crossing");
                    rightTexture = myGame.Content.Load<Texture2D>("graphics/old/road_crossing");
                    downTexture = myGame.Content.Load<Texture2D>("graphics/old/road_crossing");
                    leftTexture = myGame.Content.Load<Texture2D>("graphics/old/road_crossing");
                }
                else
                {
                    if(!sandLevel)
                    {
                        topTexture = myGame.Content.Load<Texture2D>("graphics/road_crossing"); 
                        rightTexture = myGame.Content.Load<Texture2D>("graphics/road_crossing");
                        downTexture = myGame.Content.Load<Texture2D>("graphics/road_crossing"); 
                        leftTexture = myGame.Content.Load<Texture2D>("graphics/road_crossing");
                    }
                    else
                    {
                        topTexture = myGame.Content.Load<Texture2D>("graphics/road_crossing_sand");
                        rightTexture = myGame.Content.Load<Texture2D>("graphics/road_crossing_sand");
                        downTexture = myGame.Content.Load<Texture2D>("graphics/road_crossing_sand");
                        leftTexture = myGame.Content.Load<Texture2D>("graphics/road_crossing_sand");
                    }
                }
            }

            // Adds the bonus as a signed offset without storing the sum, so repeated calls give
            // the same value while state is unchanged. For example, a crossing at 50 with PLUS_250
            // gives 300, with MINUS250 gives -200, and after setPoints(0) with MINUS100 gives
            // -100.
            switch (bonusType)
            {
                case BonusTypes.NOTHING:
                    return points;
                case BonusTypes.PLUS_100:
                    return points + 100;
                case BonusTypes.PLUS_250:
                    return points + 250;
                case BonusTypes.MINUS100:
                    return points - 100;
                case BonusTypes.MINUS250:
                    return points - 250;
                default:
                    return points;
            }
        }

        /// <summary>
        /// The next setFieldType call overwrites this, so set the score after the type.
        /// </summary>
        public void setPoints(int p) { points = p; }


        /// <summary>
        /// The bonus is stored only when the tile is already a crossing; on any other type the call
        /// does nothing, so set the type first. The four textures are replaced by the bonus image
        /// of the current style, and they stay identical, so rotation changes nothing visible.
        /// </summary>
        public void setBonusType(BonusTypes b)
        {
            //can only be used on a crossing
            if (type == FieldType.ARROW_CROSSING) { 
                bonusType = b;

                // NOTHING matches no case here. It clears the stored bonus but leaves whatever
                // textures the tile already has.
                switch (bonusType)
                {
                    case BonusTypes.PLUS_100:
                        if (useOldGraphicSet)
                        {
                            topTexture = myGame.Content.Load<Texture2D>("graphics/old/bonus_100");
                            rightTexture = myGame.Content.Load<Texture2D>("graphics/old/bonus_100");
                            downTexture = myGame.Content.Load<Texture2D>("graphics/old/bonus_100");
                            leftTexture = myGame.Content.Load<Texture2D>("graphics/old/bonus_100");
                        }
                        else
                        {
                            if(sandLevel)
                            {
                                topTexture = myGame.Content.Load<Texture2D>("graphics/bonus_100_sand");
                                rightTexture = myGame.Content.Load<Texture2D>("graphics/bonus_100_sand");
                                downTexture = myGame.Content.Load<Texture2D>("graphics/bonus_100_sand");
                                leftTexture = myGame.Content.Load<Texture2D>("graphics/bonus_100_sand");
                            }
                            else
                            {
                                topTexture = myGame.Content.Load<Texture2D>("graphics/bonus_100");
                                rightTexture = myGame.Content.Load<Texture2D>("graphics/bonus_100");
                                downTexture = myGame.Content.Load<Texture2D>("graphics/bonus_100");
                                leftTexture = myGame.Content.Load<Texture2D>("graphics/bonus_100");
                            }
                        }
                        break;

                    case BonusTypes.PLUS_250:
                        if (useOldGraphicSet)
                        {
                            topTexture = myGame.Content.Load<Texture2D>("graphics/old/bonus_250");
                            rightTexture = myGame.Content.Load<Texture2D>("graphics/old/bonus_250");
                            downTexture = myGame.Content.Load<Texture2D>("graphics/old/bonus_250");
                            leftTexture = myGame.Content.Load<Texture2D>("graphics/old/bonus_250");
                        }
                        else
                        {
                            if (sandLevel)
                            {
                                topTexture = myGame.Content.Load<Texture2D>("graphics/bonus_250_sand");
                                rightTexture = myGame.Content.Load<Texture2D>("graphics/bonus_250_sand");
                                downTexture = myGame.Content.Load<Texture2D>("graphics/bonus_250_sand");
                                leftTexture = myGame.Content.Load<Texture2D>("graphics/bonus_250_sand");
                            }
                            else
                            {
                                topTexture = myGame.Content.Load<Texture2D>("graphics/bonus_250");
                                rightTexture = myGame.Content.Load<Texture2D>("graphics/bonus_250");
                                downTexture = myGame.Content.Load<Texture2D>("graphics/bonus_250");
                                leftTexture = myGame.Content.Load<Texture2D>("graphics/bonus_250");
                            }
                        }
                        break;

                    case BonusTypes.MINUS100:
                        if (useOldGraphicSet)
                        {
                            topTexture = myGame.Content.Load<Texture2D>("graphics/old/bonus_minus_100");
                            rightTexture = myGame.Content.Load<Texture2D>("graphics/old/bonus_minus_100");
                            downTexture = myGame.Content.Load<Texture2D>("graphics/old/bonus_minus_100");
                            leftTexture = myGame.Content.Load<Texture2D>("graphics/old/bonus_minus_100");
                        }
                        else
                        {
                            if(sandLevel)
                            {
                                topTexture = myGame.Content.Load<Texture2D>("graphics/bonus_minus_100_sand");
                                rightTexture = myGame.Content.Load<Texture2D>("graphics/bonus_minus_100_sand");
                                downTexture = myGame.Content.Load<Texture2D>("graphics/bonus_minus_100_sand");
                                leftTexture = myGame.Content.Load<Texture2D>("graphics/bonus_minus_100_sand");
                            }
                            else
                            {
                                topTexture = myGame.Content.Load<Texture2D>("graphics/bonus_minus_100"); 
                                rightTexture = myGame.Content.Load<Texture2D>("graphics/bonus_minus_100");
                                downTexture = myGame.Content.Load<Texture2D>("graphics/bonus_minus_100");
                                leftTexture = myGame.Content.Load<Texture2D>("graphics/bonus_minus_100");
                            }
                        }
                        break;

                    case BonusTypes.MINUS250:
                        if (useOldGraphicSet)
                        {
                            topTexture = myGame.Content.Load<Texture2D>("graphics/old/bonus_minus_250");
                            rightTexture = myGame.Content.Load<Texture2D>("graphics/old/bonus_minus_250");
                            downTexture = myGame.Content.Load<Texture2D>("graphics/old/bonus_minus_250");
                            leftTexture = myGame.Content.Load<Texture2D>("graphics/old/bonus_minus_250");
                        }
                        else
                        {
                            if(sandLevel)
                            {
                                topTexture = myGame.Content.Load<Texture2D>("graphics/bonus_minus_250_sand"); 
                                rightTexture = myGame.Content.Load<Texture2D>("graphics/bonus_minus_250_sand");
                                downTexture = myGame.Content.Load<Texture2D>("graphics/bonus_minus_250_sand");
                                leftTexture = myGame.Content.Load<Texture2D>("graphics/bonus_minus_250_sand");
                            }
                            else
                            {
                                topTexture = myGame.Content.Load<Texture2D>("graphics/bonus_minus_250");
                                rightTexture = myGame.Content.Load<Texture2D>("graphics/bonus_minus_250");
                                downTexture = myGame.Content.Load<Texture2D>("graphics/bonus_minus_250");
                                leftTexture = myGame.Content.Load<Texture2D>("graphics/bonus_minus_250");
                            }
                        }
                        break;

                }
            }
        }


        public BonusTypes getBonusType() { return bonusType; }


        public int getAvaiblableNrOfFieldTypes() { return nrOfFieldTypes; }

        /// <summary>
        /// Always 4, the size of the FieldRotation cycle.
        /// </summary>
        public int getAvailableNrOfRotations() { return nrOfRotations; }

        #region pos

        /// <summary>
        /// Integer overload; the values are stored as floats in texturePos.
        /// </summary>
        public void setPosition(int x, int y) { texturePos.X = x; texturePos.Y = y; }

        public void setPosition(Vector2 pos) { texturePos = pos; }

        public Vector2 getPosition() { return texturePos; }

        /// <summary>
        /// The cast truncates toward zero: 12.7 gives 12 and -0.5 gives 0. The same holds for
        /// getPosY.
        /// </summary>
        public int getPosX() { return (int)texturePos.X; }

        public int getPosY() { return (int)texturePos.Y; }

        #endregion


        #region fieldtype

        /// <summary>
        /// Records the type and reloads all four textures for it, choosing the old set first, then
        /// sand or normal for road kinds; decoration kinds ignore the sand flag. It also resets
        /// points to the type's base value, discarding any earlier setPoints. ContentManager
        /// returns its cached asset for a name it has already loaded, so repeated calls do not
        /// reread files.
        /// </summary>
        public void setFieldType(FieldType t)
        {
            type = t;

            // A value with no case here, such as an out-of-range int from setFieldType(int), still
            // updates type but keeps the previous type's textures and points.
            switch (type)
            {
                // Top and down map to a vertical image and right and left to a horizontal one. In
                // the normal non-sand set, down and left use their own assets.
                case FieldType.ARROW_STRAIGHT:
                    #region ARROW_STRAIGHT
                    if (useOldGraphicSet)
                    {
                        topTexture = myGame.Content.Load<Texture2D>("graphics/old/road_straight_topDown");
                        rightTexture = myGame.Content.Load<Texture2D>("graphics/old/road_straight_leftRight");
                        downTexture = myGame.Content.Load<Texture2D>("graphics/old/road_straight_topDown");
                        leftTexture = myGame.Content.Load<Texture2D>("graphics/old/road_straight_leftRight");
                    }
                    else
                    {
                        if(sandLevel)
                        {
                            topTexture = myGame.Content.Load<Texture2D>("graphics/road_straight_topDown_sand");
                            rightTexture = myGame.Content.Load<Texture2D>("graphics/road_straight_leftRight_sand");
                            downTexture = myGame.Content.Load<Texture2D>("graphics/road_straight_topDown_sand");
                            leftTexture = myGame.Content.Load<Texture2D>("graphics/road_straight_leftRight_sand");
                        }
                        else
                        {
                            topTexture = myGame.Content.Load<Texture2D>("graphics/road_straight_topDown");
                            rightTexture = myGame.Content.Load<Texture2D>("graphics/road_straight_leftRight");
                            downTexture = myGame.Content.Load<Texture2D>("graphics/road_straight_topDown2");
                            leftTexture = myGame.Content.Load<Texture2D>("graphics/road_straight_leftRight2");
                        }
                    }

                    points = 50;
                    #endregion
                    break;

                // Unlike the straight tile, each of the four facings loads a different curve
                // image.
                case FieldType.ARROW_LEFTDOWN:
                    #region ARROW_LEFTDOWN
                    if (useOldGraphicSet)
                    {
                        topTexture = myGame.Content.Load<Texture2D>("graphics/old/road_curve_downLeft");
                        rightTexture = myGame.Content.Load<Texture2D>("graphics/old/road_curve_leftUp");
                        downTexture = myGame.Content.Load<Texture2D>("graphics/old/road_curve_topRight");
                        leftTexture = myGame.Content.Load<Texture2D>("graphics/old/road_curve_rightDown");
                    }
                    else
                    {
                        if(sandLevel)
                        {
                            topTexture = myGame.Content.Load<Texture2D>("graphics/road_curve_downLeft_sand");
                            rightTexture = myGame.Content.Load<Texture2D>("graphics/road_curve_leftUp_sand");
                            downTexture = myGame.Content.Load<Texture2D>("graphics/road_curve_upRight_sand");
                            leftTexture = myGame.Content.Load<Texture2D>("graphics/road_curve_downRight_sand");
                        }
                        else
                        {
                            topTexture = myGame.Content.Load<Texture2D>("graphics/road_curve_downLeft");
                            rightTexture = myGame.Content.Load<Texture2D>("graphics/road_curve_leftUp");
                            downTexture = myGame.Content.Load<Texture2D>("graphics/road_curve_topRight");
                            leftTexture = myGame.Content.Load<Texture2D>("graphics/road_curve_rightDown");
                        }
                    }

                    points = 50;
                    #endregion
                    break;

                case FieldType.ARROW_CROSSING:
                    #region ARROW_CROSSING
                    if (useOldGraphicSet)
                    {
                        topTexture = myGame.Content.Load<Texture2D>("graphics/old/road_crossing");
                        rightTexture = myGame.Content.Load<Texture2D>("graphics/old/road_crossing");
                        downTexture = myGame.Content.Load<Texture2D>("graphics/old/road_crossing");
                        leftTexture = myGame.Content.Load<Texture2D>("graphics/old/road_crossing");
                    }
                    else
                    {
                        if(sandLevel)
                        {
                            topTexture = myGame.Content.Load<Texture2D>("graphics/road_crossing_sand");
                            rightTexture = myGame.Content.Load<Texture2D>("graphics/road_crossing_sand");
                            downTexture = myGame.Content.Load<Texture2D>("graphics/road_crossing_sand");
                            leftTexture = myGame.Content.Load<Texture2D>("graphics/road_crossing_sand");
                        }
                        else
                        {
                            topTexture = myGame.Content.Load<Texture2D>("graphics/road_crossing");
                            rightTexture = myGame.Content.Load<Texture2D>("graphics/road_crossing");
                            downTexture = myGame.Content.Load<Texture2D>("graphics/road_crossing");
                            leftTexture = myGame.Content.Load<Texture2D>("graphics/road_crossing");
                        }
                    }

                    points = 50;
                    #endregion
                    break;

                case FieldType.DECO_FOUNTAIN:
                    #region DECO_FOUNTAIN
                    if (useOldGraphicSet)
                    {
                        topTexture = myGame.Content.Load<Texture2D>("graphics/old/fountain2");
                        rightTexture = myGame.Content.Load<Texture2D>("graphics/old/fountain2");
                        downTexture = myGame.Content.Load<Texture2D>("graphics/old/fountain2");
                        leftTexture = myGame.Content.Load<Texture2D>("graphics/old/fountain2");
                    }
                    else
                    {
                        topTexture = myGame.Content.Load<Texture2D>("graphics/fountain2");
                        rightTexture = myGame.Content.Load<Texture2D>("graphics/fountain2");
                        downTexture = myGame.Content.Load<Texture2D>("graphics/fountain2");
                        leftTexture = myGame.Content.Load<Texture2D>("graphics/fountain2");
                    }

                    // Decoration kinds score 0. With no case in getTargetRotation, they also block
                    // all movement.
                    points = 0;
                    #endregion
                    break;

                case FieldType.DECO_PLAZA:
                    #region DECO_PLAZA
                    if (useOldGraphicSet)
                    {
                        topTexture = myGame.Content.Load<Texture2D>("graphics/old/plaza2");
                        rightTexture = myGame.Content.Load<Texture2D>("graphics/old/plaza2");
                        downTexture = myGame.Content.Load<Texture2D>("graphics/old/plaza2");
                        leftTexture = myGame.Content.Load<Texture2D>("graphics/old/plaza2");
                    }
                    else
                    {
                        topTexture = myGame.Content.Load<Texture2D>("graphics/tree");
                        rightTexture = myGame.Content.Load<Texture2D>("graphics/tree");
                        downTexture = myGame.Content.Load<Texture2D>("graphics/tree");
                        leftTexture = myGame.Content.Load<Texture2D>("graphics/tree");
                    }

                    points = 0;
                    #endregion
                    break;

                case FieldType.DECO_PLAZA3:
                    #region DECO_PLAZA3
                    if (useOldGraphicSet)
                    {
                        topTexture = myGame.Content.Load<Texture2D>("graphics/old/plaza3");
                        rightTexture = myGame.Content.Load<Texture2D>("graphics/old/plaza3");
                        downTexture = myGame.Content.Load<Texture2D>("graphics/old/plaza3");
                        leftTexture = myGame.Content.Load<Texture2D>("graphics/old/plaza3");
                    }
                    else
                    {
                        topTexture = myGame.Content.Load<Texture2D>("graphics/construction_site_topdown");
                        rightTexture = myGame.Content.Load<Texture2D>("graphics/construction_site_leftright");
                        downTexture = myGame.Content.Load<Texture2D>("graphics/construction_site_topdown");
                        leftTexture = myGame.Content.Load<Texture2D>("graphics/construction_site_leftright");
                    }

                    points = 0;
                    #endregion
                    break;

                // The start tile has a distinct image per facing and scores 0. getTargetRotation
                // sends movement out in the facing's direction whatever comes in.
                case FieldType.START:
                    #region START
                    if (useOldGraphicSet)
                    {
                        topTexture = myGame.Content.Load<Texture2D>("graphics/old/road_start_top");
                        rightTexture = myGame.Content.Load<Texture2D>("graphics/old/road_start_right");
                        downTexture = myGame.Content.Load<Texture2D>("graphics/old/road_start_down");
                        leftTexture = myGame.Content.Load<Texture2D>("graphics/old/road_start_left");
                    }
                    else
                    {
                        if(sandLevel)
                        {
                            topTexture = myGame.Content.Load<Texture2D>("graphics/road_start_top_sand");
                            rightTexture = myGame.Content.Load<Texture2D>("graphics/road_start_right_sand");
                            downTexture = myGame.Content.Load<Texture2D>("graphics/road_start_down_sand");
                            leftTexture = myGame.Content.Load<Texture2D>("graphics/road_start_left_sand");
                        }
                        else
                        {
                            topTexture = myGame.Content.Load<Texture2D>("graphics/road_start_top");
                            rightTexture = myGame.Content.Load<Texture2D>("graphics/road_start_right");
                            downTexture = myGame.Content.Load<Texture2D>("graphics/road_start_down");
                            leftTexture = myGame.Content.Load<Texture2D>("graphics/road_start_left");
                        }
                    }

                    points = 0;
                    #endregion
                    break;

            }
        }

        /// <summary>
        /// The int is cast without a range check. Values 0..6 map to the named types in declaration
        /// order, so 2 gives ARROW_CROSSING; any other value takes the no-match path in
        /// setFieldType.
        /// </summary>
        public void setFieldType(int t)
        {
            setFieldType((FieldType)t);
        }

        public FieldType getFieldType() { return type; }
        #endregion


        #region fieldrotation

        /// <summary>
        /// Only stores the facing. Textures for every facing are already loaded, so nothing
        /// reloads.
        /// </summary>
        public void setFieldRotation(FieldRotation r)
        {
            rotation = r;
        }
        /// <summary>
        /// Cast without a range check: 0 TOP, 1 RIGHT, 2 DOWN, 3 LEFT. A value such as 4 matches no
        /// case in Draw, rotateLeft, rotateRight or getTargetRotation. The tile is then not drawn,
        /// does not rotate, and refuses movement unless it is a crossing.
        /// </summary>
        public void setFieldRotation(int r)
        {
            rotation = (FieldRotation)r;
        }

        /// <summary>
        /// setFieldType leaves rotation untouched and setFieldRotation loads nothing, so this
        /// equals the two calls in either order.
        /// </summary>
        public void setFieldTypeAndRotation(FieldType t, FieldRotation r)
        {
            setFieldType(t);
            setFieldRotation(r);
        }
        /// <summary>
        /// Both ints are cast unchecked and behave like the single-value int overloads when out of
        /// range.
        /// </summary>
        public void setFieldTypeAndRotation(int t, int r)
        {
            setFieldType((FieldType)t);
            setFieldRotation((FieldRotation)r);
        }

        /// <summary>
        /// Steps backwards through the TOP, RIGHT, DOWN, LEFT cycle. Four calls return to the
        /// start, and one rotateRight undoes one call.
        /// </summary>
        public void rotateLeft()
        {
            switch (rotation)
            {
                case FieldRotation.TOP:
                    rotation = FieldRotation.LEFT;
                    break;

                case FieldRotation.RIGHT:
                    rotation = FieldRotation.TOP;
                    break;

                case FieldRotation.DOWN:
                    rotation = FieldRotation.RIGHT;
                    break;

                case FieldRotation.LEFT:
                    rotation = FieldRotation.DOWN;
                    break;
            }
        }

        /// <summary>
        /// Marks the tile used, which hides it in Draw and makes getTargetRotation refuse movement
        /// until activate is called.
        /// </summary>
        public void deactivate() { hasBeenUsed = true; }

        /// <summary>
        /// Steps forwards through TOP, RIGHT, DOWN, LEFT and back to TOP; the inverse of
        /// rotateLeft.
        /// </summary>
        public void rotateRight()
        {
            switch (rotation)
            {
                case FieldRotation.TOP:
                    rotation = FieldRotation.RIGHT;
                    break;

                case FieldRotation.RIGHT:
                    rotation = FieldRotation.DOWN;
                    break;

                case FieldRotation.DOWN:
                    rotation = FieldRotation.LEFT;
                    break;

                case FieldRotation.LEFT:
                    rotation = FieldRotation.TOP;
                    break;
            }
        }

        #endregion


        /// <summary>
        /// Each call opens and closes its own SpriteBatch, so it must run outside any Begin/End
        /// pair on the same batch; XNA throws if Begin is called twice without End.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            if (hasBeenUsed)
                return;

            // Only the texture for the current facing is drawn, untinted with Color.White, at
            // texturePos.
            switch (rotation)
            {
                case FieldRotation.TOP:
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    spriteBatch.Draw(topTexture, texturePos, Color.White);
                    spriteBatch.End();
                    break;
                case FieldRotation.RIGHT:
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    spriteBatch.Draw(rightTexture, texturePos, Color.White);
                    spriteBatch.End();
                    break;
                case FieldRotation.DOWN:
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    spriteBatch.Draw(downTexture, texturePos, Color.White);
                    spriteBatch.End();
                    break;
                case FieldRotation.LEFT:
                    spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                    spriteBatch.Draw(leftTexture, texturePos, Color.White);
                    spriteBatch.End();
                    break;
            }
        }


        /// <summary>
        /// Maps the incoming direction to the direction movement leaves in. UNCHANGED means keep
        /// going the same way; INVALID_MOVEMENT means the move is refused. Used tiles and
        /// decoration tiles always refuse, and no case here reads the bonus.
        /// </summary>
        public TargetRotation getTargetRotation(TargetRotation incoming)
        {
            if (hasBeenUsed)
                return TargetRotation.INVALID_MOVEMENT;

            switch (type)
            {
                case FieldType.ARROW_STRAIGHT:
                    switch (rotation)
                    {
                        // TOP and DOWN behave alike, as do RIGHT and LEFT. A vertical road passes
                        // UP or DOWN and refuses LEFT, RIGHT, UNCHANGED and INVALID_MOVEMENT.
                        case FieldRotation.TOP:
                            //incoming from top or down can pass
                            if (incoming == TargetRotation.DOWN)
                                return TargetRotation.UNCHANGED;
                            if (incoming == TargetRotation.UP)
                                return TargetRotation.UNCHANGED;
                            return TargetRotation.INVALID_MOVEMENT;

                        case FieldRotation.RIGHT:
                            //incoming from left or right can pass
                            if (incoming == TargetRotation.LEFT)
                                return TargetRotation.UNCHANGED;
                            if (incoming == TargetRotation.RIGHT)
                                return TargetRotation.UNCHANGED;
                            return TargetRotation.INVALID_MOVEMENT;

                        case FieldRotation.DOWN:
                            //incoming from top or down can pass
                            if (incoming == TargetRotation.DOWN)
                                return TargetRotation.UNCHANGED;
                            if (incoming == TargetRotation.UP)
                                return TargetRotation.UNCHANGED;
                            return TargetRotation.INVALID_MOVEMENT;

                        case FieldRotation.LEFT:
                            //incoming from left or right can pass
                            if (incoming == TargetRotation.LEFT)
                                return TargetRotation.UNCHANGED;
                            if (incoming == TargetRotation.RIGHT)
                                return TargetRotation.UNCHANGED;
                            return TargetRotation.INVALID_MOVEMENT;
                    }
                    break;

                case FieldType.ARROW_LEFTDOWN:
                    #region LeftDown
                    switch (rotation)
                    {
                        // Each facing accepts two incoming directions and turns them. With TOP,
                        // RIGHT becomes DOWN and UP becomes LEFT; with LEFT, UP becomes RIGHT and
                        // LEFT becomes DOWN. Any other incoming value is refused.
                        case FieldRotation.TOP:
                            //incoming from TOP
                            if (incoming == TargetRotation.RIGHT)
                                return TargetRotation.DOWN;
                            if (incoming == TargetRotation.UP)
                                return TargetRotation.LEFT;
                            return TargetRotation.INVALID_MOVEMENT;

                        case FieldRotation.RIGHT:
                            //incoming from RIGHT
                            if (incoming == TargetRotation.RIGHT)
                                return TargetRotation.UP;
                            if (incoming == TargetRotation.DOWN)
                                return TargetRotation.LEFT;
                            return TargetRotation.INVALID_MOVEMENT;

                        case FieldRotation.DOWN:
                            //incoming from DOWN
                            if (incoming == TargetRotation.LEFT)
                                return TargetRotation.UP;
                            if (incoming == TargetRotation.DOWN)
                                return TargetRotation.RIGHT;
                            return TargetRotation.INVALID_MOVEMENT;

                        case FieldRotation.LEFT:
                            //incoming from LEFT
                            if (incoming == TargetRotation.UP)
                                return TargetRotation.RIGHT;
                            if (incoming == TargetRotation.LEFT)
                                return TargetRotation.DOWN;
                            return TargetRotation.INVALID_MOVEMENT;
                    }
                    #endregion
                    break;

                // A crossing returns UNCHANGED for every incoming value, including UNCHANGED and
                // INVALID_MOVEMENT, and ignores its rotation.
                case FieldType.ARROW_CROSSING:
                    //all
                    return TargetRotation.UNCHANGED;

                // The start tile ignores incoming and returns its facing as a direction; facing
                // RIGHT always gives RIGHT.
                case FieldType.START:
                    #region START
                    switch (rotation)
                    {
                        case FieldRotation.TOP:
                            return TargetRotation.UP;

                        case FieldRotation.RIGHT:
                            return TargetRotation.RIGHT;

                        case FieldRotation.LEFT:
                            return TargetRotation.LEFT;

                        case FieldRotation.DOWN:
                            return TargetRotation.DOWN;
                    }
                    #endregion
                    break;
            }

            // Reached by decoration types, and by straight, curve or start tiles whose rotation is
            // not one of the four named values.
            return TargetRotation.INVALID_MOVEMENT;
        }


        /// <summary>
        /// Clears hasBeenUsed so the tile draws and passes movement again; type, bonus, points and
        /// rotation are left unchanged.
        /// </summary>
        public void activate()
        {
            hasBeenUsed = false;
        }
    }
}
