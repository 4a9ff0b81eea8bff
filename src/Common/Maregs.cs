/*
 * Register addresses for device readings such as type, temperatures, smoke, fire, keys, inputs,
 * outputs, blocking and states. Some entries carry their decimal value in a trailing comment.
 */
namespace Common
    {
    public enum Maregs
        {
        TYPE = 0x2710,  // 10000
        TYPE251 = 0x278D,  // 10125
        VERSION_PO = 0x278E,
        TEMPERATURES = 0x280B, // 10251
        SMOKE = 0x3351, //13137
        IS_FIRE = 0x2888, //10376
        ISWATER = 0x2898, //10392
        KEYS = 0x2EE8,
        CONNECTION = 0x2CB1,
        COMMANDS = 0x1466,
        NE_STATE = 0x2F66,
        YA_CONNECTION = 0x29C1,
        SENSOR_STATE = 0x3043,
        THRESHOLD_TEMPERATURE = 0x1388, // 5000
        INSTATE1 = 0x2CF4,
        INSTATE2 = 0x2D71,
        OUT_STATE_1 = 0x2DEE,
        OUT_STATE_2 = 0x2E6B,
        BLOCKING = 0x1405, // 5125
        IPR_BUTTON = 0x2FE3,
        /// <summary>
        /// The С in UDP_СASE_STATE is a Cyrillic letter, so the name must be typed or copied
        /// exactly as written.
        /// </summary>
        UDP_СASE_STATE= 0x3003,
        UDP_BUTTON = 0x3023,
        IN_OUT_MKV2R2 = 0x3063,
        IN_MKV2A = 0x315D,
        WARNING = 0x28A8,
        MKO_STATE = 0x31DA,
        MKO_STATE2 = 0x3257, // 12887
        LO_VOLTAGE = 0x32D4,
        TOK_OTVETA = 0x28C7, 
        SREDNIY_TOK = 0x2944,
    }
}
