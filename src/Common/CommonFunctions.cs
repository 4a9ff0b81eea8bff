/*
 * Serial and Modbus helpers for the UI. GetPorts lists the system ports and probes each one by
 * opening it to mark it busy or free. OpenPort opens a port with the line settings held in a Port.
 * CreateModbusMaster wraps an open port in an RTU master with fixed retry and timeout values.
 * FindAllKL uses that master to poll a range of device addresses and builds a ControlLine for each
 * address that answers on the type register.
 */
using Modbus.Device;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

namespace Common
{
    internal class CommonFunctions
    {
        public static string GetCurrentTime() => DateTime.Now.ToString("HH:mm:ss");
        public static string GetCurrentDate() => DateTime.Now.ToString("dd.MM.yyyy");

        public static IEnumerable<Port> GetPorts()
        {
            IList<Port> ports = new List<Port>();
            // A placeholder entry with id 0 sits at the top of the list, so real ports receive ids
            // starting from 1.
            ports.Add(new Port(0, "Не подключен", false));

            var arrPorts = SerialPort.GetPortNames();

            foreach (string port in arrPorts)
            {
                // Keeps the window responsive while each port is probed, since opening a port can
                // take time.
                Application.DoEvents();
                SerialPort mySerialPort = null;
                try
                {
                    mySerialPort = new SerialPort(port);
                    // A port that opens is listed as free, and any exception marks it busy. The
                    // finally block closes the probe so it never keeps the port.
                    mySerialPort.Open();
                    ports.Add(new Port(ports.Count, port, false));
                }
                catch
                {
                    ports.Add(new Port(ports.Count, port, true));
                }
                finally
                {
                    mySerialPort?.Close();
                }
            }

            return ports;
        }

        public static SerialPort OpenPort(Port _port)
        {
            SerialPort port = new SerialPort(_port.Name, _port.BaudRade, _port.Parity, _port.DataBits, _port.StopBits);
            port.Open();
            return port;
        }

        public static ModbusSerialMaster CreateModbusMaster(SerialPort port)
        {
            ModbusSerialMaster mb = ModbusSerialMaster.CreateRtu(port);
            // Each request is tried up to two more times, with a 300 ms pause between attempts and
            // 300 ms read and write timeouts.
            mb.Transport.Retries = 2;
            mb.Transport.WaitToRetryMilliseconds = 300;
            mb.Transport.ReadTimeout = 300;
            mb.Transport.WriteTimeout = 300;
            return mb;
        }

        public static List<ControlLines.ControlLine> FindAllKL(Modbus.Device.IModbusSerialMaster mb, byte from, byte to, CancellationToken ct)
        {
            var arr = new ushort[1];
            var kls = new List<ControlLines.ControlLine>();

            int i;
            // The upper bound is inclusive. Because the counter is an int, to = 255 ends after
            // address 255 instead of wrapping around.
            for (i = from; i < to + 1; i++)
            {
                try
                {
                    // Cancellation throws away any devices already found and returns an empty
                    // list.
                    if (ct.IsCancellationRequested)
                        return new List<ControlLines.ControlLine>() { };
                    arr = mb.ReadHoldingRegisters((byte)i, (ushort)Klregs.TYPE, 1);
                    // The low byte of the type register becomes the device type. Addresses that
                    // time out or fail are skipped silently by the empty catch.
                    kls.Add(new ControlLines.ControlLine((byte)i, (byte)arr[0]));
                }
                catch { }
            }
            return kls;
        }


    }
}
