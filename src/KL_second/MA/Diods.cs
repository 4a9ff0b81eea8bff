/*
 * Holds two flags, red and yellow; both start false by default.
 */
namespace KL_second.MA
    {
    public struct Diods
        {
        public bool RedDiod;
        public bool YellowDiod;
        }
    }
