/*
 * Names three outcomes: no error, a timeout error, and any other error.
 */
namespace Common
{
    public enum Error
    {
        NOERR, TIMEOUTERR, OTHERERR
    }
}
