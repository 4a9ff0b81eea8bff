/*
 * Converts a numeric device type code into a short Russian model name. The constructor stores the
 * result in _GetType. Other classes compare these names by literal value, such as InOutElement
 * checking for МКВ2Р2 and МКВ2А.
 */
namespace Common
{
    public class ControlType
    {
        public const string Ipr = "ИПР";
        public const string Ipt = "ИПТ";
        public const string IptSi = "ИПТСИ";
        public const string Ipd = "ИПД";
        public const string Ipp = "ИПП";
        public const string IppSi = "ИППСИ";
        public const string Udp = "УДП";
        public const string Mv = "МКВ2";
        public const string Mv4 = "МКВ4";
        public const string Mr = "МКР2";
        public const string Mr4 = "МКР4";
        public const string Iprv = "ИПРВ";
        public const string Mkv2r2 = "МКВ2Р2";
        public const string Mkv2a = "МКВ2А";
        public const string Mkov = "МКОВ";
        public const string Mkos = "МКОС";
        public const string Mks = "МКС";
        public const string IpdT = "ИПД-Т";
        public const string IpdI = "ИПД-И";
        /// <summary>
        /// Set only by the constructor, from GetMaType.
        /// </summary>
        public string _GetType { get; private set; }

        /// <summary>
        /// Codes 1 to 19 map one-to-one onto the constants in declaration order; for example, 13
        /// gives МКВ2Р2 and 14 gives МКВ2А. Code 0 and anything above 19 give "---".
        /// </summary>
        public static string GetMaType(byte type)
        {
            switch (type)
            {
                case 1:
                    return Ipr;
                case 2:
                    return Ipt;
                case 3:
                    return IptSi;
                case 4:
                    return Ipd;
                case 5:
                    return Ipp;
                case 6:
                    return IppSi;
                case 7:
                    return Udp;
                case 8:
                    return Mv;
                case 9:
                    return Mv4;
                case 10:
                    return Mr;
                case 11:
                    return Mr4;
                case 12:
                    return Iprv;
                case 13:
                    return Mkv2r2;
                case 14:
                    return Mkv2a;
                case 15:
                    return Mkov;
                case 16:
                    return Mkos;
                case 17:
                    return Mks;
                case 18:
                    return IpdT;
                case 19:
                    return IpdI;
                default:
                    return "---";
            }
        }
        public ControlType(byte type)
        {
            _GetType = GetMaType(type);
        }
    }
}
