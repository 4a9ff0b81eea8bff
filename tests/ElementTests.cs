/*
 * Checks how CreateList turns per-module values into (text, colour) cells for the module table,
 * with one cell for each module index in the given list, in that order. Before every test the
 * constructor loads module types into AllMaState, and the cell a value gets depends on that type.
 * Cells reduces each ElementInListView to a tuple so the arrays compare by value.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Common;
using MA;
using Xunit;
using static KL_second.ListOfElementInListViewCreator;

namespace KL_second.Tests
{
    /// <summary>
    /// CreateElement through CreateList, as the module table uses it.
    /// </summary>
    public class ElementTests
    {
        /// <summary>
        /// xUnit builds a new instance for each Fact, so the type map is loaded again before every
        /// test, and a failed load fails the test here instead of showing up as wrong cells.
        /// </summary>
        public ElementTests()
        {
            // 0 ИПТ, 1 МКВ2, 2 ИПР, 3 УДП, 4 ИПТСИ
            var map = new RegisterMap().SetByte(10000, 0, 2).SetByte(10000, 1, 8).SetByte(10000, 2, 1)
                .SetByte(10000, 3, 7).SetByte(10000, 4, 3);
            Assert.Equal(Error.NOERR, AllMaState.MaGetType(1, map));
        }

        private static (string, Color)[] Cells(List<ElementInListView> cells) =>
            cells.Select(c => (c.ElementValue, c.ElementColor)).ToArray();

        [Fact]
        public void FireIsYesOnlyForFireDetectors()
        {
            // Both inputs are true, but only index 0, the ИПТ, gives "Да" in red; the МКВ2 at
            // index 1 gets the black "-".
            var cells = CreateList(new List<bool> { true, true }, Functions.CHECK_IS_FIRE, new List<int> { 0, 1 });
            Assert.Equal(new[] { ("Да", Color.Red), ("-", Color.Black) }, Cells(cells));
        }

        [Fact]
        public void KeyByteShowsKeyState()
        {
            // Byte 1 gives "Замкнут" in green and 0 gives "Разомкнут" in red.
            var cells = CreateList(new List<byte> { 1, 0 }, Functions.CHECK_KEY, new List<int> { 0, 1 });
            Assert.Equal(new[] { ("Замкнут", Color.Green), ("Разомкнут", Color.Red) }, Cells(cells));
        }

        [Fact]
        public void IonistersGiveStateOrChargeByColumn()
        {
            // All five modules share one IonistersState(8), so only the type decides. Index 4
            // (ИПТСИ) gets a real value in both columns, and index 0 gets "-".
            var states = Enumerable.Repeat(new IonistersState(8), 5).ToList();
            var on = new List<int> { 4, 0 };
            Assert.Equal(new[] { ("Норма", Color.Green), ("-", Color.Black) },
                Cells(CreateList(states, Functions.CHECK_IONISTER_STATE, on)));
            Assert.Equal(new[] { ("Вкл", Color.Red), ("-", Color.Black) },
                Cells(CreateList(states, Functions.CHECK_IONISTER_CHARGE, on)));
        }

        [Fact]
        public void ButtonColumnTakesIprOrUdpListByType()
        {
            var ipr = Enumerable.Repeat(new IprButtonState(1), 5).ToList();
            var udp = Enumerable.Repeat(new UdpButtonState(2), 5).ToList();
            // The ИПР at index 2 takes its cell from the first list and the УДП at index 3 from
            // the second; index 0 matches neither and shows "-".
            var cells = CreateList(ipr, udp, new List<int> { 2, 3, 0 });
            Assert.Equal(new[] { ("Нажата", Color.Red), ("Не нажата", Color.Green), ("-", Color.Black) }, Cells(cells));
        }
    }
}
