// Stand-in for the line controller (КЛ), which is a device: a Modbus RTU slave on a serial port
// (the device end of a socat pty pair). It answers from a register file and from what is written
// to it, and computes nothing else.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using Modbus.Serial;

namespace KlDevice
{
    internal static class Program
    {
        /// <summary>
        /// Registers by unit and address; a register not in the file reads 0.
        /// </summary>
        private static readonly Dictionary<(byte Unit, ushort Register), ushort> Registers =
            new Dictionary<(byte, ushort), ushort>();

        /// <summary>
        /// KlDevice.exe REGISTER_FILE PORT
        /// </summary>
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("KlDevice.exe файл_регистров порт");
                return 2;
            }
            LoadRegisters(args[0]);
            var port = new SerialPort(args[1], 19200, Parity.None, 8, StopBits.Two);
            port.Open();
            Console.WriteLine($"КЛ: порт {args[1]}, адреса {string.Join(", ", Registers.Keys.Select(k => k.Unit).Distinct())}");
            while (true)
            {
                byte[] request = ReadFrame(port);
                byte[] response = Answer(request);
                if (response != null)
                {
                    byte[] frame = Crc.Append(response);
                    port.Write(frame, 0, frame.Length);
                }
            }
        }

        /// <summary>
        /// Lines "unit register value" (decimal or 0x hex); # starts a comment.
        /// </summary>
        private static void LoadRegisters(string path)
        {
            foreach (var rawLine in File.ReadAllLines(path))
            {
                var line = rawLine.Split('#')[0].Trim();
                if (line.Length == 0)
                    continue;
                var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                Registers[((byte)Number(parts[0]), (ushort)Number(parts[1]))] = (ushort)Number(parts[2]);
            }
        }

        private static int Number(string text)
        {
            return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? int.Parse(text.Substring(2), NumberStyles.HexNumber)
                : int.Parse(text);
        }

        /// <summary>
        /// A frame ends with a pause on the line, as in Modbus RTU.
        /// </summary>
        private static byte[] ReadFrame(SerialPort port)
        {
            var frame = new List<byte>();
            port.ReadTimeout = SerialPort.InfiniteTimeout;
            frame.Add((byte)port.ReadByte());
            port.ReadTimeout = 20;
            try
            {
                while (true)
                    frame.Add((byte)port.ReadByte());
            }
            catch (TimeoutException)
            {
            }
            return frame.ToArray();
        }

        /// <summary>
        /// The reply without its CRC, or null where a real line gives none: a bad CRC, or a unit
        /// the register file does not name.
        /// </summary>
        private static byte[] Answer(byte[] request)
        {
            if (request.Length < 4 || !Crc.Check(request, request.Length))
                return null;
            byte unit = request[0];
            if (!Registers.Keys.Any(k => k.Unit == unit))
                return null;
            byte function = request[1];
            if (function == 3 && request.Length == 8)
            {
                ushort start = (ushort)(request[2] << 8 | request[3]);
                int count = request[4] << 8 | request[5];
                var response = new byte[3 + count * 2];
                response[0] = unit;
                response[1] = 3;
                response[2] = (byte)(count * 2);
                for (int i = 0; i < count; i++)
                {
                    Registers.TryGetValue((unit, (ushort)(start + i)), out ushort value);
                    response[3 + i * 2] = (byte)(value >> 8);
                    response[4 + i * 2] = (byte)value;
                }
                // The controller hands out each event once: after the event block is read, the
                // count of new events (register 0) is 0.
                if (start == 1)
                    Registers[(unit, 0)] = 0;
                return response;
            }
            if (function == 16 && request.Length == 9 + request[6])
            {
                ushort start = (ushort)(request[2] << 8 | request[3]);
                int count = request[4] << 8 | request[5];
                var values = new List<string>();
                for (int i = 0; i < count; i++)
                {
                    ushort value = (ushort)(request[7 + i * 2] << 8 | request[8 + i * 2]);
                    Registers[(unit, (ushort)(start + i))] = value;
                    values.Add("0x" + value.ToString("X4"));
                }
                Console.WriteLine($"Запись: КЛ {unit}, регистр {start}, значения {string.Join(" ", values)}");
                return request.Take(6).ToArray();
            }
            // Неподдерживаемая функция: исключение 1 (illegal function).
            return new byte[] { unit, (byte)(function | 0x80), 1 };
        }
    }
}
