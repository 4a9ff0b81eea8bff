/*
 * Converts one sensor status byte to text and color: 0 is normal and green, 1 is defective and
 * orange, and anything else is undefined and purple.
 */
using System.Drawing;

namespace Common
{
    public class Sensor
    {
        /// <summary>
        /// State has a public setter, and assigning it leaves StateColor as it was; use GetColor to
        /// recompute the color.
        /// </summary>
        public string State { get; set; }
        public Color StateColor;

        #region states

        public const string OkState = "Норма";
        public const string Defective = "Неисправен";
        public const string Undefined = "Не опред";

        #endregion

        /// <summary>
        /// Sets text and color directly instead of calling GetState and GetColor, so these branches
        /// must stay in step with those two methods.
        /// </summary>
        public Sensor(byte state)
        {
            if (state == 0)
            {
                State = OkState;
                StateColor = Color.Green;
            }
            else if (state == 1)
            {
                State = Defective;
                StateColor = Color.Orange;
            }
            else
            {
                State = Undefined;
                StateColor = Color.Purple;
            }
        }

        public static string GetState(byte state)
        {
            if (state == 0)
                return OkState;
            if (state == 1)
                return Defective;
            return Undefined;
        }

        /// <summary>
        /// Text that is not one of the three constants, including null, gives black.
        /// </summary>
        public static Color GetColor(string state)
        {
            switch (state)
            {
                case OkState:
                    return Color.Green;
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
