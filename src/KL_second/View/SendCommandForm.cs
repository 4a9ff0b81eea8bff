using System;
using System.Windows.Forms;
using Modbus.Device;
using KL_second.MA;

namespace KL_second.View
{
    public partial class SendCommandForm : Form
    {
        private readonly byte klAddress;
        private readonly IModbusSerialMaster mb;

        public SendCommandForm(byte klAddress, IModbusSerialMaster mb)
        {
            this.klAddress = klAddress;
            this.mb = mb;
            InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Combo items and command codes are not in the same order: index 0 sends 3, index 1
            // sends 5, index 2 sends 4. Reordering the combo list changes which command goes out.
            switch (comboBox1.SelectedIndex)
            {
                case 0:
                    new MaCommands().SendKlCommand(klAddress, mb, 3);
                    break;
                
                case 1:
                    new MaCommands().SendKlCommand(klAddress, mb, 5);
                    break;

                case 2:
                    new MaCommands().SendKlCommand(klAddress, mb, 4);
                    break;

                case 3:
                    new MaCommands().SendKlCommand(klAddress, mb, 6);
                    break;

                case 4:
                    new MaCommands().SendKlCommand(klAddress, mb, 7);
                    break;

                case 5:
                    new MaCommands().SendKlCommand(klAddress, mb, 11);
                    break;

                case 6:
                    new MaCommands().SendKlCommand(klAddress, mb, 8);
                    break;

                case 7:
                    new MaCommands().SendKlCommand(klAddress, mb, 12);
                    break;

                case 8:
                    new MaCommands().SendKlCommand(klAddress, mb, 9);
                    break;

                case 9:
                    new MaCommands().SendKlCommand(klAddress, mb, 13);
                    break;
            }

            // With nothing selected (index -1) no command is sent, but the form still closes.
            // SendKlCommand swallows send failures, so no error reaches the user.
            Close();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
