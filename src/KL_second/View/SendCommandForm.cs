/*
 * Dialog that sends one controller-wide command, picked from comboBox1, to the controller at
 * klAddress through the caller's Modbus master, then closes. Apply maps the selected index to a
 * code for MaCommands.SendKlCommand, and Cancel closes without sending.
 */
using System;
using System.Windows.Forms;
using Modbus.Device;
using KL_second.MA;

namespace KL_second.View
{
    public partial class SendCommandForm : Form
    {
        /// <summary>
        /// The target controller and master, kept from the constructor and used only when Apply is
        /// clicked.
        /// </summary>
        private readonly byte klAddress;
        private readonly IModbusSerialMaster mb;

        public SendCommandForm(byte klAddress, IModbusSerialMaster mb)
        {
            this.klAddress = klAddress;
            this.mb = mb;
            InitializeComponent();
        }

        /// <summary>
        /// Codes follow the list order in InitializeComponent as on/off pairs. Indices 0/1 send
        /// 3/5, 2/3 send 4/6, 4/5 send 7/11, 6/7 send 8/12, and 8/9 send 9/13. Reordering the items
        /// changes which code each label sends.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // Starts as true so that the no-connection message stays hidden when no case runs.
            bool sent = true;
            switch (comboBox1.SelectedIndex)
            {
                case 0:
                    // A new MaCommands per click is enough because SendKlCommand uses none of its
                    // lamp table.
                    sent = new MaCommands().SendKlCommand(klAddress, mb, 3);
                    break;
                
                case 1:
                    sent = new MaCommands().SendKlCommand(klAddress, mb, 5);
                    break;

                case 2:
                    sent = new MaCommands().SendKlCommand(klAddress, mb, 4);
                    break;

                case 3:
                    sent = new MaCommands().SendKlCommand(klAddress, mb, 6);
                    break;

                case 4:
                    sent = new MaCommands().SendKlCommand(klAddress, mb, 7);
                    break;

                case 5:
                    sent = new MaCommands().SendKlCommand(klAddress, mb, 11);
                    break;

                case 6:
                    sent = new MaCommands().SendKlCommand(klAddress, mb, 8);
                    break;

                case 7:
                    sent = new MaCommands().SendKlCommand(klAddress, mb, 12);
                    break;

                case 8:
                    sent = new MaCommands().SendKlCommand(klAddress, mb, 9);
                    break;

                case 9:
                    sent = new MaCommands().SendKlCommand(klAddress, mb, 13);
                    break;
            }

            // With nothing selected (index -1) no command is sent, but the form still closes.
            // A failed send is told to the user before it closes.
            if (!sent)
                MessageBox.Show(this, "Нет связи с КЛ", "Команда не выполнена");
            Close();
        }

        /// <summary>
        /// Closes without sending anything.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
