/*
 * Drives the address-change, command and property windows against an in-memory register map.
 * Buttons are clicked in code, and the tests check the register writes that result, what
 * ClosedWhile counts during a failing click and what rows the property list shows. The map's
 * Failures make a chosen register throw, and Writes lists completed writes as register and hex
 * words. Property windows fill their list after showing, so the tests pump the message loop under
 * a time limit. Static settings such as the cross-thread check and the main logger change only
 * inside try blocks whose finally restores them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Forms;
using Common;
using KL_second.MA;
using KL_second.View;
using Serilog;
using Xunit;

namespace KL_second.Tests
{
    public class DialogTests
    {
        [Fact]
        public void ChangeAddressFormSendsTheNewAddressAndCloses()
        {
            var map = new RegisterMap();
            // Writes to 5222 throw, so with a valid address the first click fails in the command
            // and not in parsing.
            map.Failures[5222] = new TimeoutException();
            var form = new ChangeAddressForm(1, map, 4, new MaCommands(), new List<int> { 4 }, null);
            form.Show();
            var ok = (Button)form.Controls["OkChangeButton"];
            form.Controls["newAddressTextBox"].Text = "10";
            // A command that fails, and then bad text after a valid address, each keep the form open.
            Assert.Equal(1, MessageBoxes.ClosedWhile(ok.PerformClick));
            Assert.False(form.IsDisposed);
            form.Controls["newAddressTextBox"].Text = "abc";
            Assert.Equal(1, MessageBoxes.ClosedWhile(ok.PerformClick));
            Assert.False(form.IsDisposed);

            map.Failures.Clear();
            form.Controls["newAddressTextBox"].Text = "10";
            ok.PerformClick();
            // Only the last click left a write; the failing and rejected clicks added none. Its
            // words are the ones FourBytesToCommand builds from 5, 128, 10, 0, with 10 the typed
            // address.
            Assert.Equal(new[] { "5222:0580,0A00" }, map.Writes);
            // A successful send closes and disposes the form.
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void SendCommandFormSendsTheChosenCommandOnly()
        {
            var map = new RegisterMap();
            var nothingChosen = new SendCommandForm(1, map);
            nothingChosen.Show();
            ((Button)nothingChosen.Controls["button1"]).PerformClick();
            // With no command chosen, the button writes nothing.
            Assert.Empty(map.Writes);

            var form = new SendCommandForm(1, map);
            form.Show();
            ((ComboBox)form.Controls["comboBox1"]).SelectedIndex = 1;
            ((Button)form.Controls["button1"]).PerformClick();
            // Index 1 writes 5 and 0 to the same register the address change uses.
            Assert.Equal(new[] { "5222:0005,0000" }, map.Writes);

            map.Failures[5222] = new TimeoutException();
            var failing = new SendCommandForm(1, map);
            failing.Show();
            ((ComboBox)failing.Controls["comboBox1"]).SelectedIndex = 1;
            // The failing write surfaces through ClosedWhile instead of escaping the click.
            Assert.Equal(1, MessageBoxes.ClosedWhile(((Button)failing.Controls["button1"]).PerformClick));
        }

        private static ListView ShowProperties(PropertyForm form, int lastRow)
        {
            form.Show();
            var list = (ListView)form.Controls["listView1"];
            var watch = Stopwatch.StartNew();
            // Rows get their values after the form shows, so this loop pumps messages until the
            // last expected row has a value or 5 seconds pass. On timeout the list comes back
            // unfilled, and the asserts that follow fail.
            while (list.Items[lastRow].SubItems.Count < 2 && watch.ElapsedMilliseconds < 5000)
                Application.DoEvents();
            return list;
        }

        [Fact]
        public void PropertyFormShowsTheWarningBitInTheWarningRow()
        {
            // Module 1 is an ИПТ with its warning bit set and its fire bit clear; module 3 an МКВ2А
            // with input 1 closed and input 2 open.
            var map = new RegisterMap().SetByte(10000, 1, 2).Set(10408, 0x0002).SetByte(10000, 3, 14).Set(12638, 0x2100);
            // The rows are written on the window's own thread, as .NET checks under a debugger.
            Control.CheckForIllegalCrossThreadCalls = true;
            try
            {
                var form = new PropertyForm(1, map, 1);
                var list = ShowProperties(form, 3);

                Assert.Equal(new[] { "Тип", "ИПТ" }, new[] { list.Items[0].Text, list.Items[0].SubItems[1].Text });
                Assert.Equal(new[] { "Пожар", "Нет" }, new[] { list.Items[2].Text, list.Items[2].SubItems[1].Text });
                Assert.Equal(new[] { "Внимание", "Да" }, new[] { list.Items[3].Text, list.Items[3].SubItems[1].Text });
                form.DialogResult = DialogResult.Cancel;
                form.Close();

                var mkv2a = new PropertyForm(1, map, 3);
                list = ShowProperties(mkv2a, 6);
                // Rows 5 and 6 hold the module's two inputs, closed first, as set in the map.
                Assert.Equal(new[] { "Задвиж закр", "Задвиж откр" }, new[] { list.Items[5].SubItems[1].Text, list.Items[6].SubItems[1].Text });
                mkv2a.DialogResult = DialogResult.Cancel;
                mkv2a.Close();
            }
            finally
            {
                // The flag is static, so it is reset here for the tests that follow.
                Control.CheckForIllegalCrossThreadCalls = false;
            }
        }

        [Fact]
        public void PropertyFormOfAModuleThatDoesNotAnswerOpensAndLogsWhy()
        {
            var map = new RegisterMap();
            // Reads of register 10000 time out, so the module never answers.
            map.Failures[10000] = new TimeoutException();
            // Built on a pool thread with a 5 second limit, so a hang fails the test instead of
            // blocking it. The object still comes back, with no control type.
            var opening = Task.Run(() => new OneMa(1, map, 1, true));
            Assert.True(opening.Wait(5000));
            Assert.Null(opening.Result._ControlType);

            var lines = new LogLines();
            var logger = Logger.MainLogger;
            // MainLogger is swapped for one writing into LogLines so the stop message can be
            // awaited. The finally puts the old logger back.
            Logger.MainLogger = new LoggerConfiguration().WriteTo.Sink(lines).CreateLogger();
            try
            {
                var form = new PropertyForm(1, map, 1);
                form.Show();
                var watch = Stopwatch.StartNew();
                // Opening the window must not throw. The loop waits, up to 5 seconds, for the stop
                // message to be logged.
                while (!lines.Messages.Contains("Опрос свойств МА 2 остановлен") && watch.ElapsedMilliseconds < 5000)
                    Application.DoEvents();
                Assert.Contains("Опрос свойств МА 2 остановлен", lines.Messages);
                form.DialogResult = DialogResult.Cancel;
                form.Close();
            }
            finally
            {
                Logger.MainLogger = logger;
            }
        }
    }
}
