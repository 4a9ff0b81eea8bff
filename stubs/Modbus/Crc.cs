// Stand-in for the Modbus RTU master library the program was written against: no registry here
// serves it. The device stand-in links this file too.
namespace Modbus.Serial
{
    internal static class Crc
    {
        /// <summary>
        /// CRC-16 of Modbus (polynomial 0xA001 reflected, start 0xFFFF); it goes on the wire low
        /// byte first.
        /// </summary>
        public static ushort Compute(byte[] data, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (ushort)(crc >> 1 ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }

        public static byte[] Append(byte[] frame)
        {
            var result = new byte[frame.Length + 2];
            frame.CopyTo(result, 0);
            ushort crc = Compute(frame, frame.Length);
            result[frame.Length] = (byte)crc;
            result[frame.Length + 1] = (byte)(crc >> 8);
            return result;
        }

        public static bool Check(byte[] frame, int count)
        {
            ushort crc = Compute(frame, count - 2);
            return frame[count - 2] == (byte)crc && frame[count - 1] == (byte)(crc >> 8);
        }
    }
}
