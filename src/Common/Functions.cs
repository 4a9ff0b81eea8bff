/*
 * Lists the checks that can be requested, from all states at once down to single temperatures,
 * keys, inputs, outputs, buttons and the connection. The 24 members take implicit values 0 through
 * 23 in order, so inserting or reordering changes their numbers.
 */
namespace Common
{
    public enum Functions
    {
        CHECK_FOR_ALL,
        CHECK_FOR_NUMBER,
        CHECK_IS_FIRE,   
        CHECK_IONISTER_STATE,
        CHECK_IONISTER_CHARGE,
        CHECK_TEMPERATURES,
        CHECK_SENSOR,
        CHECK_HEATING_ELEMENT,
        CHECK_VOLTAGE,
        CHECK_KEY,
        CHECK_IPD,
        CHECK_WARNING,
        CHECK_IN2,
        CHECK_IN4,
        CHECK_OUT0,
        CHECK_OUT2,
        CHECK_OUT4,
        CHECK_BLOCKING,
        CHECK_TYPE,
        CHECK_IPR_BUTTON,
        CHECK_UDP_BUTTON,
        CHECK_UDP_CASE_STATE,
        CHECK_CONNECTION,
        CHECK_MKO
    }
}
