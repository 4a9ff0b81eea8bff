/*
 * Decodes the four channel state bytes of an input/output module into text and colors. The
 * constructor picks the decoding from the module type string. МКВ2Р2 has two inputs followed by
 * two outputs. МКВ2А has two valve-position inputs, and channels 3 and 4 are shown as "-". Every
 * other type decodes all four channels as inputs or all as outputs, depending on isIn. The string
 * overloads of the color methods map already decoded text back to a color for callers that hold
 * only the text.
 */
using System.Drawing;

namespace Common
{
    public class InOutElement
    {
        /// <summary>
        /// Colors 1 to 4 pair with State1 to State4 by index.
        /// </summary>
        public Color StateColor1;
        public Color StateColor2;
        public Color StateColor3;
        public Color StateColor4;
        public const string InOn = "Замкнут";
        public const string InOff = "Разомкнут";
        public const string OutOn = "Вкл";
        public const string OutOff = "Выкл";
        public const string LineBreak = "Обрыв";
        public const string KzOrLineBreak = "Обрыв или КЗ";
        public const string CaseOpen = "Задвиж откр";
        public const string CaseClose = "Задвиж закр";
        public const string CaseInPosition = "Промеж пол";
        public const string Kz = "КЗ";
        public const string Deffective = "Неиспр оптореле";
        public const string UnknownDeffective = "Неопр неиспр";
        public const string Undefined = "Не опред";

        public string State1 { get; }
        public string State2 { get; }
        public string State3 { get; }
        public string State4 { get; }

        public InOutElement(string type, byte state1, byte state2, byte state3, byte state4, bool isIn)
        {
            // The type is compared as an exact literal with the ControlType names. Any other name,
            // including "---", goes to the generic branch.
            if (type.Equals("МКВ2Р2"))
            {
                State1 = SetInState(type, state1);
                StateColor1 = SetInColor(type, state1);

                State2 = SetInState(type, state2);
                StateColor2 = SetInColor(type, state2);

                State3 = SetOutState(state3);
                StateColor3 = SetOutColor(state3);

                State4 = SetOutState(state4);
                StateColor4 = SetOutColor(state4);
                return;
            }
            if (type.Equals("МКВ2А"))
            {
                State1 = SetInState(type, state1);
                StateColor1 = SetInColor(type, state1);

                State2 = SetInState(type, state2);
                StateColor2 = SetInColor(type, state2);

                // This module type has only two channels, so the last two are shown as "-" in
                // black.
                State3 = "-";
                StateColor3 = Color.Black;

                State4 = "-";
                StateColor4 = Color.Black;
            }
            else
            {
                //Если по входам, то вызываем функции SetIn, если по выходам Out
                if (isIn)
                {
                    State1 = SetInState(type, state1);
                    StateColor1 = SetInColor(type, state1);

                    State2 = SetInState(type, state2);
                    StateColor2 = SetInColor(type, state2);

                    State3 = SetInState(type, state3);
                    StateColor3 = SetInColor(type, state3);

                    State4 = SetInState(type, state4);
                    StateColor4 = SetInColor(type, state4);
                }
                else
                {
                    State1 = SetOutState(state1);
                    StateColor1 = SetOutColor(state1);

                    State2 = SetOutState(state2);
                    StateColor2 = SetOutColor(state2);

                    State3 = SetOutState(state3);
                    StateColor3 = SetOutColor(state3);

                    State4 = SetOutState(state4);
                    StateColor4 = SetOutColor(state4);

                }
            }
        }

        /// <summary>
        /// For МКВ2А the codes describe valve position: 0 intermediate, 1 closed, 2 open, 3 short
        /// or break. For every other type they mean 0 open, 1 closed, 2 break, 3 short. Codes above
        /// 3 are undefined.
        /// </summary>
        public static string SetInState(string type, byte state)
        {
            if (!type.Equals("МКВ2А"))
            {
                switch (state)
                {
                    case 0:
                        return InOff;
                    case 1:
                        return InOn;
                    case 2:
                        return LineBreak;
                    case 3:
                        return Kz;
                    default:
                        return Undefined;
                }
            }

            switch (state)
            {
                case 0:
                    return CaseInPosition;
                case 1:
                    return CaseClose;
                case 2:
                    return CaseOpen;
                case 3:
                    return KzOrLineBreak;
                default:
                    return Undefined;
            }
        }

        //Цвет Входа (type = тип control, state 0-3)
        private static Color SetInColor(string type, byte state)
        {
            // The meaning of the colors depends on the type. A closed contact is red on ordinary
            // inputs, but on МКВ2А a closed valve is green and an open one is red.
            if (!type.Equals("МКВ2А"))
            {
                switch (state)
                {
                    case 0:
                        return Color.Green;
                    case 1:
                        return Color.Red;
                    case 2:
                        return Color.Orange;
                    case 3:
                        return Color.Orange;
                    default:
                        return Color.Purple;
                }
            }

            switch (state)
            {
                case 0:
                    return Color.Orange;
                case 1:
                    return Color.Green;
                case 2:
                    return Color.Red;
                case 3:
                    return Color.Orange;
                default:
                    return Color.Purple;
            }
        }

        /// <summary>
        /// One switch covers both input vocabularies, which is possible because their texts never
        /// overlap, so no type is needed. Unknown text gives black, unlike the purple that the byte
        /// overloads use for codes above 3.
        /// </summary>
        public static Color SetInColor(string state)
        {
            switch (state)
            {
                case InOff:
                    return Color.Green;
                case InOn:
                    return Color.Red;
                case LineBreak:
                    return Color.Orange;
                case Kz:
                    return Color.Orange;
                case Undefined:
                    return Color.Purple;
                case CaseInPosition:
                    return Color.Orange;
                case CaseClose:
                    return Color.Green;
                case CaseOpen:
                    return Color.Red;
                case KzOrLineBreak:
                    return Color.Orange;
                default:
                    return Color.Black;
            }
        }

        /// <summary>
        /// Output codes are: 0 off, 1 on, 2 optorelay fault, 3 unknown fault. Anything above 3 is
        /// undefined.
        /// </summary>
        public static string SetOutState(byte state)
        {
            switch (state)
            {
                case 0:
                    return OutOff;
                case 1:
                    return OutOn;
                case 2:
                    return Deffective;
                case 3:
                    return UnknownDeffective;
                default:
                    return Undefined;
            }
        }

        public static Color SetOutColor(byte state)
        {
            switch (state)
            {
                case 0:
                    return Color.Green;
                case 1:
                    return Color.Red;
                case 2:
                    return Color.Orange;
                case 3:
                    return Color.Orange;
                default:
                    return Color.Purple;
            }
        }

        /// <summary>
        /// Mirrors SetOutColor(byte) for decoded text, and the two must be kept in step. Text
        /// outside the output vocabulary gives black.
        /// </summary>
        public static Color SetOutColor(string state)
        {
            switch (state)
            {
                case OutOff:
                    return Color.Green;
                case OutOn:
                    return Color.Red;
                case Deffective:
                    return Color.Orange;
                case UnknownDeffective:
                    return Color.Orange;
                case Undefined:
                    return Color.Purple;
                default:
                    return Color.Black;
            }
        }
    }
}
