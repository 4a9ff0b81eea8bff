/*
 * Register indexes visible only inside this assembly, taking the implicit values 0 and 1.
 */
namespace Common
{
    enum Logregs
    {
        COUNTOFEVENTS,
        EVENTS
    }
}
