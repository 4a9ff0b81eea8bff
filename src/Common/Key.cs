/*
 * Turns the raw left and right key bytes into display text and colors, where 0 is open
 * (Разомкнут), 1 is closed (Замкнут) and any other byte is undefined.
 */
using System.Drawing;

namespace Common
    {
    public class Key
        {
        #region states

        public const string On = "Замкнут";
        public const string Off = "Разомкнут";
        public const string Undefined = "Не опред";

        #endregion

        /// <summary>
        /// Left and Right are recomputed from the stored bytes through toStr on every read.
        /// </summary>
        public string Left => toStr(_left);
        public string Right => toStr(_right);

        private byte _left;
        private byte _right;

        /// <summary>
        /// For example, 0 gives Off, 1 gives On, and 2 or 255 give Undefined.
        /// </summary>
        public static string toStr(byte k)
            {
            if (k == 0)
                return Off;
            if (k == 1)
                return On;
            return Undefined;
            }

        /// <summary>
        /// Set once by the constructor through ColorKeys; as public fields, callers can overwrite
        /// them afterwards.
        /// </summary>
        public Color StateLeftColor;
        public Color StateRightColor;

        /// <summary>
        /// Each side is mapped on its own: 0 is orange, 1 is green, and any other byte is purple.
        /// </summary>
        private void ColorKeys(byte left, byte right)
            {
            if (left == 0)
                StateLeftColor = Color.Orange;
            else if (left == 1)
                StateLeftColor = Color.Green;
            else
                StateLeftColor = Color.Purple;

            if (right == 0)
                StateRightColor = Color.Orange;
            else if (right == 1)
                StateRightColor = Color.Green;
            else
                StateRightColor = Color.Purple;
            }

        /// <summary>
        /// The bytes are stored first and the colors are filled in right after, so both fields are
        /// set before the object is returned.
        /// </summary>
        public Key(byte left, byte right)
            {
            _left = left;
            _right = right;
            ColorKeys(left, right);
            }

        /// <summary>
        /// Compares text against the three state constants, so 0 read through Left gives Off and
        /// then red. Any other string, including null, gives black.
        /// </summary>
        public static Color GetColor(string state)
            {
            switch (state)
                {
                case On:
                    return Color.Green;
                case Off:
                    return Color.Red;
                case Undefined:
                    return Color.Purple;
                default:
                    return Color.Black;
                }
            }
        }
    }
