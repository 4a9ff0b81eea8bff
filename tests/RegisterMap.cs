using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Common;
using Modbus.Device;
using Serilog;
using Serilog.Events;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KL_second.Tests
{
    /// <summary>
    /// In-memory master for the tests: serves a register map (absent registers read 0), records
    /// every write, and throws the given exception for a read that touches a failing register or
    /// a write that starts at one.
    /// </summary>
    internal class RegisterMap : IModbusSerialMaster
    {
        public readonly Dictionary<ushort, ushort> Registers = new Dictionary<ushort, ushort>();
        public readonly Dictionary<ushort, Exception> Failures = new Dictionary<ushort, Exception>();
        /// <summary>
        /// Each write as "register:VALUE,VALUE" in hex, e.g. "5222:0547,0000".
        /// </summary>
        public readonly List<string> Writes = new List<string>();

        static RegisterMap()
        {
            Logger.MainLogger = new LoggerConfiguration().CreateLogger();
        }

        public RegisterMap Set(ushort register, ushort value)
        {
            Registers[register] = value;
            return this;
        }

        /// <summary>
        /// Sets the byte of one module in a table of two modules per register, low byte first.
        /// </summary>
        public RegisterMap SetByte(ushort table, int module, byte value)
        {
            var register = (ushort)(table + module / 2);
            Registers.TryGetValue(register, out var old);
            Registers[register] = module % 2 == 0 ? (ushort)(old & 0xFF00 | value) : (ushort)(old & 0x00FF | value << 8);
            return this;
        }

        public ushort[] ReadHoldingRegisters(byte slaveAddress, ushort startAddress, ushort numberOfPoints)
        {
            var range = Enumerable.Range(startAddress, numberOfPoints).Select(r => (ushort)r).ToArray();
            foreach (var register in range)
                if (Failures.TryGetValue(register, out var failure))
                    throw failure;
            return range.Select(r => Registers.TryGetValue(r, out var value) ? value : (ushort)0).ToArray();
        }

        public void WriteMultipleRegisters(byte slaveAddress, ushort startAddress, ushort[] data)
        {
            if (Failures.TryGetValue(startAddress, out var failure))
                throw failure;
            Writes.Add(startAddress + ":" + string.Join(",", data.Select(d => d.ToString("X4"))));
        }
    }

    /// <summary>
    /// Log sink for the tests: keeps each rendered message.
    /// </summary>
    internal class LogLines : Serilog.Core.ILogEventSink
    {
        public readonly List<string> Messages = new List<string>();

        public void Emit(LogEvent logEvent)
        {
            lock (Messages)
                Messages.Add(logEvent.RenderMessage());
        }
    }

    internal static class MessageBoxes
    {
        /// <summary>
        /// Runs the action on the UI thread, closes every message box that it opens and returns how
        /// many it opened.
        /// </summary>
        public static int ClosedWhile(Action action)
        {
            var before = Application.OpenForms.Cast<Form>().ToList();
            var boxes = new HashSet<Form>();
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (var box in Application.OpenForms.Cast<Form>().Except(before).ToList())
                        if (boxes.Add(box))
                            box.Close();
                };
                timer.Start();
                action();
            }
            return boxes.Count;
        }
    }
}
