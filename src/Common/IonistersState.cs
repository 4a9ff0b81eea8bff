/*
 * Decodes an ionistor status byte. The low two bits select the charge-level state, and bit 3 is a
 * separate charging flag. The constructor stores the text and both colors. The static color
 * methods map stored text back to the same colors.
 */
using System.Drawing;

namespace Common
{
    public class IonistersState
    {
        public Color ChargeStateColor;
        /// <summary>
        /// The purple initializer is always overwritten by the constructor.
        /// </summary>
        public Color StateColor = Color.Purple;
        public const string OkState = "Норма";
        public const string PartiallyDischarged = "Частично разряжены";
        public const string Discharged = "Разряжены";
        public const string Defective = "Неисправны";
        public const string Undefined = "Не опред";
        public const string On = "Вкл";
        public const string Off = "Выкл";

        public string State { get; }
        public string Charge { get; }

        public IonistersState(byte state)
        {
            State = GetState(state);
            StateColor = GetStateColor(State);

            // Bit 3 (value 8) set means charging is on and shown red. For example, state 9 decodes
            // to partially discharged with charging on.
            if (Bytes.GetBit(state, 3))
            {
                Charge = On;
                ChargeStateColor = Color.Red;
            }
            else
            {
                Charge = Off;
                ChargeStateColor = Color.Green;
            }
        }

        public string GetState(byte state)
        {
            // Each state is accepted with or without bit 3, so 8 to 11 decode like 0 to 3. Any
            // other value, for example 4 or 12, is undefined.
            if (state.Equals(0) || state.Equals(8))
                return OkState;
            if (state.Equals(1) || state.Equals(9))
                return PartiallyDischarged;
            if (state.Equals(2) || state.Equals(10))
                return Discharged;
            if (state.Equals(3) || state.Equals(11))
                return Defective;
            return Undefined;
        }

        public static Color GetStateColor(string state)
        {
            switch (state)
            {
                case OkState:
                    return Color.Green;
                case PartiallyDischarged:
                    return Color.Blue;
                case Discharged:
                    return Color.Orange;
                case Defective:
                    return Color.Orange;
                case Undefined:
                    return Color.Purple;
                default:
                    return Color.Black;
            }
        }

        /// <summary>
        /// Any text other than the two charge constants gives black.
        /// </summary>
        public static Color GetChargeColor(string charge)
        {
            switch (charge)
            {
                case On:
                    return Color.Red;
                case Off:
                    return Color.Green;
                default:
                    return Color.Black;
            }
        }

    }
}
