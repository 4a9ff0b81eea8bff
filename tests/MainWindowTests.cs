/*
 * Drives MainWindow's module table and module context menu against a RegisterMap. ReadModules
 * loads the module data first, and then Show and ShowModuleTable build the rows. Menu commands
 * become register writes, which the map records. Cell finds a column by its header text, so the
 * checks do not depend on column order.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Common;
using ControlLines;
using KL_second.MA;
using KL_second.Main_Window;
using Xunit;

namespace KL_second.Tests
{
    public class MainWindowTests
    {
        private static (string, Color) Cell(MainWindow window, ListViewItem row, string header)
        {
            // First throws if no header matches, so a renamed column fails the test.
            int column = window.moduleTable.Columns.Cast<ColumnHeader>().First(c => c.Text == header).Index;
            return (row.SubItems[column].Text, row.SubItems[column].ForeColor);
        }

        [Fact]
        public void ModuleTableShowsPresentModulesSortedByColumn()
        {
            // 0 ИПТ on fire, 1 type 0 (absent), 2 МКВ4 with input 1 closed, 5 ИПР
            var map = new RegisterMap().SetByte(10000, 0, 2).SetByte(10000, 2, 9).SetByte(10000, 5, 1)
                .Set(10376, 0x0001).Set(11508 + 2, 0x0001);
            // This must succeed before the window is built, because the table is filled from what
            // was read.
            Assert.Equal(Error.NOERR, MainWindow.ReadModules(1, map));
            using (var window = new MainWindow())
            {
                window.Show();
                window.ShowModuleTable();
                var rows = window.moduleTable.Items.Cast<ListViewItem>().ToArray();
                // Row text is the module index plus one (0, 2, 5 become 1, 3, 6). Module 1 has
                // type 0 and gets no row.
                Assert.Equal(new[] { "1", "3", "6" }, rows.Select(r => r.Text));
                Assert.Equal(new[] { ("ИПТ", Color.Black), ("МКВ4", Color.Black), ("ИПР", Color.Black) },
                    rows.Select(r => Cell(window, r, "Тип")));
                // The ИПР gets "Нет" in green, while the МКВ4 gets "-" because the fire column
                // does not apply to it.
                Assert.Equal(new[] { ("Да", Color.Red), ("-", Color.Black), ("Нет", Color.Green) },
                    rows.Select(r => Cell(window, r, "Пожар")));
                Assert.Equal(new[] { ("-", Color.Black), ("Замкнут", Color.Red), ("-", Color.Black) },
                    rows.Select(r => Cell(window, r, "Вход 1")));

                // After two clicks on column 0 the order is descending. ShowModuleTable has to be
                // called again before the new order shows in the rows.
                window.ModuleTable_ColumnClick(null, new ColumnClickEventArgs(0));
                window.ModuleTable_ColumnClick(null, new ColumnClickEventArgs(0));
                window.ShowModuleTable();
                Assert.Equal(new[] { "6", "3", "1" }, window.moduleTable.Items.Cast<ListViewItem>().Select(r => r.Text));
            }
        }

        [Fact]
        public void FailedModuleReadIsReported()
        {
            var map = new RegisterMap();
            map.Failures[10376] = new TimeoutException();
            // A timeout on this register makes the whole read report TIMEOUTERR.
            Assert.Equal(Error.TIMEOUTERR, MainWindow.ReadModules(1, map));
        }

        [Fact]
        public void ModuleMenuCommandsWriteTheirCodes()
        {
            var map = new RegisterMap();
            using (var window = new MainWindow { _mb = map, _kl = new ControlLine(1) })
            {
                // PrepareModuleMenu selects module 4 and refreshes the Checked marks, so it is
                // called again before each check of yellowDiodMenuItem.
                window.PrepareModuleMenu(4);
                window.YellowDiodMenuItem_Click(null, EventArgs.Empty);
                window.PrepareModuleMenu(4);
                Assert.True(window.yellowDiodMenuItem.Checked);
                window.YellowDiodMenuItem_Click(null, EventArgs.Empty);
                window.PrepareModuleMenu(4);
                Assert.False(window.yellowDiodMenuItem.Checked);

                window.releTextBox.Text = "90";
                window.ReleMenuItem_Click(null, EventArgs.Empty);
                // Writes keeps every write in order. The first two entries come from the two lamp
                // clicks above and the third from the relay item; all three go to register 5222.
                Assert.Equal(new[] { "5222:0547,0000", "5222:0546,0000", "5222:055A,0000" }, map.Writes);

                // A lamp command that is not answered is told to the user, and the lamp stays off.
                map.Failures[5222] = new TimeoutException();
                // With register 5222 failing, the click opens exactly one message box. ClosedWhile
                // closes it so the test does not block.
                Assert.Equal(1, MessageBoxes.ClosedWhile(() => window.YellowDiodMenuItem_Click(null, EventArgs.Empty)));
                window.PrepareModuleMenu(4);
                Assert.False(window.yellowDiodMenuItem.Checked);
                // The failure is cleared so the writes below go through.
                map.Failures.Clear();
            }

            // "On" sent twice leaves the lamp on.
            var commands = new MaCommands();
            // Sending "on" a second time sets the state again rather than toggling it.
            commands.ChangeDiodCommand(1, map, 4, Color.Red, true);
            commands.ChangeDiodCommand(1, map, 4, Color.Red, true);
            Assert.True(commands.GetDiodsState(4).RedDiod);
        }
    }
}
