/*
 * Pins the decoders that turn raw register codes into the texts, colours and numbers shown for
 * modules, each case comparing a fixed input with a literal expected result. The tests share no
 * state and need no order. Only the sorter test changes one object between assertions, so its
 * later checks depend on the order and column set before them.
 */
using System.Drawing;
using System.Windows.Forms;
using Common;
using MA;
using Xunit;

namespace KL_second.Tests
{
    /// <summary>
    /// The decoding rules the module table and the property window rest on.
    /// </summary>
    public class DecodingTests
    {
        [Fact]
        public void ControlTypeCodes()
        {
            // Codes 1, 13 and 19 each map to a type name. 0 and 20, on either side of the named
            // codes tested, both give the same --- placeholder.
            Assert.Equal("ИПР", ControlType.GetMaType(1));
            Assert.Equal("МКВ2Р2", ControlType.GetMaType(13));
            Assert.Equal("ИПД-И", ControlType.GetMaType(19));
            Assert.Equal("---", ControlType.GetMaType(0));
            Assert.Equal("---", ControlType.GetMaType(20));
        }

        [Fact]
        public void ConnectionTextsAndColours()
        {
            // Text and colour are checked as one tuple, so a right text with a wrong colour still
            // fails. Code 6 yields the dash in black.
            Assert.Equal(("Норма", Color.Green), (new Connection(0).Connect, new Connection(0).ConnectColor));
            Assert.Equal(("Двойной адрес", Color.Red), (new Connection(2).Connect, new Connection(2).ConnectColor));
            Assert.Equal(("Не отвечает", Color.Orange), (new Connection(4).Connect, new Connection(4).ConnectColor));
            Assert.Equal(("-", Color.Black), (new Connection(6).Connect, new Connection(6).ConnectColor));
        }

        [Fact]
        public void InOutElementDecodesByType()
        {
            // МКВ2Р2: channels 3 and 4 are outputs even when inputs are asked for.
            var mkv2r2 = new InOutElement("МКВ2Р2", 1, 0, 1, 2, true);
            // Channels 1 and 2 read 1 and 0 with the input texts the МКВ4 case below uses.
            // Channels 3 and 4 read 1 and 2 with the МКР4 output texts for those codes.
            Assert.Equal(new[] { "Замкнут", "Разомкнут", "Вкл", "Неиспр оптореле" },
                new[] { mkv2r2.State1, mkv2r2.State2, mkv2r2.State3, mkv2r2.State4 });
            // A closed input shows red.
            Assert.Equal(Color.Red, mkv2r2.StateColor1);

            // МКВ2А: valve positions on two inputs, "-" for the others.
            var mkv2a = new InOutElement("МКВ2А", 1, 2, 3, 3, false);
            // These are decoded as valve positions although the last argument is false, so for
            // this type the type name, not that flag, picks the texts.
            Assert.Equal(new[] { "Задвиж закр", "Задвиж откр", "-", "-" },
                new[] { mkv2a.State1, mkv2a.State2, mkv2a.State3, mkv2a.State4 });
            Assert.Equal(Color.Green, mkv2a.StateColor1);
            // SetInColor gives the same green from the text alone, so a colour can be found from
            // the decoded text.
            Assert.Equal(Color.Green, InOutElement.SetInColor("Задвиж закр"));

            var inputs = new InOutElement("МКВ4", 0, 1, 2, 3, true);
            // Input codes 0 to 3 in order: open, closed, break, short.
            Assert.Equal(new[] { "Разомкнут", "Замкнут", "Обрыв", "КЗ" },
                new[] { inputs.State1, inputs.State2, inputs.State3, inputs.State4 });
            var outputs = new InOutElement("МКР4", 0, 1, 2, 3, false);
            Assert.Equal(new[] { "Выкл", "Вкл", "Неиспр оптореле", "Неопр неиспр" },
                new[] { outputs.State1, outputs.State2, outputs.State3, outputs.State4 });
            // Code 4, one past the last output text above, falls to the undetermined text.
            Assert.Equal("Не опред", InOutElement.SetOutState(4));
        }

