/*
 * Names bit flags and byte masks for testing parts of a 16-bit value.
 */
namespace Common
{
    public enum Bit : ushort
    {
        FIRST = 0x0001,
        SECOND = 0x0002,
        THIRD = 0x0004,
        FOURTH = 0x0008,
        FIFTH = 0x0010,
        SIXTH = 0x0020,
        SEVENTH = 0x0040,
        EIGHTH = 0x0080,
        NINTH = 0x100,
        TENTH = 0x200,
        ELEVENTH = 0x0400,
        TWELFTH = 0x0800,
        THIRTEEN = 0x1600,
        FOURTEEN = 0x3200,

        /// <summary>
        /// LOW keeps the low byte and HIGHT the high byte, so 0x1234 gives 0x0034 and 0x1200.
        /// </summary>
        LOW = 0x00FF,
        HIGHT = 0xFF00
    }
}
