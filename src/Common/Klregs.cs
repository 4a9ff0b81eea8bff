/*
 * Register addresses visible only inside this assembly; TYPE is written in hex (976) and MODBUS in
 * decimal.
 */
namespace Common
    {
    enum Klregs
        {
        TYPE = 0x3D0,
        MODBUS = 997
        }
    }
