/*
 * A small dialog that asks for a new address for the device shown as АУ-(previousAddress + 1). On
 * OK, the typed number is reduced by one and range-checked by the NewAddress setter. It is then
 * sent through MaCommands.ChangeAddressCommand with the KL address and the Modbus master. The form
 * closes only when that command reports success.
 */
using Common;
using Modbus.Device;
using MA;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace KL_second.View
{
    public class ChangeAddressForm : Form
    {
        public KL_second.Main_Window.MainWindow MyParent { get; set; }

        private int NewAddress
        {
            set
            {
                // The user types a one-based number that is stored zero-based. Typed 1 to 251
                // store 0 to 250; for example, 1 stores 0, while 0 or 252 throw
                // IndexOutOfRangeException.
                value--;
                if (value >= 0 & value < 251)
                    _newAddress = value;
                else
                    throw new IndexOutOfRangeException();
            }
        }
        /// <summary>
        /// -1 means no valid address has been accepted yet.
        /// </summary>
        private int _newAddress = -1;

        private KL_second.MA.MaCommands _maCommands;

        private System.Collections.Generic.List<int> _listOfOnMa;
        private byte _klAddress;

        private IModbusSerialMaster _mb;

        private int _previousAddress;

        public ChangeAddressForm(byte klAddress, IModbusSerialMaster mb, int previousAddress, KL_second.MA.MaCommands maCommands, System.Collections.Generic.List<int> listOfOnMa, KL_second.Main_Window.MainWindow parent)
        {
            _klAddress = klAddress;
            _mb = mb;
            _previousAddress = previousAddress;
            _maCommands = maCommands;

            InitializeComponent();
            // The stored address is zero-based, so the label adds one to match what the user
            // types.
            previousMaLabel.Text = String.Format("Задать новый адрес АУ-{0}?", previousAddress + 1);
            this.AcceptButton = OkChangeButton;
            this.CancelButton = CancelChangeButton;
            _maCommands = maCommands;
            _listOfOnMa = listOfOnMa;
            MyParent = parent;
        }
        private IContainer components = null;

        private Label label1;
        private Label previousMaLabel;

        private TextBox newAddressTextBox;


        private Button CancelChangeButton;
        private Button OkChangeButton;

        private void OkChangeButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Empty or non-numeric text and out-of-range numbers reach the catch; a command that
                // fails is reported apart. Either way the form stays open.
                NewAddress = Convert.ToInt32(newAddressTextBox.Text);
                if (!_maCommands.ChangeAddressCommand(_klAddress, _mb, _previousAddress, _newAddress))
                {
                    MessageBox.Show("Нет связи с КЛ");
                    return;
                }
            }
            catch { MessageBox.Show("Адрес введен некорректно"); return; }
            if (_newAddress != -1)
                Close();
        }

        private void CancelChangeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.previousMaLabel = new Label();
            this.newAddressTextBox = new TextBox();
            this.OkChangeButton = new Button();
            this.CancelChangeButton = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Segoe UI", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label1.Location = new System.Drawing.Point(12, 42);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(223, 35);
            this.label1.TabIndex = 0;
            this.label1.Text = "Введите новый адрес:";

            // 
            // previousMaLabel
            // 
            this.previousMaLabel.Font = new System.Drawing.Font("Segoe UI", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.previousMaLabel.Location = new System.Drawing.Point(12, 7);
            this.previousMaLabel.Name = "previousMaLabel";
            this.previousMaLabel.Size = new System.Drawing.Size(281, 33);
            this.previousMaLabel.TabIndex = 1;
            this.previousMaLabel.Text = "Задать новый адрес АУ- ?";

            // 
            // newAddressTextBox
            // 
            this.newAddressTextBox.Location = new Point(223, 42);
            this.newAddressTextBox.Margin = new Padding(3, 2, 3, 2);
            this.newAddressTextBox.Name = "newAddressTextBox";
            this.newAddressTextBox.Size = new Size(100, 22);
            this.newAddressTextBox.TabIndex = 2;
            //
            //Button change
            //
            this.OkChangeButton.BackColor = Color.FromArgb(192, 255, 192);
            this.OkChangeButton.FlatStyle = FlatStyle.Flat;
            this.OkChangeButton.Location = new Point(76, 79);
            this.OkChangeButton.Margin = new Padding(3, 2, 3, 2);
            this.OkChangeButton.Name = "OkChangeButton";
            this.OkChangeButton.Size = new Size(75, 26);
            this.OkChangeButton.TabIndex = 3;
            this.OkChangeButton.Text = "ОК";
            this.OkChangeButton.UseVisualStyleBackColor = false;
            this.OkChangeButton.Click += new EventHandler(OkChangeButton_Click);

            //
            //Cancel button
            //
            this.CancelChangeButton.BackColor = Color.MistyRose;
            this.CancelChangeButton.FlatStyle = FlatStyle.Flat;
            this.CancelChangeButton.Location = new Point(184, 79);
            this.CancelChangeButton.Margin = new Padding(3, 2, 3, 2);
            this.CancelChangeButton.Name = "CancelChangeButton";
            this.CancelChangeButton.Size = new Size(75, 26);
            this.CancelChangeButton.TabIndex = 4;
            this.CancelChangeButton.Text = "Отмена";
            this.CancelChangeButton.UseVisualStyleBackColor = false;
            this.CancelChangeButton.Click += new EventHandler(CancelChangeButton_Click);
            //
            // ChangeAddressForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.ClientSize = new System.Drawing.Size(335, 114);
            this.Controls.Add(CancelChangeButton);
            this.Controls.Add(OkChangeButton);
            this.Controls.Add(newAddressTextBox);
            this.Controls.Add(previousMaLabel);
            this.Controls.Add(label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "ChangeAddressForm";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
