/*
 * Maps a button status byte to text and a color. The constructor calls GetState and then GetColor
 * on that text. Codes start at 1, so 0 is undefined like any value above 3.
 */
using System.Drawing;

namespace Common
    {
    public class UdpButtonState
        {
        private const string Clicked = "Нажата";
        private const string NotClicked = "Не нажата";
        private const string Defective = "Неисправен";
        private const string Undefined = "Не опред";

        /// <summary>
        /// Both properties are set only in the constructor and stay fixed afterwards.
        /// </summary>
        public string State { get; private set; }

        public Color StateColor { get; private set; }

        public UdpButtonState(byte state)
            {
            State = GetState(state);
            StateColor = GetColor(State);
            }

        /// <summary>
        /// 1 is pressed, 2 not pressed and 3 defective; for example, 0 or 4 give Undefined.
        /// </summary>
        public static string GetState(byte state)
            {
            switch (state)
                {
                case 1:
                    return Clicked;
                case 2:
                    return NotClicked;
                case 3:
                    return Defective;
                default:
                    return Undefined;
                }
            }

        /// <summary>
        /// Not pressed is green and pressed is red. Because the texts are private, only strings
        /// from GetState or equal literals match a case, and anything else, including null, gives
        /// black.
        /// </summary>
        public static Color GetColor(string state)
            {
            switch (state)
                {
                case NotClicked:
                    return Color.Green;
                case Clicked:
                    return Color.Red;
                case Defective:
                    return Color.Orange;
                case Undefined:
                    return Color.Purple;
                default:
                    return Color.Black;
                }
            }
        }
    }
