/*
 * Decodes a heating element state code from 0 to 4 into text and a color. The constructor assigns
 * both directly, while GetColor maps the text back to the same color. The two mappings must
 * therefore be changed together.
 */
using System.Drawing;

namespace Common
{
    public class HeatingElement
    {
        private string state;
        public string State
        {
            get => state;
            set => state = value;
        }
        public const string OkState = "Норма";
        public const string Opened = "Вскрытие";
        public const string Heated = "Нагрев";
        public const string Defective = "Неисправен";
        public const string Undefined = "Неопред";

        public Color StateColor;

        /// <summary>
        /// Code 2 means defective and code 3 means heated, which is the reverse of the constant
        /// declaration order. Codes above 4 match no branch, leaving State null and StateColor at
        /// its default.
        /// </summary>
        public HeatingElement(byte state)
        {
            if (state == 0)
            {
                State = OkState;
                StateColor = Color.Green;
                return;
            }
            if (state == 1)
            {
                State = Opened;
                StateColor = Color.Blue;
                return;
            }
            if (state == 2)
            {
                State = Defective;
                StateColor = Color.Orange;
                return;
            }
            if (state == 3)
            {
                State = Heated;
                StateColor = Color.Red;
                return;
            }
            if (state == 4)
            {
                State = Undefined;
                StateColor = Color.Purple;
            }
        }

        /// <summary>
        /// Null or any other text gives black.
        /// </summary>
        public static Color GetColor(string state)
        {
            switch (state)
            {
                case OkState:
                    return Color.Green;
                case Opened:
                    return Color.Blue;
                case Defective:
                    return Color.Orange;
                case Heated:
                    return Color.Red;
                case Undefined:
                    return Color.Purple;
                default:
                    return Color.Black;
            }
        }

    }
}
