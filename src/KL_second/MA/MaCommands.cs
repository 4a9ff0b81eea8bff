/*
 * Turns requests for one module, or for the whole controller, into four-byte commands. Each
 * command is written with a single WriteMultipleRegisters call on the caller's Modbus master, to
 * the Maregs.COMMANDS register of the controller at klAddress. Per-module commands send the module
 * address plus one as their first byte, and controller-wide ones send 0 there. Paired on/off codes
 * go through ChooseAndPlayCommand, one-shot codes through PlayCommand, and the rest build the
 * command inline. Only the lamp command also updates a local bit table, which GetDiodsState reads
 * back without touching the device, so it reflects only lamp changes made through the same
 * instance.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using Modbus.Device;

namespace KL_second.MA
{
    /// <summary>
    /// Builds commands that are all written to holding register 5222 and keeps a local copy of lamp
    /// states. Every public method catches the exceptions of its write and returns false for
    /// them, true once the write was answered.
    /// </summary>
    public class MaCommands
    {
        /// <summary>
        /// Thirty-two 16-bit words, each holding two lamp bits for each of eight modules, so
        /// modules 0 to 255 fit. The list's count never changes after construction.
        /// </summary>
        private readonly List<ushort> _onDiods;

        /// <summary>
        /// Starts with all 32 words at zero, so every lamp reads as off until ChangeDiodCommand
        /// succeeds for it on this instance.
        /// </summary>
        public MaCommands()
        {
            _onDiods = new List<ushort>();
            for (int i = 0; i < 32; i++) _onDiods.Add(0);
        }

        private void ChangeDiodState(Color color, int addressMa, bool on)
        {
            // итак, задача - найти нужный регистр, где сохраняется состояние диодов. после этого нужно найти
            // нужный бит в нём. для этого разделим адрес ма на 8 и запишем результат - это номер регистра. 
            // далее возьмём остаток от деления на 8, умножим на два или на два + 1 (в зависимости от цвета диода) и установим или сбросим бит.
            int index = addressMa / 8;
            // Example: module 10 is register 1, red bit 4, yellow bit 5. The bit is set for on and
            // cleared for off. An address of 256 or more throws from the list indexer.
            int shift = color == Color.Yellow ? addressMa % 8 * 2 + 1 : addressMa % 8 * 2;
            // The shift is at most 15, so the mask and the result fit the ushort cast, and the
            // bits of the other seven modules in the same word are kept as they were.
            _onDiods[index] = (ushort) (on ? _onDiods[index] | 1 << shift : _onDiods[index] & ~(1 << shift));
        }

        /// <summary>
        /// Reads only the local table, with no Modbus traffic. For example, module 3 uses word 0,
        /// red bit 6 and yellow bit 7. An address of 256 or more throws here, and unlike the
        /// commands nothing catches it.
        /// </summary>
        public Diods GetDiodsState(int addressMa)
        {
            int index = addressMa / 8;
            int yellowShift = addressMa % 8 * 2 + 1;
            int redShift = addressMa % 8 * 2;
            return new Diods
            {
                RedDiod = (_onDiods[index] & 1 << redShift) != 0,
                YellowDiod = (_onDiods[index] & 1 << yellowShift) != 0
            };
        }

        /// <summary>
        /// Off uses the code one below the on code, for example yellow lamp 71 on and 70 off. The
        /// module address goes out as addressMa + 1. Convert.ToByte throws for 255 and above, and
        /// the public callers return false for that.
        /// </summary>
        private void ChooseAndPlayCommand(byte klAddress, IModbusSerialMaster mb, int addressMa,
            bool condition, byte commandCode)
        {
            // Convert.ToByte runs before the write, so an out-of-range address sends nothing.
            // commandCode must be at least 1 because commandCode - 1 is converted to a byte too;
            // every caller passes an odd code from 65 to 77.
            mb.WriteMultipleRegisters(klAddress, (ushort) Maregs.COMMANDS, condition
                ? Bytes.FourBytesToCommand(Convert.ToByte(++addressMa),
                    commandCode, 0, 0)
                : Bytes.FourBytesToCommand(Convert.ToByte(++addressMa),
                    Convert.ToByte(commandCode - 1), 0, 0));
        }

        /// <summary>
        /// For commands with no off pair: the code is sent as given, after the module address plus
        /// one, with the last two bytes zero.
        /// </summary>
        private void PlayCommand(byte klAddress, IModbusSerialMaster mb, int addressMa, byte commandCode)
        {
            mb.WriteMultipleRegisters(klAddress, (ushort) Maregs.COMMANDS, Bytes.FourBytesToCommand(
                Convert.ToByte(++addressMa), commandCode, 0, 0));
        }

        public bool ChangeDiodCommand(byte klAddress, IModbusSerialMaster mb, int addressMa, Color color, bool on)
        {
            try
            {
                // Only Color.Yellow takes code 71 (off 70). Any other color, not just red, takes
                // 69 (off 68) and sets or clears the red bit.
                if (color == Color.Yellow)
                    ChooseAndPlayCommand(klAddress, mb, addressMa, on, 71);
                else
                    ChooseAndPlayCommand(klAddress, mb, addressMa, on, 69);

                // Runs only when the write did not throw, so a failed or unconvertible command
                // leaves the local lamp table unchanged.
                ChangeDiodState(color, addressMa, on);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Both addresses are sent plus one under code 128, so moving module 4 to 9 sends first
        /// byte 5 and third byte 10. Either address of 255 or more throws in Convert.ToByte before
        /// the write, and the method returns false.
        /// </summary>
        public bool ChangeAddressCommand(byte klAddress, IModbusSerialMaster mb, int previousAddress, int newAddress)
        {
            try
            {
                mb.WriteMultipleRegisters(klAddress, (ushort) Maregs.COMMANDS, Bytes.FourBytesToCommand(Convert.ToByte(++previousAddress), 128,
                    Convert.ToByte(++newAddress), 0));
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool ChangeIoCommand(byte klAddress, IModbusSerialMaster mb, int addressMa, bool on)
        {
            try
            {
                // Code 65 when on is true, 64 when it is false.
                ChooseAndPlayCommand(klAddress, mb, addressMa, on, 65);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool ChangeNeCommand(byte klAddress, IModbusSerialMaster mb, int addressMa, bool on)
        {
            try
            {
                // Code 67 when on is true, 66 when it is false.
                ChooseAndPlayCommand(klAddress, mb, addressMa, on, 67);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool ChangeTestCommand(byte klAddress, IModbusSerialMaster mb, int addressMa, bool on)
        {
            try
            {
                // Code 73 when on is true, 72 when it is false.
                ChooseAndPlayCommand(klAddress, mb, addressMa, on, 73);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool ChangeLeftCommand(byte klAddress, IModbusSerialMaster mb, int addressMa, bool on)
        {
            try
            {
                // Code 75 when on is true, 74 when it is false.
                ChooseAndPlayCommand(klAddress, mb, addressMa, on, 75);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool ChangeRightCommand(byte klAddress, IModbusSerialMaster mb, int addressMa, bool on)
        {
            try
            {
                // Code 77 when on is true, 76 when it is false.
                ChooseAndPlayCommand(klAddress, mb, addressMa, on, 77);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The five Lo commands send the one-shot codes 96 to 100 through PlayCommand, with no off
        /// code and no local state kept.
        /// </summary>
        public bool ChangeLo1Command(byte klAddress, IModbusSerialMaster mb, int addressMa)
        {
            try
            {
                PlayCommand(klAddress, mb, addressMa, 96);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool ChangeLo2Command(byte klAddress, IModbusSerialMaster mb, int addressMa)
        {
            try
            {
                PlayCommand(klAddress, mb, addressMa, 97);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool ChangeLo3Command(byte klAddress, IModbusSerialMaster mb, int addressMa)
        {
            try
            {
                PlayCommand(klAddress, mb, addressMa, 98);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool ChangeLo4Command(byte klAddress, IModbusSerialMaster mb, int addressMa)
        {
            try
            {
                PlayCommand(klAddress, mb, addressMa, 99);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool ChangeLo5Command(byte klAddress, IModbusSerialMaster mb, int addressMa)
        {
            try
            {
                PlayCommand(klAddress, mb, addressMa, 100);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool ResetKl(byte klAddress, IModbusSerialMaster mb)
        {
            try
            {
                // A first byte of 0 marks a controller-wide command. Module commands never produce
                // 0 for a non-negative address because they send the address plus one.
                mb.WriteMultipleRegisters(klAddress, (ushort) Maregs.COMMANDS, Bytes.FourBytesToCommand(0, 1, 0, 0));
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool ResetLs(byte klAddress, IModbusSerialMaster mb)
        {
            try
            {
                // Same layout as ResetKl, with code 2.
                mb.WriteMultipleRegisters(klAddress, (ushort) Maregs.COMMANDS, Bytes.FourBytesToCommand(0, 2, 0, 0));
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Sends any code as a controller-wide command, with first byte 0. SendCommandForm maps its
        /// list entries to codes through this method.
        /// </summary>
        public bool SendKlCommand(byte klAddress, IModbusSerialMaster mb, byte code)
        {
            try
            {
                mb.WriteMultipleRegisters(klAddress, (ushort) Maregs.COMMANDS, Bytes.FourBytesToCommand(0, code, 0, 0));
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Sends the code as given to one module, with no off pairing and no change to the lamp
        /// table. The same address-plus-one conversion applies, so 255 or more returns false
        /// without a write.
        /// </summary>
        public bool ChangeRele(byte klAddress, IModbusSerialMaster mb, int addressMa, byte commandCode)
        {
            try
            {
                mb.WriteMultipleRegisters(klAddress, (ushort) Maregs.COMMANDS, Bytes.FourBytesToCommand(Convert.ToByte(++addressMa), commandCode,
                    0, 0));
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
