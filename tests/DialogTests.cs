using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using KL_second.MA;
using KL_second.View;
using Xunit;

namespace KL_second.Tests
{
    public class DialogTests
    {
        [Fact]
        public void ChangeAddressFormSendsTheNewAddressAndCloses()
        {
            var map = new RegisterMap();
            var form = new ChangeAddressForm(1, map, 4, new MaCommands(), new List<int> { 4 }, null);
            form.Show();
            form.Controls["newAddressTextBox"].Text = "10";
            ((Button)form.Controls["OkChangeButton"]).PerformClick();

            Assert.Equal(new[] { "5222:0580,0A00" }, map.Writes);
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void SendCommandFormSendsTheChosenCommandOnly()
        {
            var map = new RegisterMap();
            var nothingChosen = new SendCommandForm(1, map);
            nothingChosen.Show();
            ((Button)nothingChosen.Controls["button1"]).PerformClick();
            Assert.Empty(map.Writes);

            var form = new SendCommandForm(1, map);
            form.Show();
            ((ComboBox)form.Controls["comboBox1"]).SelectedIndex = 1;
            ((Button)form.Controls["button1"]).PerformClick();
            Assert.Equal(new[] { "5222:0005,0000" }, map.Writes);
        }

        [Fact]
        public void PropertyFormShowsTheWarningBitInTheWarningRow()
        {
            // Module 1 is an ИПТ with its warning bit set and its fire bit clear.
            var map = new RegisterMap().SetByte(10000, 1, 2).Set(10408, 0x0002);
            var form = new PropertyForm(1, map, 1);
            form.Show();
            var list = (ListView)form.Controls["listView1"];
            var watch = Stopwatch.StartNew();
            while (list.Items[3].SubItems.Count < 2 && watch.ElapsedMilliseconds < 5000)
                Application.DoEvents();

            Assert.Equal(new[] { "Тип", "ИПТ" }, new[] { list.Items[0].Text, list.Items[0].SubItems[1].Text });
            Assert.Equal(new[] { "Пожар", "Нет" }, new[] { list.Items[2].Text, list.Items[2].SubItems[1].Text });
            Assert.Equal(new[] { "Внимание", "Да" }, new[] { list.Items[3].Text, list.Items[3].SubItems[1].Text });
            form.DialogResult = DialogResult.Cancel;
            form.Close();
        }
    }
}
