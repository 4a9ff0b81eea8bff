/*
 * Static helpers that split 16-bit register values into bytes, 4-bit nibbles, bit pairs and single
 * bits, and pack four bytes into a two-register command. The list methods walk an array of
 * registers and apply the same masks as the single-value methods, low part first. So GetBytes
 * yields two entries per register, GetHalfBytes four, and GetBits sixteen by calling GetBit for
 * positions 0 to 15.
 */
using System;
using System.Collections.Generic;

namespace Common
{
    public class Bytes
    {
        public static List<byte> GetBytes(ushort[] KLState)
        {
            List<byte> bytes = new List<byte>();
            foreach (var element in KLState)
            {
                // Low byte goes first, then high byte: 0x1234 adds 0x34 and then 0x12.
                bytes.Add((byte)(element & 0xFF));
                bytes.Add((byte)((element & 0xFF00) >> 8));
            }
            return bytes;
            
        }

        public static byte GetByte(ushort t, int position)
        {
            // Position 0 selects the low byte; any other value, including negatives, selects the
            // high byte.
            return position == 0 ? (byte) (t & 0b0000_0000_1111_1111) : (byte) ((t & 0b1111_1111_0000_0000) >> 8);
        }

        public static List<byte> GetHalfBytes(ushort[] KLState)
        {
            List<byte> bytes = new List<byte>();
            foreach (var element in KLState)
            {   bytes.Add((byte)((element & 0b0000_0000_1111_1111) & 0b0000_1111));
                // Nibbles are added from least to most significant, so 0x1234 adds 4, 3, 2, 1.
                bytes.Add((byte)((element & 0b0000_0000_1111_1111) >> 4));
                bytes.Add((byte)(((element & 0b1111_1111_0000_0000) >> 8 ) & 0b0000_1111));
                bytes.Add((byte)((element & 0b1111_1111_0000_0000) >> 12));

            }
            return bytes;
        }

        public static byte GetHalfByte(ushort t, int position)
        {
            switch (position)
            {
                case 0:
                    return  (byte)((t & 0b0000_0000_1111_1111) & 0b0000_1111);
                case 1:
                    return (byte) ((t & 0b0000_0000_1111_1111) >> 4);
                case 2:
                    return (byte) (((t & 0b1111_1111_0000_0000) >> 8 ) & 0b0000_1111);
                // Every position other than 0 to 2, including negative values, falls here and
                // returns the top nibble.
                default:
                    return (byte) ((t & 0b1111_1111_0000_0000) >> 12);
            }

        }

        public static List<bool> GetBits(ushort[] KLState)
        {
            List<bool> bits = new List<bool>();
            foreach (var element in KLState)
            {
                for (int i = 0; i < 16; i++)
                {
                    bits.Add(GetBit(element,i));
                }
            }

            return bits;
        }
        
        public static byte GetTwoBits(ushort element, int position)
        {
            // Position counts from bit 0 of the whole word, and the result is the two bits
            // starting at that position within the masked half. For example, position 8 on 0x0300
            // gives 3.
            return position > 7 ? (byte)((element & 0b1111_1111_0000_0000) >> position & 0b0000_0011) :  (byte)((element & 0b0000_0000_1111_1111) >> position & 0b0000_0011);
        }
        
        public static bool GetBit(ushort element, int position)
        {
            // For positions 0 to 15, the result equals testing bit `position` of the word. For
            // example, position 9 on 0x0200 is true.
            return position > 7 ? Convert.ToBoolean((element & 0b1111_1111_0000_0000) >> position & 0b0000_0001) : Convert.ToBoolean((element & 0b0000_0000_1111_1111) >> position & 0b0000_0001);
        }

        public static byte GetByteFromUshort(ushort element, Bit position)
        {
            // Every Bit value other than HIGHT returns the low byte.
            return position != Bit.HIGHT ? Convert.ToByte(element & 0b0000_0000_1111_1111) : Convert.ToByte((element & 0b1111_1111_0000_0000) >> 8);
        }

        public static ushort[] FourBytesToCommand(byte addressMa, byte code, byte param1, byte param2)
        {
            // The first register carries the address in its high byte and the code in its low
            // byte. For example, address 5 and code 0x10 give 0x0510; the second register packs
            // param1 above param2 the same way.
            return new ushort[]
            {
                (ushort)(
                    addressMa << 8 | code //Адрес МА и код команды
                ),
                (ushort)(
                    param1 << 8 | param2 //Параметр команды
                )
            };
        }
    }
}
