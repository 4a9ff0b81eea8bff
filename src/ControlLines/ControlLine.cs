/*
 * Holds the last polled status of one control line unit addressed on a Modbus serial bus.
 * KLGetState fills most public fields from two holding-register reads, unpacking bit flags, byte
 * pairs and raw counters, while the constructors only set the address and optionally the type. The
 * fields are plain public state read by whoever holds the object after a poll, so they are only as
 * current as the last call that got through.
 */
using Common;
using Modbus.Device;
using Modbus.Serial;
using Newtonsoft.Json;
using Serilog;
using System;
using System.IO.Ports;
using Environment = System.Environment;


namespace ControlLines
{
    public class ControlLine
    {
        /// <summary>
        /// Scale factor for raw voltage bytes; a reading is multiplied by this and by 16, so a raw
        /// byte of 100 gives 100 × 0.007 × 16 = 11.2.
        /// </summary>
        private const double VOLTAGE = 0.007;
        /// <summary>
        /// Scale factor for raw current bytes; a raw byte of 50 gives 50 × 0.056 × 16 = 44.8,
        /// rounded to one decimal.
        /// </summary>
        private const double CURRENT = 0.056;

        /// <summary>
        /// Low byte of the first register read; each successful poll overwrites it, including a
        /// value passed to the two-argument constructor.
        /// </summary>
        public byte _type;
        public byte _versionPO;
        public byte _countOfMA;
        public byte _allMA;

        public bool _leftKey;
        public bool _rightKey;
        public bool _leftO;
        public bool _rightO;
        public bool _isFire;
        public bool _isActivated;
        public bool _isLocked;
        public bool _is256address;

        public bool _semaforErr;
        public bool _osErrType1;
        public bool _osErrType2;
        public bool _osErrType3;
        public bool _osErrType4;
        public bool _osErrType5;
        public bool _mainPowerErr;
        public bool _reservePowerErr;
        public bool _leftKZ;
        public bool _rightKZ;
        public bool LsShortCircuit;
        public bool _openLS;
        public bool _LSBufferOverflow;
        public bool _openCase;

        public ushort _parity;
        public ushort _noize;
        public ushort _dataDlid;
        public ushort _sbDlid;
        public ushort _timeOut;
        public ushort _overflowErr;

        public ushort BigCurrent;
        public ushort _iSmall;

        public ushort CrcErrors;
        public ushort FramingErrors;
        public ushort NoiseErrors;
        public ushort OverrunErrors;
        public ushort _MODBUS;

        public double Voltage24;
        public double Current24;
        public double Voltage13;
        public double Current13;

        public ushort _req;
        public ushort _reqModBus;
        public long _currentCRCErr;
        public long _currentTimeOutErr;
        public long _currentModbusErr;

        public double _resistance_ls;
        public int _max_charged_ma;
        public int _kl_loader_version;

        /// <summary>
        /// The protected setter lets only constructors and subclasses change it; KLGetState takes
        /// its own address argument and does not read this property.
        /// </summary>
        public byte _address { get; protected set; }

