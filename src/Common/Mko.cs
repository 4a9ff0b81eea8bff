/*
 * Decodes five status bytes into display text and a matching color. The constructor passes each
 * byte through its own Get...State mapping and then through GetMkoColor, so each color depends
 * only on the resulting text. All properties are read-only after construction, and the static
 * mappings can be used alone.
 */
using System.Drawing;

namespace Common
{
    public class Mko
    {
        public string PowerState { get; }
        public string OpState { get; }

        public string RpState { get; }

        public string LoState { get; }

        public string LoPowerState { get; }

        public Color PowerStateColor { get; }

        public Color OpStateColor { get; }

        public Color RpStateColor { get; }

        public Color LoStateColor { get; }

        public Color LoPowerStateColor { get; }




        /// <summary>
        /// Each constant is both the shown text and a case label in GetMkoColor. Editing one
        /// changes the display and its color lookup together, and no two constants may share text,
        /// or that switch would not compile.
        /// </summary>
        public const string Low = "Пониж. напр";
        public const string Ok = "Норма";
        public const string Undefined = "Не опред";
        public const string Defective = "Неисправен";
        public const string LineBreak = "Обрыв";
        public const string Kz = "КЗ";
        public const string Off = "Выкл";
        public const string Line = "Прямое";
        public const string Period = "Прямое период";
        public const string Opposite = "Обратное";
        public const string OppositePeriod = "Обратное период";


        /// <summary>
        /// Each state is set before its color because GetMkoColor reads the text just produced; for
        /// example, power 1 gives Ok and then green.
        /// </summary>
        public Mko(byte power, byte op, byte rp, byte lo, byte loPower)
        {
            PowerState = GetPowerState(power);
            PowerStateColor = GetMkoColor(PowerState);

            OpState = GetOpState(op);
            OpStateColor = GetMkoColor(OpState);

            RpState = GetRpState(rp);
            RpStateColor = GetMkoColor(RpState);

            LoState = GetLoState(lo);
            LoStateColor = GetMkoColor(LoState);

            LoPowerState = GetLoPowerState(loPower);
            LoPowerStateColor = GetMkoColor(LoPowerState);
        }

        /// <summary>
        /// 0 means low voltage and 1 normal; any other byte, such as 2, is Undefined.
        /// </summary>
        public static string GetPowerState(byte state)
        {
            switch (state)
            {
                case 0:
                    return Low;
                case 1:
                    return Ok;
                default:
                    return Undefined;
            }
        }

        /// <summary>
        /// 0 is normal and 1 defective, with the same mapping as GetRpState; other bytes are
        /// Undefined.
        /// </summary>
        public static string GetOpState(byte state)
        {
            switch (state)
            {
                case 0:
                    return Ok;
                case 1:
                    return Defective;
                default:
                    return Undefined;
            }
        }

        public static string GetRpState(byte state)
        {
            switch (state)
            {
                case 0:
                    return Ok;
                case 1:
                    return Defective;
                default:
                    return Undefined;
            }
        }

        /// <summary>
        /// Three known codes: 0 is normal, 1 is Kz and 2 is LineBreak. Values 3 and above fall to
        /// Undefined.
        /// </summary>
        public static string GetLoState(byte state)
        {
            switch (state)
            {
                case 0:
                    return Ok;
                case 1:
                    return Kz;
                case 2:
                    return LineBreak;
                default:
                    return Undefined;
            }
        }

        /// <summary>
        /// Codes 0 to 4 cover off plus four direct and reverse modes; for example, 3 gives
        /// Opposite, which GetMkoColor shows in red.
        /// </summary>
        public static string GetLoPowerState(byte state)
        {
            switch (state)
            {
                case 0:
                    return Off;
                case 1:
                    return Line;
                case 2:
                    return Period;
                case 3:
                    return Opposite;
                case 4:
                    return OppositePeriod;
                default:
                    return Undefined;
            }
        }

        /// <summary>
        /// Faults (Defective, Kz, LineBreak, Low) are orange, Ok and Off are green, and the four
        /// modes are red. Undefined is purple, and text matching no constant, including null, gives
        /// black.
        /// </summary>
        public static Color GetMkoColor(string state)
        {
            switch (state)
            {
                case Ok:
                    return Color.Green;
                case Defective:
                    return Color.Orange;
                case Kz:
                    return Color.Orange;
                case LineBreak:
                    return Color.Orange;
                case Off:
                    return Color.Green;
                case Low:
                    return Color.Orange;
                case Line:
                case Period:
                case Opposite:
                case OppositePeriod:
                    return Color.Red;
                case Undefined:
                    return Color.Purple;

                default:
                    return Color.Black;
            }
        }
    }
}
