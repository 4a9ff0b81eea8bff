/*
 * Decodes a button state byte: 0 is normal, 1 is pressed, and any other value is undefined. The
 * constructor runs GetState and then GetColor, so the text decides the color: green, red or
 * purple.
 */
using System.Drawing;

namespace Common
{
    public class IprButtonState
    {
        public string State { get; private set; }
        public Color StateColor { get; private set; }

        private const string Ok = "Норма";
        private const string Clicked = "Нажата";
        private const string Undefined = "Не опред";

        public IprButtonState(byte state)
        {
            State = GetState(state);
            StateColor = GetColor(State);
        }

        public static string GetState(byte state)
        {
            switch (state)
            {
                case 0:
                    return Ok;
                case 1:
                    return Clicked;
                default:
                    return Undefined;
            }
        }

        public static Color GetColor(string state)
        {
            switch (state)
            {
                case Ok:
                    return Color.Green;
                case Clicked:
                    return Color.Red;
                case Undefined:
                    return Color.Purple;
                // Text not produced by GetState gives black.
                default:
                    return Color.Black;
            }
        }

    }
}
