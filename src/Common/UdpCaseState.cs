/*
 * Maps a case status byte to open or closed text and a color; the constructor calls GetState, then
 * GetColor on the result, and both properties stay fixed afterwards.
 */
using System.Drawing;

namespace Common
    {
    public class UdpCaseState
        {
        private const string Locked = "Закрыта";
        private const string Unlocked = "Открыта";
        private const string Undefined = "Не опред";
        public string State { get; private set; }
        public Color StateColor { get; private set; }

        public UdpCaseState(byte state)
            {
            State = GetState(state);
            StateColor = GetColor(State);
            }

        /// <summary>
        /// 1 is open and 2 closed; 0 and anything above 2 give Undefined.
        /// </summary>
        public static string GetState(byte state)
            {
            switch (state)
                {
                case 1:
                    return Unlocked;
                case 2:
                    return Locked;
                default:
                    return Undefined;
                }
            }

        /// <summary>
        /// Closed is green, open orange and undefined purple. Any other text, including null, gives
        /// black.
        /// </summary>
        public static Color GetColor(string state)
            {
            switch (state)
                {
                case Locked:
                    return Color.Green;
                case Unlocked:
                    return Color.Orange;
                case Undefined:
                    return Color.Purple;
                default:
                    return Color.Black;
                }
            }
        }
    }