        [Fact]
        public void IonistersStateReadsChargeBitApart()
        {
            // In binary the three cases are 1001, 0011 and 1100. Вкл goes with the two that have
            // the 8 bit set, and the state text differs in each.
            var partly = new IonistersState(9);
            Assert.Equal(("Частично разряжены", Color.Blue, "Вкл", Color.Red),
                (partly.State, partly.StateColor, partly.Charge, partly.ChargeStateColor));
            var defective = new IonistersState(3);
            Assert.Equal(("Неисправны", "Выкл"), (defective.State, defective.Charge));
            Assert.Equal(("Не опред", "Вкл"), (new IonistersState(12).State, new IonistersState(12).Charge));
        }

        [Fact]
        public void MkoStates()
        {
            var mko = new Mko(1, 1, 0, 2, 2);
            Assert.Equal(("Норма", Color.Green), (mko.PowerState, mko.PowerStateColor));
            Assert.Equal(("Неисправен", Color.Orange), (mko.OpState, mko.OpStateColor));
            Assert.Equal(("Обрыв", Color.Orange), (mko.LoState, mko.LoStateColor));
            Assert.Equal(("Прямое период", Color.Red), (mko.LoPowerState, mko.LoPowerStateColor));
            Assert.Equal("Пониж. напр", Mko.GetPowerState(0));
            // GetMkoColor works on the text GetLoPowerState returns, so the colour here is looked
            // up from a decoded text, giving purple for code 7.
            Assert.Equal(Color.Purple, Mko.GetMkoColor(Mko.GetLoPowerState(7)));
        }

        [Fact]
        public void BytesHelpers()
        {
            // Each word splits low byte first: 0x1234 gives 0x34, then 0x12.
            Assert.Equal(new byte[] { 0x34, 0x12 }, Bytes.GetBytes(new ushort[] { 0x1234 }));
            // Nibbles also come lowest first, giving 4, 3, 2, 1, so index 3 of GetHalfByte is the
            // top nibble, 1.
            Assert.Equal(new byte[] { 4, 3, 2, 1 }, Bytes.GetHalfBytes(new ushort[] { 0x1234 }));
            Assert.Equal(1, Bytes.GetHalfByte(0x1234, 3));
            // The position names the lower of the two bits. 0x0300 has bits 8 and 9 set and 0x00C0
            // has bits 6 and 7, so each gives 3.
            Assert.Equal(3, Bytes.GetTwoBits(0x0300, 8));
            Assert.Equal(3, Bytes.GetTwoBits(0x00C0, 6));
            Assert.True(Bytes.GetBit(0x8000, 15));
            Assert.False(Bytes.GetBit(0x8000, 7));
            Assert.Equal(0x12, Bytes.GetByteFromUshort(0x1234, Bit.HIGHT));
            // Four bytes pack into two words, first byte high: 5 and 128 give 0x0580, and 10 and 0
            // give 0x0A00.
            Assert.Equal(new ushort[] { 0x0580, 0x0A00 }, Bytes.FourBytesToCommand(5, 128, 10, 0));
        }

        [Fact]
        public void ToCelsiusFollowsTheThermistorCurve()
        {
            // Higher raw values give lower temperatures: 160 reads 24, 200 reads 9, and 0 gives
            // -273.
            Assert.Equal(24, AllMaState.ToCelsius(160));
            Assert.Equal(9, AllMaState.ToCelsius(200));
            Assert.Equal(-273, AllMaState.ToCelsius(0));
        }

        [Fact]
        public void ColumnSorterComparesNumbersAsNumbersAndTextAsText()
        {
            var nine = new ListViewItem(new[] { "9", "ИПТ" });
            var ten = new ListViewItem(new[] { "10", "ИПР" });
            var dash = new ListViewItem(new[] { "-", "ипт" });
            var sorter = new ListViewColumnSorter();
            // With no order set, the sorter reports 9 and 10 as equal.
            Assert.Equal(0, sorter.Compare(nine, ten));

            sorter.Order = SortOrder.Ascending;
            // Column 0 compares numerically, since as text "10" would sort before "9". The dash,
            // not a number, sorts before 10.
            Assert.True(sorter.Compare(nine, ten) < 0);
            Assert.True(sorter.Compare(dash, ten) < 0);
            sorter.SortColumn = 1;
            // Column 1 compares as text, putting ИПР before ИПТ, and ignores case, so ИПТ and ипт
            // are equal.
            Assert.True(sorter.Compare(ten, nine) < 0);
            Assert.Equal(0, sorter.Compare(nine, dash));

            sorter.Order = SortOrder.Descending;
            // Descending reverses the sign of the same comparison.
            Assert.True(sorter.Compare(ten, nine) > 0);
        }
    }
}
