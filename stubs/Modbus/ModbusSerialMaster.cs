// Stand-in for the Modbus RTU master library the program was written against: no registry here
// serves it. Only the members the program calls are here.
using System.IO.Ports;
using Modbus.Serial;

namespace Modbus.Device
{
    /// <summary>
    /// Modbus RTU master: function 3 (read holding registers) and 16 (write multiple registers).
    /// </summary>
    public class ModbusSerialMaster : IModbusSerialMaster
    {
        public ModbusSerialTransport Transport { get; }

        private ModbusSerialMaster(ModbusSerialTransport transport)
        {
            Transport = transport;
        }

        public static ModbusSerialMaster CreateRtu(SerialPort serialPort)
        {
            return new ModbusSerialMaster(new ModbusSerialTransport(serialPort));
        }

        public ushort[] ReadHoldingRegisters(byte slaveAddress, ushort startAddress, ushort numberOfPoints)
        {
            byte[] request = { slaveAddress, 3, (byte)(startAddress >> 8), (byte)startAddress,
                (byte)(numberOfPoints >> 8), (byte)numberOfPoints };
            // Ответ: адрес, функция, число байт, данные, CRC.
            byte[] response = Transport.Exchange(request, 3 + numberOfPoints * 2 + 2);
            var registers = new ushort[numberOfPoints];
            for (int i = 0; i < numberOfPoints; i++)
                registers[i] = (ushort)(response[3 + i * 2] << 8 | response[4 + i * 2]);
            return registers;
        }

        public void WriteMultipleRegisters(byte slaveAddress, ushort startAddress, ushort[] data)
        {
            var request = new byte[7 + data.Length * 2];
            request[0] = slaveAddress;
            request[1] = 16;
            request[2] = (byte)(startAddress >> 8);
            request[3] = (byte)startAddress;
            request[4] = (byte)(data.Length >> 8);
            request[5] = (byte)data.Length;
            request[6] = (byte)(data.Length * 2);
            for (int i = 0; i < data.Length; i++)
            {
                request[7 + i * 2] = (byte)(data[i] >> 8);
                request[8 + i * 2] = (byte)data[i];
            }
            // Ответ: адрес, функция, начальный регистр, число регистров, CRC.
            Transport.Exchange(request, 8);
        }
    }
}
