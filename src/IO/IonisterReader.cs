/*
 * Reads ionistor state and voltage blocks from a control line over Modbus into static lists, and
 * provides a Windows Forms list dialog that can save a chosen serial port to Config.json. The
 * reader methods are static and share their result lists across all callers; each call replaces
 * only its own list after a successful read and reports the outcome as an Error value instead of
 * throwing. The dialog is filled with AddItems, shown modally and read back with GetSelectedItems,
 * while its extra button writes the selected Port's settings to disk.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Text;
using Modbus.Device;
using Common;
using System.Net.NetworkInformation;
using System;
using Modbus.Serial;
using System.Drawing;
using Newtonsoft.Json;
using System.IO;
using Newtonsoft.Json.Linq;

namespace IO
{
    /// <summary>
    /// The static lists stay null until their matching method first succeeds; each method swaps in
    /// a fresh list rather than clearing the old one, so a reference taken earlier keeps its old
    /// values.
    /// </summary>
    public class IonisterReader
    {
        public static List<IonistersState> _State { get; private set; }
        public static List<double> _Voltage { get; private set; }
        public static List<double> _DownVoltage { get; private set; }
        public static List<double> _MiddleVoltage { get; private set; }
        public static List<double> _UppVoltage { get; private set; }
        private static List<IonistersState> _state;
        private static List<double> _voltage;

        public IonisterReader()
        {

        }

        /// <summary>
        /// Reads 63 registers from STATE and turns each element returned by Bytes.GetHalfBytes into
        /// one IonistersState. A TimeoutException maps to TIMEOUTERR and any other exception to
        /// OTHERERR; if the read itself fails, _State keeps its previous list.
        /// </summary>
        public static Error IOGetState(byte KLaddress, IModbusSerialMaster mb)
        {
            try
            {
                List<byte> states = Bytes.GetHalfBytes(mb.ReadHoldingRegisters(KLaddress, (ushort)IonistersRegs.STATE, 63));
                _State = new List<IonistersState>();
                foreach (var state in states)
                {
                    _State.Add(new IonistersState(state));
                }
                return Error.NOERR;
            }
            catch (TimeoutException ex)
            {
                return Error.TIMEOUTERR;
            }
            catch (Exception ex)
            {
                return Error.OTHERERR;
            }
        }

        /// <summary>
        /// Joins two 125-register reads, VOLTAGE1 then VOLTAGE2, into 250 raw values, so index 125
        /// is the first value of the second block. Each is divided by 51 and rounded to two
        /// decimals: 255 becomes 5.0 and 100 becomes 1.96. If either read fails, _Voltage is left
        /// unchanged.
        /// </summary>
        public static Error IOGetVoltage(byte KLaddress, IModbusSerialMaster mb)
        {
            try
            {
                List<ushort> states = mb.ReadHoldingRegisters(KLaddress, (ushort)IonistersRegs.VOLTAGE1, 125).ToList();
                states.AddRange(mb.ReadHoldingRegisters(KLaddress, (ushort)IonistersRegs.VOLTAGE2, 125).ToList());
                
                _Voltage = new List<double>();
                foreach (var state in states)
                {
                    _Voltage.Add(Math.Round(state / 51.0, 2));
                }
                return Error.NOERR;
            }
            catch (TimeoutException ex)
            {
                return Error.TIMEOUTERR;
            }
            catch (Exception ex)
            {
                return Error.OTHERERR;
            }
        }

        /// <summary>
        /// Reads 125 registers from reg and stores the scaled values in the list that reg selects:
        /// UPPVOLTAGE and MIDDLEVOLTAGE have their own lists, and any other reg goes to
        /// _DownVoltage.
        /// </summary>
        public static Error IoGetVoltage(byte KLaddress, IModbusSerialMaster mb, IonistersRegs reg)
        {
            try
            {
                // Unlike IOGetVoltage, the registers pass through Bytes.GetBytes before the same
                // divide-by-51 scaling.
                List<byte> states = Bytes.GetBytes(mb.ReadHoldingRegisters(KLaddress, (ushort)reg, 125));
                if (reg == IonistersRegs.UPPVOLTAGE)
                {
                    _UppVoltage = new List<double>();
                    foreach (var state in states)
                    {
                        _UppVoltage.Add(Math.Round(state / 51.0, 2));
                    }
                }
                else if (reg == IonistersRegs.MIDDLEVOLTAGE)
                {
                    _MiddleVoltage = new List<double>();
                    foreach (var state in states)
                    {
                        _MiddleVoltage.Add(Math.Round(state / 51.0, 2));
                    }
                }
                else
                {
                    _DownVoltage = new List<double>();
                    foreach (var state in states)
                    {
                        _DownVoltage.Add(Math.Round(state / 51.0, 2));
                    }
                }

                return Error.NOERR;
            }
            catch (TimeoutException ex)
            {
                return Error.TIMEOUTERR;
            }
            catch (Exception ex)
            {
                return Error.OTHERERR;
            }
        }
    }

    /// <summary>
    /// Modal picker around an owner-drawn ListBox; OK refuses to close with nothing selected, and
    /// the extra button saves a Port choice without closing.
    /// </summary>
    class SelectionWindow : Form
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button OK;
        private System.Windows.Forms.Button Cancel;
        private System.Windows.Forms.ListBox listBox;

        public SelectionWindow(string title, Size size)
        {
            InitializeComponent();

            Size = size;
            this.Text = title;
            button1.Click += button1_Click;
        }
        /// <summary>
        /// Binds an array snapshot, so later changes to the source sequence do not show in the
        /// list.
        /// </summary>
        public void AddItems<T>(IEnumerable<T> items) => listBox.DataSource = items.ToArray();
        /// <summary>
        /// Cast is lazy, so an item that is not a T throws InvalidCastException only when the
        /// result is enumerated.
        /// </summary>
        public IEnumerable<T> GetSelectedItems<T>() => listBox.SelectedItems.Cast<T>();
        /// <summary>
        /// With DrawMode OwnerDrawVariable this height of 40 replaces the designer's ItemHeight of
        /// 15 for each row.
        /// </summary>
        private void ListBox_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            e.ItemHeight = 40;
        }
        private void ListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            e.DrawFocusRectangle();
            // Text starts a quarter of the row height below the top, so with 40-pixel rows it is
            // drawn 10 pixels down.
            e.Graphics.DrawString(listBox.Items[e.Index].ToString(), e.Font, new SolidBrush(e.ForeColor), new Point(e.Bounds.X, e.Bounds.Y + e.Bounds.Height / 4));
        }

        private void OK_Click(object sender, EventArgs e)
        {
            if (listBox.SelectedItems.Count == 0)
            {
                MessageBox.Show(this, "Выберете хотя бы один элемент", Name);
                return;
            }
            // Assigning DialogResult closes a modally shown form, so this both records the choice
            // and ends ShowDialog.
            DialogResult = DialogResult.OK;
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Rejects an empty selection and the placeholder port named "Не подключен"; only the
            // first selected item is used even when several are selected.
            if (listBox.SelectedItems.Count == 0 || this.GetSelectedItems<Port>().FirstOrDefault()?.Name == "Не подключен")
            {
                MessageBox.Show(this, "Выберете порт", "Ошибка сохранения");
                return;
            }

            // Writes the chosen port name with fixed settings: 19200 baud, null parity, 8 data
            // bits, 2 stop bits and useConfig set to true.
            JObject obj = new JObject(
                    new JProperty("port",
                         new JObject(
                        new JProperty("useConfig", true),
                         new JProperty("name", this.GetSelectedItems<Port>().FirstOrDefault().Name),
                         new JProperty("baudRade", 19200),
                         new JProperty("parity", null),
                         new JProperty("dataBits", 8),
                         new JProperty("stopBits", 2))));
            // File.CreateText overwrites any existing Config.json in the current working
            // directory; the using blocks flush and close the writer before the confirmation
            // appears.
            using (StreamWriter file = File.CreateText(@"Config.json"))
            using (JsonTextWriter writer = new JsonTextWriter(file))
            {
                obj.WriteTo(writer);
            }
            MessageBox.Show(@"Порт "+this.GetSelectedItems<Port>().FirstOrDefault().Name+" сохранен");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the OK and Cancel buttons, the list and the save button, and wires OK, Cancel
        /// and the list's owner-draw events; button1's click is wired by the constructor instead.
        /// </summary>
        private void InitializeComponent()
        {
            this.OK = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.listBox = new System.Windows.Forms.ListBox();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // OK
            // 
            this.OK.Location = new System.Drawing.Point(128, 162);
            this.OK.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.OK.Name = "OK";
            this.OK.Size = new System.Drawing.Size(93, 28);
            this.OK.TabIndex = 5;
            this.OK.Text = "принять";
            this.OK.UseVisualStyleBackColor = true;
            this.OK.Click += new System.EventHandler(this.OK_Click);
            // 
            // Cancel
            // 
            this.Cancel.Location = new System.Drawing.Point(226, 162);
            this.Cancel.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(83, 28);
            this.Cancel.TabIndex = 6;
            this.Cancel.Text = "отклонить";
            this.Cancel.UseVisualStyleBackColor = true;
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // listBox
            // 
            this.listBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.listBox.FormattingEnabled = true;
            this.listBox.ItemHeight = 15;
            this.listBox.Location = new System.Drawing.Point(12, 13);
            this.listBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.listBox.Name = "listBox";
            this.listBox.Size = new System.Drawing.Size(299, 139);
            this.listBox.TabIndex = 7;
            this.listBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ListBox_DrawItem);
            this.listBox.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.ListBox_MeasureItem);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(128, 195);
            this.button1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(182, 32);
            this.button1.TabIndex = 9;
            this.button1.Text = "Запомнить порт";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // SelectionWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(320, 238);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.listBox);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.OK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "SelectionWindow";
            this.Text = "SelectionWindow";
            this.ResumeLayout(false);

        }
    }
}
