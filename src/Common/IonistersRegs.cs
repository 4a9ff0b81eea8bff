/*
 * Register addresses for the state and the voltage readings named below; each trailing comment
 * gives the address in decimal.
 */
namespace Common
{
    public enum IonistersRegs
    {
        STATE = 0x2F27,   // 12071
        VOLTAGE1 = 0x2A20,// 10784
        VOLTAGE2 = 0x2A9D,// 10909
        UPPVOLTAGE = 0x2B1A,// 11034
        MIDDLEVOLTAGE = 0x2B97,// 11159
        DOWNVOLTAGE = 0x2C14 // 11284
    }
}
