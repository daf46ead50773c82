/*
 * Checks the board's rules in a running game: turning fields, scoring when a field is left,
 * crashing, the once-per-field way out, the type weights, the refill and the new boards. Each test
 * starts a game first and lays chosen fields next to start field 25 with the driver, so the random
 * board can't change the outcome. Some tests call the board directly with points inside chosen
 * fields. Others let frames run so the car drives on its own.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;
using static Asphalt_Jungle.Tests.GameDriver;

namespace Asphalt_Jungle.Tests
{
    /// <summary>
    /// The rules the level rests on, through the board and the level of a game started on the pad.
    /// Field 25 is the start field; 18, 11 and 4 lie above it.
    /// </summary>
    public class BoardTests
    {
        /// <summary>
        /// The point lies 20 px right of and below the corner createField gives the field, so
        /// getFieldNr maps it back. For example, field 18 at (306, 248) gives (326, 268), which is
        /// column 4, row 2.
        /// </summary>
        private static Vector2 InField(FieldArray board, int fieldNr)
        {
            return board.fieldArray[fieldNr].getPosition() + new Vector2(20, 20);
        }

        [Fact]
        public void TurningFields_TheStartFieldTurnsWithTheCarInTheCountdown_NotUnderTheDrivingCarNorWhenUsedUp()
        {
            using GameDriver d = new GameDriver();
            d.StartNewGame();
            FieldArray board = d.Board;

            // Before the car drives, the cursor and the car are both on field 25, so the field
            // turns and the call returns true.
            Assert.True(board.rotateRight(false));
            Assert.Equal(Field.FieldRotation.RIGHT, Get<Field.FieldRotation>(board.fieldArray[25], "rotation"));

            Assert.False(board.rotateRight(true));
            Assert.Equal(Field.FieldRotation.RIGHT, Get<Field.FieldRotation>(board.fieldArray[25], "rotation"));

            // The cursor is on 18 now, so the field turns from TOP to LEFT, but the call returns
            // false because the car stands on 25.
            board.moveUp();
            d.Lay(18, Field.FieldType.ARROW_STRAIGHT, Field.FieldRotation.TOP);
            Assert.False(board.rotateLeft(true));
            Assert.Equal(Field.FieldRotation.LEFT, Get<Field.FieldRotation>(board.fieldArray[18], "rotation"));

            board.fieldArray[18].deactivate();
            Assert.False(board.rotateLeft(false));
            Assert.Equal(Field.FieldRotation.LEFT, Get<Field.FieldRotation>(board.fieldArray[18], "rotation"));
        }

        [Fact]
        public void LeavingAField_ScoresItsPointsAndBonus_CountsPlusAndMinus_UsesItUp()
        {
            using GameDriver d = new GameDriver();
            d.StartNewGame();
            FieldArray board = d.Board;
            d.Lay(18, Field.FieldType.ARROW_CROSSING, Field.FieldRotation.TOP, Field.BonusTypes.PLUS_100);
            d.Lay(11, Field.FieldType.ARROW_CROSSING, Field.FieldRotation.TOP, Field.BonusTypes.MINUS250);
            d.Lay(10, Field.FieldType.ARROW_STRAIGHT, Field.FieldRotation.RIGHT);
            d.Lay(17, Field.FieldType.ARROW_LEFTDOWN, Field.FieldRotation.TOP);

            // Before the car starts, the board doesn't follow it.
            Assert.Equal(18, board.findField(InField(board, 18)));
            Assert.False(board.isBorderChange());
            // findField still moves the car's field to 18 before play starts, so this sets it back
            // to 25. Without it, the next call would see no change of field and score nothing.
            board.findField(InField(board, 25));

            board.startGamePlay();
            // Going from row 3 to row 2 gives TOP, and start field 25 is used up while adding
            // nothing.
            Assert.Equal(18, board.findField(InField(board, 18)));
            Assert.True(board.isBorderChange());
            Assert.Equal(FieldArray.BorderChangeType.TOP, board.borderChangeType);
            Assert.True(board.fieldArray[25].hasBeenUsed);
            Assert.Equal(0, board.getPoints());

            board.findField(InField(board, 11));
            board.findField(InField(board, 10));
            Assert.Equal(FieldArray.BorderChangeType.LEFT, board.borderChangeType);
            board.findField(InField(board, 17));
            Assert.Equal(FieldArray.BorderChangeType.DOWN, board.borderChangeType);
            board.findField(InField(board, 18));
            Assert.Equal(FieldArray.BorderChangeType.RIGHT, board.borderChangeType);

            // The sum expects 150 for the crossing with PLUS_100, -200 for the one with MINUS250,
            // and 50 each for the straight and the curve. The last move into used-up 18 still
            // scores field 17.
            Assert.Equal(150 - 200 + 50 + 50, board.getPoints());
            Assert.Equal(1, board.getBonusCount());
            Assert.Equal(1, board.getMalusCount());
            Assert.True(new[] { 18, 11, 10, 17 }.All(n => board.fieldArray[n].hasBeenUsed));

            board.resetBorderChange();
            Assert.False(board.isBorderChange());
        }

        [Fact]
        public void TheDrivingCarCrashes_AtAUsedUpField_AndAtTheBoardsEdge()
        {
            using GameDriver d = new GameDriver();
            d.StartNewGame();
            d.Lay(18, Field.FieldType.ARROW_STRAIGHT, Field.FieldRotation.TOP).deactivate();
            d.Frames(450);
            // 312 is the top of row 3 (120 + 3 × 64), so the car crashed above the start field, in
            // used-up 18.
            Assert.True(d.Car.isCrashed());
            Assert.True(d.Car.getPosition().Y < 312);

            // Game over, the highscore screen, the main menu and a new game.
            d.Tap(Button.Start);
            d.Tap(Button.B);
            d.Tap(Button.A, 2);
            d.Lay(18, Field.FieldType.ARROW_STRAIGHT, Field.FieldRotation.DOWN);
            d.Lay(11, Field.FieldType.ARROW_STRAIGHT, Field.FieldRotation.TOP);
            d.Lay(4, Field.FieldType.ARROW_CROSSING, Field.FieldRotation.TOP);
            d.Frames(700);
            Assert.False(d.Car.isCrashed());
            Assert.Equal(4, d.Board.findField(d.Car.getPosition()));
            d.Frames(250);
            // The car's Y is above 120, the board's top edge, so the car crashed when it left the
            // board.
            Assert.True(d.Car.isCrashed());
            Assert.True(d.Car.getPosition().Y < 120);
            // Only 18 and 11 score, 50 each. Off the board findField keeps 4 as the car's field,
            // so 4 is never left and never scores.
            Assert.Equal(100, d.Board.getPoints());
        }

        [Fact]
        public void GetTargetRotation_AnswersOncePerField_OffTheBoardInvalid()
        {
            using GameDriver d = new GameDriver();
            d.StartNewGame();
            FieldArray board = d.Board;
            d.Lay(18, Field.FieldType.ARROW_LEFTDOWN, Field.FieldRotation.TOP);

            // UNCHANGED shows that field 25 was already answered while the game started.
            Assert.Equal(Field.TargetRotation.UNCHANGED, board.getTargetRotation(InField(board, 25), Field.TargetRotation.UP));
            Assert.Equal(Field.TargetRotation.LEFT, board.getTargetRotation(InField(board, 18), Field.TargetRotation.UP));
            Assert.Equal(Field.TargetRotation.UNCHANGED, board.getTargetRotation(InField(board, 18), Field.TargetRotation.UP));
            // Y = 100 is above the board, so getFieldNr gives -1 and the answer is
            // INVALID_MOVEMENT. (329, 90) is field -1 again, so it gets UNCHANGED.
            Assert.Equal(Field.TargetRotation.INVALID_MOVEMENT, board.getTargetRotation(new Vector2(329, 100), Field.TargetRotation.UP));
            Assert.Equal(Field.TargetRotation.UNCHANGED, board.getTargetRotation(new Vector2(329, 90), Field.TargetRotation.UP));
        }

        [Fact]
        public void ThePercentagesDecideTheTypes()
        {
            using GameDriver d = new GameDriver();
            d.StartNewGame();
            FieldArray board = d.Board;
            // With all the weight on straight, random.Next(100) is never below 0 and always below
            // 100, so every field except the start field is ARROW_STRAIGHT.
            board.setCurvePercentageMax(0);
            board.setStraightPercentageMax(100);
            board.setCrossingPercentageMax(0);
            board.setDecoPercentageMax(0);
            board.reset(false, false);

            Assert.Equal(Field.FieldType.START, board.fieldArray[25].getFieldType());
            Assert.Equal(Field.FieldRotation.TOP, Get<Field.FieldRotation>(board.fieldArray[25], "rotation"));
            Assert.All(board.fieldArray.Where((field, n) => n != 25), field => Assert.Equal(Field.FieldType.ARROW_STRAIGHT, field.getFieldType()));
        }

        [Fact]
        public void Refill_ReplacesOnlyUsedUpFields()
        {
            using GameDriver d = new GameDriver();
            d.StartNewGame();
            FieldArray board = d.Board;
            // Clone copies only the references, so deactivating before[3] and before[40] uses up
            // the board's own fields.
            Field[] before = (Field[])board.fieldArray.Clone();
            before[3].deactivate();
            before[40].deactivate();

            board.refillField();

            Assert.False(board.fieldArray[3].hasBeenUsed || board.fieldArray[40].hasBeenUsed);
            Assert.Equal(before[3].getPosition(), board.fieldArray[3].getPosition());
            // This compares references, so exactly the two used-up fields were replaced.
            Assert.Equal(new[] { 3, 40 }, Enumerable.Range(0, before.Length).Where(n => board.fieldArray[n] != before[n]));
        }

        [Fact]
        public void NextLevelKeepsThePoints_ResetClearsThem_BothLayANewBoardWithTheCursorOnTheStart()
        {
            using GameDriver d = new GameDriver();
            d.StartNewGame();
            FieldArray board = d.Board;
            d.Lay(18, Field.FieldType.ARROW_CROSSING, Field.FieldRotation.TOP, Field.BonusTypes.MINUS100);
            board.startGamePlay();
            board.findField(InField(board, 18));
            board.findField(InField(board, 11));
            // Leaving 18 scores its crossing with MINUS100 (-50, as asserted below), and the
            // cursor moves from 25 to 24.
            board.moveLeft();
            Field[] before = (Field[])board.fieldArray.Clone();

            board.nextLevel(true);
            Assert.Equal(-50, board.getPoints());
            // newBoard resets the bonus and malus counts, puts the cursor back on 25 and gives
            // every field a new object.
            Assert.Equal(0, board.getMalusCount());
            Assert.Equal(25, Get<int>(board, "cursorFieldNr"));
            Assert.False(board.fieldArray[25].hasBeenUsed);
            Assert.DoesNotContain(board.fieldArray, field => before.Contains(field));

            board.reset(false, false);
            Assert.Equal(0, board.getPoints());
        }
    }
}