        /// <summary>
        /// Polls one unit with two reads and returns true only if both complete and parse; any
        /// exception, from the bus or from indexing the returned array, yields false. Fields are
        /// assigned in parse order, so a failure in the second read leaves the first block already
        /// updated and the last four fields at their earlier values.
        /// </summary>
        public bool KLGetState (byte address, IModbusSerialMaster mb)
        {
            try
            {
                // Reads 21 consecutive registers from TYPE; indexes 0 to 20 below map one-to-one
                // onto that block, so changing the start or count shifts every field.
                var holdingRegister = mb.ReadHoldingRegisters(address, (ushort)Klregs.TYPE, 21);
                _type = (byte)(holdingRegister[0] & 0b0000000011111111); // тип блок-а
                _versionPO = (byte)(holdingRegister[1] & 0b0000000011111111);
                // Register 2 packs two counts: the high byte is the total and the low byte the
                // charged count, e.g. 0x0A07 gives 10 total and 7 charged.
                _allMA = (byte)((holdingRegister[2] & 0b1111111100000000) >> 8); // всего МА
                _countOfMA = (byte)(holdingRegister[2] & 0b0000000011111111); // число заряженных МА
                // Register 3 is a flag word; each mask is tested alone, and Convert.ToBoolean
                // turns any nonzero masked result into true.
                _leftKey = Convert.ToBoolean(holdingRegister[3] & 0b0000000000000001); // признак ключа слева
                _rightKey = Convert.ToBoolean(holdingRegister[3] & 0b0000000000000010); // признак ключа справа
                _leftO = Convert.ToBoolean(holdingRegister[3] & 0b0000000000000100); // линия слева обрыв нагрузки
                _rightO = Convert.ToBoolean(holdingRegister[3] & 0b0000000000001000); // линия справа обрыв нагрузки
                _isFire = Convert.ToBoolean(holdingRegister[3] & 0b0000000000010000); // число пороговых событий <> 0
                _isActivated = Convert.ToBoolean(holdingRegister[3] & 0b0000000000100000); // число пусков <> 0
                _isLocked = Convert.ToBoolean(holdingRegister[3] & 0b0000000001000000); // блокировка
                _is256address = Convert.ToBoolean(holdingRegister[3] & 0b0000000010000000); // 256 адресное кольцо
                
                // Register 4 carries fault flags; masks are used as written, and a mask covering
                // several bits is true when any of them is set.
                _semaforErr = Convert.ToBoolean(holdingRegister[4] & 0b0000000000000001); // неисправность семафоров КЛ
                _osErrType1 = Convert.ToBoolean(holdingRegister[4] & 0b0000000000000010); // неисправность в ОС узла контроля
                _osErrType2 = Convert.ToBoolean(holdingRegister[4] & 0b0000000100000000); // переполнение семафоров ПРД
                _osErrType3 = Convert.ToBoolean(holdingRegister[4] & 0b0000001000000000); // ошибка верхней границы времени паузы в интерфейсе
                _osErrType4 = Convert.ToBoolean(holdingRegister[4] & 0b0000010000000000); // переполнение буфера ПРД
                _osErrType5 = Convert.ToBoolean(holdingRegister[4] & 0b0000100000000000); // ошибка очереди сообщений
                _mainPowerErr = Convert.ToBoolean(holdingRegister[4] & 0b0001011000000000); // неисправность питания основного
                _reservePowerErr = Convert.ToBoolean(holdingRegister[4] & 0b0011001000000000); // неисправность питания резервного
                _leftKZ = Convert.ToBoolean(holdingRegister[4] & 0b0000000000000100); // выходная линия короткое замыкание слева
                _rightKZ = Convert.ToBoolean(holdingRegister[4] & 0b0000000000001000); // выходная линия короткое замыкание справа
                LsShortCircuit = Convert.ToBoolean(holdingRegister[4] & 0b0000000000010000); // короткое замыкание ЛС
                _openLS = Convert.ToBoolean(holdingRegister[4] & 0b0000000000100000); // обрыв ЛС
                _LSBufferOverflow = Convert.ToBoolean(holdingRegister[4] & 0b0000000001000000); // переполнение буфера ЛС
                _openCase = Convert.ToBoolean(holdingRegister[4] & 0b0000000010000000); // вскрытие корпуса

                // Registers 5 through 17 are copied raw as counters with no scaling.
                _parity = holdingRegister[5]; // ошибки четности ЛС
                _noize = holdingRegister[6]; // помехи в линии
                _dataDlid = holdingRegister[7]; // ошибки границ данных
                _sbDlid = holdingRegister[8]; // ошибки границ стоп-бита
                _timeOut = holdingRegister[9]; // таймауты LRC
                _overflowErr = holdingRegister[10]; // переполнения буфера
                BigCurrent = holdingRegister[11];
                _iSmall = holdingRegister[12];
                CrcErrors = holdingRegister[13]; // ошибки CRC
                FramingErrors = holdingRegister[14]; // ошибки кадрирования
                NoiseErrors = holdingRegister[15]; // ошибки шумов
                OverrunErrors = holdingRegister[16]; // переполнение
                _MODBUS = holdingRegister[17];

                // Registers 18 and 19 each hold a current in the high byte and a voltage in the
                // low byte; e.g. 0x3264 gives current 50 × 0.056 × 16 = 44.8 and voltage 100 ×
                // 0.007 × 16 = 11.2.
                Current24 = Math.Round(((holdingRegister[18] & 0b1111111100000000)>>8) * CURRENT * 16, 1);
                Voltage24 = Math.Round((holdingRegister[18] & 0b0000000011111111) * VOLTAGE * 16, 1);
                Current13 = Math.Round(((holdingRegister[19] & 0b1111111100000000)>>8) * CURRENT * 16, 1);
                Voltage13 = Math.Round((holdingRegister[19] & 0b0000000011111111) * VOLTAGE * 16, 1);
                _req = holdingRegister[20];

                // Separate read of 4 registers starting at MODBUS; its indexes restart at 0.
                holdingRegister = mb.ReadHoldingRegisters(address, (ushort)Klregs.MODBUS, 4);
                _reqModBus = holdingRegister[0];
                // Divided by 10.0 for one decimal place, so a raw 1234 becomes 123.4.
                _resistance_ls = holdingRegister[1] / 10.0;
                _max_charged_ma = holdingRegister[2];
                _kl_loader_version = holdingRegister[3];
            }
            catch (Exception ex)
            {
                // The exception is discarded, so callers see only false and cannot tell a timeout
                // from a parse failure.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Every status field stays at its default until KLGetState succeeds.
        /// </summary>
        public ControlLine (byte address)
        {
            _address = address;
        }
        public ControlLine (byte address, byte type)
        {
            _address = address;
            _type = type;
        }
        /// <summary>
        /// Display text wherever the object is shown as a string, e.g. address 5 shows as "КЛ 5".
        /// </summary>
        public override string ToString()
        {
            return "КЛ " + _address;
        }



    }
}
