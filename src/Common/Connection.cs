/*
 * Maps a numeric link status code from 0 to 5 to Russian status text and a display color. The
 * constructor first picks the text and then chooses the color from that text, so GetColor can also
 * be used on its own with text obtained earlier.
 */
using System.Drawing;

namespace Common
{
    public class Connection
    {
        private const string Ok = "Норма";
        private const string Blocking = "Блокировка";
        private const string DoubleAddress = "Двойной адрес";
        private const string InterferenceInLs = "Помехи в ЛС";
        private const string CanNotGetAnswer = "Не отвечает";
        private const string InvalidType = "Неверный тип";
        private const string Undefined = "Не определено";

        public string Connect { get; }
        public Color ConnectColor;

        public Connection(byte connect)
        {
            Connect = GetConnection(connect);
            // The color lookup depends on the text, so GetConnection and GetColor must use the
            // same constants.
            ConnectColor = GetColor(Connect);
        }


        public static string GetConnection(byte connect)
        {
            if (connect == 0)
                return Ok;
            if (connect == 1)
                return Blocking;
            if (connect == 2)
                return DoubleAddress;
            if (connect == 3)
                return InterferenceInLs;
            if (connect == 4)
                return CanNotGetAnswer;
            if (connect == 5)
                return InvalidType;
            // Codes above 5 give "-", which GetColor maps to black.
            return "-";
        }

        public static Color GetColor(string connect)
        {
            switch (connect)
            {
                // Normal is green; blocking, line noise and no answer are orange; double address
                // and invalid type are red.
                case Ok:
                    return Color.Green;
                case Blocking:
                    return Color.Orange;
                case DoubleAddress:
                    return Color.Red;
                case InterferenceInLs:
                    return Color.Orange;
                case CanNotGetAnswer:
                    return Color.Orange;
                case InvalidType:
                    return Color.Red;
                default:
                    return Color.Black;
            }


        }

    }


}
