/*
 * Turns a boolean or possibly unknown flag into display text and a color. One color overload works
 * from the flag itself and the other from text that has already been produced.
 */
using System.Drawing;

namespace Common
{
    public static class Fire
    {
        public static string ToStr(bool? s, string yes, string no)
        {
            // Null gives "Не определено" whatever yes and no are.
            return s != null ? (bool)s ? yes : no : "Не определено";
        }

        public static string ToStr(bool s, string yes, string no)
        {
            return !s ? no : yes;
        }

        /// <summary>
        /// YesIsTrue makes true red and anything else green. Without it the colors swap, so null is
        /// green in the first case and red in the second.
        /// </summary>
        public static Color GetColor(bool? s, bool YesIsTrue)
        {
            if (YesIsTrue)
            {
                return s == true ? Color.Red : Color.Green;
            }
            return s == true ? Color.Green : Color.Red;
        }

        public static Color GetColor(string isFire)
        {
            if (isFire.Equals("Нет"))
                return Color.Green;
            if (isFire.Equals("-"))
                return Color.Black;
            // Any text other than "Нет" and "-" is red.
            return Color.Red;
        }
    }
}
