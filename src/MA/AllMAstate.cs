/*
 * Reads the state of every MA element behind one switch address over Modbus and publishes it as
 * public static lists. Each MaGet/MAGet method calls ReadRegisters for a fixed register block,
 * which returns the register array together with an Error code. On success the method decodes the
 * registers into single bits, two-bit fields, half bytes or bytes. It converts them into strings,
 * small state objects or scaled numbers, and replaces the matching list. All results live in
 * shared static properties, so a later call overwrites what an earlier one stored.
 * SetInOutStateDiffTypes reads Type, InState1/2 and OutState1/2, so MaGetType, MaGetInState and
 * MaGetOutState must have succeeded before it is called.
 */
using Common;
using KL_second.MA;
using Modbus.Device;
using System;
using System.Collections.Generic;
using static Common.Maregs;
using static Common.Bytes;

namespace MA
{
    /// <summary>
    /// Содержит самый высокий уровень работы с состоянием МА (МКВ-аппаратуры)
    /// </summary>
    public static class AllMaState
    {
        /// <summary>
        /// Pairs the raw register array with the Error of the read that produced it; ReadRegisters
        /// leaves maState null whenever err is not NOERR, so callers may touch maState only after
        /// checking err.
        /// </summary>
        private struct Stat
        {
            public ushort[] maState;
            public Error err;
            public Stat(ushort[] maState, Error err)
            {
                this.maState = maState;
                this.err = err;
            }
        }

        /// <summary>
        /// Coefficients of the byte-to-Celsius formula used by both ToCelsius overloads; B, A0, R1
        /// and C enter the expression, and A0 marks the byte value at which the ratio's divisor
        /// becomes zero.
        /// </summary>
        private const double B = 4334d;
        private const double R0 = 100d;
        private const double A0 = 255d;
        private const double R1 = 62d;
        private const double C = 14.543624161073826;

        //тип элемента (МКВ2А и тд)
        public static List<ControlType> Type { get; private set; }
        
        public static ushort Type251 { get; private set; } //ФЦКП МКВ2 А (0x00) или МКВ2 Р2 (0x021)
        //версия по
        public static List<byte> VersionPo { get; private set; }

        public static List<double> Temperatures { get; private set; } //температура аппаратуры
        public static List<byte> ThresholdTemperatures { get; private set; } //пороговая температура
        //включен ли каналы
        public static List<bool> Isfire { get; private set; }
        public static List<bool> IsWarning { get; private set; }
        //есть ли вода
        public static List<bool> Iswater { get; private set; }

        //Состояния ключей
        public static List<byte> LeftKeys { get; private set; }
        public static List<byte> RightKeys { get; private set; }

        //Состояние поключения (однополюсное или двуполюсное)
        public static List<byte> Connection { get; set; }

        //Состояние поключения для МКВ2Р2
        public static List<Connection> Connection2 { get; private set; }

        //Состояние  датчиков (вкл/выкл)
        public static List<string> SensorState { get; private set; }

        //Состояние электрических процессов в канале (менюшка в МКВ)
        public static List<string> PowerState { get; private set; }
        public static List<string> OpState { get; private set; }
        public static List<string> RpState { get; private set; }
        public static List<string> LoState { get; private set; }
        public static List<string> LoPowerState { get; private set; }

        /// <summary>
        /// Дискретные входы (1-16)
        /// </summary>
        public static List<string> InState1 { get; private set; }
        public static List<string> InState2 { get; private set; }
        public static List<string> InState3 { get; private set; }
        public static List<string> InState4 { get; private set; }

        /// <summary>
        /// Дискретные выходы (1-16)
        /// </summary>
        public static List<string> OutState1 { get; private set; }
        public static List<string> OutState2 { get; private set; }
        public static List<string> OutState3 { get; private set; }
        public static List<string> OutState4 { get; private set; }

        /// <summary>
        /// Состояние нагревательных элементов (полностью исправны / неисправен / не определено)
        /// </summary>
        public static List<HeatingElement> Elements { get; private set; }

        /// <summary>
        /// Значения датчиков дыма
        /// </summary>
        public static List<byte> Smoke { get; private set; }

        /// <summary>
        /// Блокировки и кодовые замки
        /// </summary>
        public static List<string> Blocking { get; private set; }
        
        public static List<IprButtonState> IprButtonStateMa { get; private set; }
        public static List<UdpButtonState> UdpButtonStateMa { get; private set; }
        public static List<UdpCaseState> UdpCaseStateMa { get; private set; }

        public static List<double> LoVoltage { get; private set; }
        public static List<double> TokOtveta { get; private set; }
        public static List<double> SrednyTok { get; private set; }

        #region вспомогательные методы

        /// <summary>
        /// Splits every register into four two-bit fields passed to GetTwoBits as offsets 0, 4, 8
        /// and 12 (fields 1, 3, 5, 7), giving four left-key values per register; 63 registers give
        /// 252 entries.
        /// </summary>
        private static List<byte> TakeLeftKeys(ushort[] KLState)
        {
            List<byte> tmpList = new List<byte>();
            foreach (ushort kLstate in KLState)
            {
                // The expression (2) * (n - 1) turns a 1-based field number n into a bit offset,
                // so field 1 is offset 0 and field 7 is offset 12.
                tmpList.Add(Common.Bytes.GetTwoBits(kLstate, (2) * (1 - 1)));
                tmpList.Add(Common.Bytes.GetTwoBits(kLstate, (2) * (3 - 1)));
                tmpList.Add(Common.Bytes.GetTwoBits(kLstate, (2) * (5 - 1)));
                tmpList.Add(Common.Bytes.GetTwoBits(kLstate, (2) * (7 - 1)));
            }
            return tmpList;
        }

        /// <summary>
        /// Mirror of TakeLeftKeys for the even fields 2, 4, 6 and 8 (offsets 2, 6, 10, 14), so left
        /// and right keys of the same register keep equal list indexes.
        /// </summary>
        private static List<byte> TakeRightKeys(ushort[] KLState)
        {
            List<byte> tmpList = new List<byte>();
            foreach (ushort kLstate in KLState)
            {
                tmpList.Add(Common.Bytes.GetTwoBits(kLstate, (2) * (2 - 1)));
                tmpList.Add(Common.Bytes.GetTwoBits(kLstate, (2) * (4 - 1)));
                tmpList.Add(Common.Bytes.GetTwoBits(kLstate, (2) * (6 - 1)));
                tmpList.Add(Common.Bytes.GetTwoBits(kLstate, (2) * (8 - 1)));
            }
            return tmpList;
        }


        /// <summary>
        /// Takes all eight two-bit fields of every register, offsets 0 through 14, so 32 registers
        /// yield 256 sensor codes in register order.
        /// </summary>
        private static List<byte> TakeSensor(ushort[] KLState)
        {
            List<byte> tmpList = new List<byte>();
            foreach (ushort kLstate in KLState)
            {
                tmpList.Add(Common.Bytes.GetTwoBits(kLstate, (2) * (1 - 1)));
                tmpList.Add(Common.Bytes.GetTwoBits(kLstate, (2) * (2 - 1)));
                tmpList.Add(Common.Bytes.GetTwoBits(kLstate, (2) * (3 - 1)));
                tmpList.Add(Common.Bytes.GetTwoBits(kLstate, (2) * (4 - 1)));
                tmpList.Add(Common.Bytes.GetTwoBits(kLstate, (2) * (5 - 1)));
                tmpList.Add(Common.Bytes.GetTwoBits(kLstate, (2) * (6 - 1)));
                tmpList.Add(Common.Bytes.GetTwoBits(kLstate, (2) * (7 - 1)));
                tmpList.Add(Common.Bytes.GetTwoBits(kLstate, (2) * (8 - 1)));
            }
            return tmpList;
        }

        /// <summary>
        /// Converts each raw byte with the same formula as the public single-value overload and
        /// keeps the input order and count.
        /// </summary>
        private static List<double> ToCelsius(List<byte> temperatures)
        {
            List<double> tmp = new List<double>();
            
                foreach (byte temperature in temperatures)
                {
                    // A0 is a double, so the division is floating-point. Example: 100 / 155 * 62 /
                    // 100 = 0.4, log gives -0.916, and 4334 / 13.627 - 273.15 = 44.89, which
                    // rounds to 45. At 255 the divisor is zero, the log is infinite and the result
                    // is -273; 0 also gives -273.
                    tmp.Add(Math.Round(B / (C + Math.Log(temperature / (A0 - temperature) * R1 / 100)) - 273.15));
                }
            return tmp;
        }

        /// <summary>
        /// Single-byte form of the conversion, so callers outside this class get the same Celsius
        /// values as the Temperatures list; Math.Round here rounds halves to the nearest even
        /// integer.
        /// </summary>
        public static double ToCelsius(byte temperature)
        {
            return Math.Round(B / (C + Math.Log(temperature / (A0 - temperature) * R1 / 100)) - 273.15);

        }

        //чтение регистров
        private static Stat ReadRegisters(byte KLaddress, IModbusSerialMaster mb, Maregs reg, ushort bytesCount)
        {            
            // The register number from Maregs is cast to the starting address, and bytesCount is
            // passed as the number of 16-bit registers to read, not as a byte count.
            try
            {
                return new Stat(mb.ReadHoldingRegisters(KLaddress, (ushort)reg, bytesCount), Error.NOERR);
            }
            //проверяем наличие связи с коммутатором
            catch (TimeoutException)
            {
                // A timeout is reported separately so callers can tell a missing link to the
                // switch from other failures.
                return new Stat(null, Error.TIMEOUTERR);
            }
            catch (Exception)
            {
                // Every other exception from the read is collapsed into OTHERERR and swallowed
                // here, so no read method in this class throws on a failed request.
                return new Stat(null, Error.OTHERERR);
            }
        }
        #endregion
        #region методы для работы с состоянием МА

        /// <summary>
        /// Чтение типов элементов
        /// </summary>
        public static Error MaGetType(byte KLaddress, IModbusSerialMaster mb)
        {
            // 125 registers is the largest block one Modbus holding-register read may request. On
            // an error Type keeps its previous contents, which SetInOutStateDiffTypes may then
            // read.
            Stat errAndResult = ReadRegisters(KLaddress, mb,TYPE, 125);
            Error err = errAndResult.err;
            if (err == Error.NOERR)
            {
                // Each byte unpacked from the registers becomes one ControlType, so list index i
                // is the element number used later in SetInOutStateDiffTypes.
                List<byte> maState = GetBytes(errAndResult.maState);
                Type = new List<ControlType>();
                foreach (byte b in maState)
                {
                    Type.Add(new ControlType(b));
                }
            }
            return errAndResult.err;
        }

        /// <summary>
        /// Чтение типов 251 регистра типов (ФЦКП МКВ2 А или МКВ2 Р2)
        /// </summary>
        public static Error MAGetType251(byte KLaddress, IModbusSerialMaster mb)
        {
            // Reads a single register; only its first value is kept.
            Stat errAndResult = ReadRegisters(KLaddress, mb, TYPE251, 1);
            Error err = errAndResult.err;
            if (err == Error.NOERR)
            {
                // Type251 changes only on success; after a failed read it keeps the last value or
                // its default of 0.
                Type251 = errAndResult.maState[0];
            }
            return errAndResult.err;
        }

        /// <summary>
        /// Получение версии по
        /// </summary>
        public static Error MaGetVersion(byte KLaddress, IModbusSerialMaster mb)
        {
            // Stores the unpacked bytes without further conversion; VersionPo stays unchanged when
            // the read fails.
            Stat errAndResult = ReadRegisters(KLaddress, mb,VERSION_PO, 125);
            Error err = errAndResult.err;
            if (err == Error.NOERR)
            {
                VersionPo = GetBytes(errAndResult.maState);
            }
            return errAndResult.err;
        }
        /// <summary>
        /// Чтение температуры
        /// </summary>
        public static Error MAGetTemperature(byte KLaddress, IModbusSerialMaster mb)
        {
            // Raw temperature bytes are converted to whole degrees Celsius before being stored.
            Stat errAndResult = ReadRegisters(KLaddress, mb,TEMPERATURES, 125);
            Error err = errAndResult.err;
            if (err == Error.NOERR)
            {
                List<byte> maState = GetBytes(errAndResult.maState);
                // The whole list is replaced at once, so readers never see a mix of old and new
                // temperatures.
                Temperatures= ToCelsius(maState);
            }
            return errAndResult.err;
        }

        /// <summary>
        /// Чтение пороговой температуры
        /// </summary>
        public static Error MaGetThresholdTemperatures(byte KLaddress, IModbusSerialMaster mb)
        {
            // Thresholds are stored as raw bytes, unlike Temperatures, which go through ToCelsius.
            Stat errAndResult = ReadRegisters(KLaddress, mb,THRESHOLD_TEMPERATURE, 125);
            Error err = errAndResult.err;
            if (err == Error.NOERR)
            {
                ThresholdTemperatures = GetBytes(errAndResult.maState);
            }
            return errAndResult.err;
        }

        /// <summary>
        /// Чтение ключей управления
        /// </summary>
        public static Error MAGetKeys(byte KLaddress, IModbusSerialMaster mb)
        {
            // 63 registers, four keys of each side per register, so LeftKeys and RightKeys each
            // receive 252 values.
            Stat errAndResult = ReadRegisters(KLaddress, mb, KEYS, 63);
            Error err = errAndResult.err;
            if (err == Error.NOERR)
            {
                // Both lists are decoded from the same array, so an entry in RightKeys and the
                // entry with the same index in LeftKeys come from the same register.
                RightKeys = TakeRightKeys(errAndResult.maState);
                LeftKeys = TakeLeftKeys(errAndResult.maState);
            }
            return errAndResult.err;
        }

        /// <summary>
        /// Чтение состояния пожара в канале КВ
        /// </summary>
        public static Error MAGetIsFire(byte KLaddress, IModbusSerialMaster mb)
        {
            // 16 registers unpacked with GetBits give one flag per channel in Isfire; the list
            // keeps its old value on error.
            Stat errAndResult = ReadRegisters(KLaddress, mb, IS_FIRE, 16);
            Error err = errAndResult.err;
            if (err == Error.NOERR)
            {
                Isfire = GetBits(errAndResult.maState);
            }
            return errAndResult.err;
        }


        /// <summary>
        /// Предупреждения
        /// </summary>
        public static Error MAGetIsWarning(byte KLaddress, IModbusSerialMaster mb)
        {


            // Same layout as MAGetIsFire: 16 registers unpacked into one warning flag per channel.
            Stat errAndResult = ReadRegisters(KLaddress, mb, WARNING, 16);
            Error err = errAndResult.err;
            if (err == Error.NOERR)
            {
                IsWarning = GetBits(errAndResult.maState);
            }
            return errAndResult.err;
        }

        /// <summary>
        /// Состояние управляющих элементов
        /// </summary>
        public static Error MAGetMkoStates(byte KLaddress, IModbusSerialMaster mb)
        {
            // Both blocks are read even when the first read fails, and the second read is
            // attempted regardless.
            Stat errAndResult = ReadRegisters(KLaddress, mb, MKO_STATE, 125);
            Stat errAndResult2 = ReadRegisters(KLaddress, mb, MKO_STATE2, 125);
            Error err = errAndResult.err;
            Error err2 = errAndResult2.err;
            // Lists are rebuilt only when both reads succeed; otherwise all five state lists keep
            // their previous contents together.
            if (err == Error.NOERR && err2 == Error.NOERR)
            {
                // The two blocks are joined end to end, first block first, so the index of each
                // decoded state follows the register order across both reads.
                ushort[] maState = new ushort[errAndResult.maState.Length + errAndResult2.maState.Length];
                errAndResult.maState.CopyTo(maState, 0);
                errAndResult2.maState.CopyTo(maState, errAndResult.maState.Length);
                err = errAndResult.err;
                if (err == Error.NOERR)
                {
                    PowerState = new List<string>();
                    OpState = new List<string>();
                    RpState = new List<string>();
                    LoState = new List<string>();
                    LoPowerState = new List<string>();
                    for (int i = 0; i < maState.Length; i++)
                    {
                        // Each register yields four two-bit fields at offsets 0, 2, 4 and 6, each
                        // mapped to text by its own Mko decoder, so the five lists always grow
                        // together and stay the same length.
                        PowerState.Add(Mko.GetPowerState(Common.Bytes.GetTwoBits(maState[i], (2) * (1 - 1))));
                        OpState.Add(Mko.GetOpState(Common.Bytes.GetTwoBits(maState[i], (2) * (2 - 1))));
                        RpState.Add(Mko.GetRpState(Common.Bytes.GetTwoBits(maState[i], (2) * (3 - 1))));
                        LoState.Add(Mko.GetLoState(Common.Bytes.GetTwoBits(maState[i], (2) * (4 - 1))));
                        // LoPowerState uses GetHalfByte with argument 2 rather than a two-bit
                        // field, so it covers a wider range of codes than the other four states.
                        LoPowerState.Add(Mko.GetLoPowerState(Common.Bytes.GetHalfByte(maState[i], (2) * (2 - 1))));
                    }

                }
            }
            // Any failure of either read, a timeout included, is reported as OTHERERR, so callers
            // cannot see TIMEOUTERR from this method.
            if (err == Error.NOERR && err2 == Error.NOERR)
                return errAndResult.err;//возвращаем ноэрр
            return Error.OTHERERR;//или удаленное устройство не найдено
            
        }

        /// <summary>
        /// Чтение состояния подключения (0 - однополюсное, 1 - двуполюсное)
        /// </summary>
        public static Error MaGetConnection(byte KLaddress, IModbusSerialMaster mb)
        {
            // 64 registers unpacked into half bytes; each value is stored as is, with no mapping
            // to text.
            Stat errAndResult = ReadRegisters(KLaddress, mb, CONNECTION, 64);
            Error err = errAndResult.err;
            if (err == Error.NOERR)
            {
                Connection = GetHalfBytes(errAndResult.maState);
            }
            return errAndResult.err;
        }

        /// <summary>
        /// Состояние подключения (для МКВ2Р2)
        /// </summary>
        public static Error MaGetYaConnection(byte KLaddress, IModbusSerialMaster mb)
        {
            // Reads 63 registers, one fewer than MaGetConnection, and unpacks them into half
            // bytes.
            Stat errAndResult = ReadRegisters(KLaddress, mb, YA_CONNECTION, 63);
            Error err = errAndResult.err;
            if (err == Error.NOERR)
            {
                List<byte> maState = GetHalfBytes(errAndResult.maState);
                Connection2 = new List<Connection>();
                foreach (byte b in maState)
                {
                    // Each half byte is wrapped in a Connection object in read order; the list is
                    // replaced only on success.
                    Connection2.Add(new Connection(b));
                }
            }
            return errAndResult.err;
        }

        /// <summary>
        /// Чтение состояния датчиков
        /// </summary>
        public static Error MaGetSensorState(byte KLaddress, IModbusSerialMaster mb)
        {
            // 32 registers decoded by TakeSensor into 256 two-bit codes, each turned into text by
            // Sensor.GetState.
            Stat errAndResult = ReadRegisters(KLaddress, mb, SENSOR_STATE, 32);
            Error err = errAndResult.err;
            if (err == Error.NOERR)
            {
                SensorState = new List<string>();
                // Codes arrive eight per register from bit offset 0 upward, so sensor index k
                // comes from register k / 8.
                foreach (byte b in TakeSensor(errAndResult.maState))
                {
                    SensorState.Add(Sensor.GetState(b));
                }
            }
            return errAndResult.err;
        }

        /// <summary>
        /// Чтение состояния датчиков дыма
        /// </summary>
        public static Error MaGetSmoke(byte KLaddress, IModbusSerialMaster mb)
        {
            // Raw smoke values are stored unscaled; the list keeps its old contents on error.
            Stat errAndResult = ReadRegisters(KLaddress, mb, SMOKE, 125);
            Error err = errAndResult.err;
            if (err == Error.NOERR)
            {
                Smoke = GetBytes(errAndResult.maState);
            }
            return errAndResult.err;
        }
        public static Error MaGetLoVoltage(byte KLaddress, IModbusSerialMaster mb)
        {
            // The read runs before the list is reset, and the reset at the next line happens
            // whatever the result.
            Stat errAndResult = ReadRegisters(KLaddress, mb, LO_VOLTAGE, 125);
            // Unlike most readers here, the list is cleared before the error check, so a failed
            // read leaves LoVoltage empty instead of stale.
            LoVoltage = new List<double>();
            Error err = errAndResult.err;
            if (err == Error.NOERR)
            {
                List<byte> maState = GetBytes(errAndResult.maState);
                foreach (byte b in maState)
                {
                    // Scales a byte to volts with one decimal: 128 * 29.76 / 256 = 14.88, stored
                    // as 14.9; the top value 255 gives 29.6.
                    LoVoltage.Add(Math.Round(((b*29.76)/256),1));
                }
                
            }
            return errAndResult.err;
        }
        public static Error MaGetTokOtveta(byte KLaddress, IModbusSerialMaster mb)
        {
            // Like MaGetLoVoltage, the list is recreated before the check, so it is empty after a
            // failed read.
            Stat errAndResult = ReadRegisters(KLaddress, mb, TOK_OTVETA, 125);
            TokOtveta = new List<double>();
            Error err = errAndResult.err;
            if (err == Error.NOERR)
            {
                List<byte> maState = GetBytes(errAndResult.maState);
                foreach (byte b in maState)
                {
                    // Scale: b * 3.3 * 1000 / 12852, rounded to one decimal; 100 gives 25.677,
                    // stored as 25.7, and 255 gives 65.5.
                    TokOtveta.Add(Math.Round((b * 3.3 * 1000 / 12852), 1));
                }
                
            }
            return errAndResult.err;
        }
        public static Error MaGetSredniyTok(byte KLaddress, IModbusSerialMaster mb)
        {
            // Same layout and empty-on-failure behaviour as MaGetTokOtveta.
            Stat errAndResult = ReadRegisters(KLaddress, mb, SREDNIY_TOK, 125);
            SrednyTok = new List<double>();
            Error err = errAndResult.err;
            if (err == Error.NOERR)
            {
                List<byte> maState = GetBytes(errAndResult.maState);
                foreach (byte b in maState)
                {
                    // Uses the same scale as TokOtveta, so equal raw bytes give equal values in
                    // both lists.
                    SrednyTok.Add(Math.Round((b * 3.3 * 1000 / 12852), 1));
                }
                
            }
            return errAndResult.err;
        }

        /// <summary>
        /// Состояния кнопок подавления
        /// </summary>
        public static Error MaGetIprButtonState(byte KLaddress, IModbusSerialMaster mb)
        {
            // 32 registers, eight two-bit fields each, give 256 button states in register order;
            // the list is replaced only on success.
            Stat errAndResult = ReadRegisters(KLaddress, mb, Maregs.IPR_BUTTON, 32);
            Error err = errAndResult.err;
            if (err == Error.NOERR)
            {
                IprButtonStateMa = new List<IprButtonState>();
                foreach (ushort val in errAndResult.maState)
                {
                    // i steps 0, 2, … 14, so the lowest field of a register comes first in the
                    // list.
                    for (int i = 0; i < 8 * 2; i += 2)
                    {
                        IprButtonStateMa.Add(new IprButtonState(Common.Bytes.GetTwoBits(val, i)));
                    }
                }
            }

            return errAndResult.err;

        }
        /// <summary>
        /// Состояние РУП у ПО
        /// </summary>
        public static Error MaGetUdpButtonState(byte KLaddress, IModbusSerialMaster mb)
        {
            // Same 32-register, eight-fields-per-register decoding as MaGetIprButtonState, wrapped
            // in UdpButtonState.
            Stat errAndResult = ReadRegisters(KLaddress, mb, Maregs.UDP_BUTTON, 32);
            Error err = errAndResult.err;
            if (err == Error.NOERR)
            {
                UdpButtonStateMa = new List<UdpButtonState>();
                foreach (ushort val in errAndResult.maState)
                {
                    for (int i = 0; i < 8 * 2; i += 2)
                    {
                        UdpButtonStateMa.Add(new UdpButtonState(Common.Bytes.GetTwoBits(val, i)));
                    }
                }
            }

            return errAndResult.err;
        }

        /// <summary>
        /// Состояние РУПа у корпуса
        /// </summary>
        public static Error MaGetUdpCaseState(byte KLaddress, IModbusSerialMaster mb)
        {
            // Same decoding again, wrapped in UdpCaseState; the three button lists can be matched
            // index by index.
            Stat errAndResult = ReadRegisters(KLaddress, mb, Maregs.UDP_СASE_STATE, 32);
            Error err = errAndResult.err;
            if (err == Error.NOERR)
            {
                UdpCaseStateMa = new List<UdpCaseState>();
                foreach (ushort val in errAndResult.maState)
                {
                    for (int i = 0; i < 8 * 2; i += 2)
                    {
                        UdpCaseStateMa.Add(new UdpCaseState(Common.Bytes.GetTwoBits(val, i)));
                    }
                }
            }

            return errAndResult.err;
        }

        /// <summary>
        /// Folds two read results into one: NOERR only if both succeeded, otherwise OTHERERR, even
        /// when the cause was a timeout.
        /// </summary>
        private static Error GetError(Error err1, Error err2)
        {
            if (err1 == Error.NOERR && err2 == Error.NOERR)
                return Error.NOERR;
            return Error.OTHERERR;
        }

        /// <summary>
        /// Чтение состояния дискретных входов
        /// </summary>
        public static Error MaGetInState(byte KLaddress, IModbusSerialMaster mb)
        {
            // Both input blocks are always read; the lists are rebuilt only when both succeed.
            Stat errAndResult = ReadRegisters(KLaddress, mb, INSTATE1, 125);
            Stat errAndResult2 = ReadRegisters(KLaddress, mb, INSTATE2, 125);
            Error err = errAndResult.err;
            Error err2 = errAndResult2.err;
            // Half bytes come in groups of four per element, and the loops need each count to be a
            // multiple of four, or maState[i + 3] goes past the end.
            if (err == Error.NOERR && err2 == Error.NOERR)
            {
                List<byte> maState = GetHalfBytes(errAndResult.maState);
                List<byte> maState2 = GetHalfBytes(errAndResult2.maState);
                InState1 = new List<string>();
                InState2 = new List<string>();
                InState3 = new List<string>();
                InState4 = new List<string>();
                // Within a group, positions 0 to 3 go to InState1 to InState4, so the element
                // index is i / 4 and all four lists grow together.
                for (int i = 0; i < maState.Count; i += 4)
                {

                    InState1.Add(InOutElement.SetInState("МКВ2", maState[i]));
                    InState2.Add(InOutElement.SetInState("МКВ2", maState[i + 1]));
                    InState3.Add(InOutElement.SetInState("МКВ2", maState[i + 2]));
                    InState4.Add(InOutElement.SetInState("МКВ2", maState[i + 3]));
                }
                // The second block is appended after the first, so element numbering carries on
                // from where the first block ended.
                for (int i = 0; i < maState2.Count; i += 4)
                {

                    InState1.Add(InOutElement.SetInState("МКВ2", maState2[i]));
                    InState2.Add(InOutElement.SetInState("МКВ2", maState2[i + 1]));
                    InState3.Add(InOutElement.SetInState("МКВ2", maState2[i + 2]));
                    InState4.Add(InOutElement.SetInState("МКВ2", maState2[i + 3]));
                }
            }
            
            // The result comes from GetError, so a timeout on either read is returned as OTHERERR.
            return GetError(errAndResult.err,errAndResult2.err);
        }

        /// <summary>
        /// Чтение дискретных выходов
        /// </summary>
        public static Error MaGetOutState(byte KLaddress, IModbusSerialMaster mb)
        {
            // Same two-block, four-half-bytes-per-element layout as MaGetInState, decoded with
            // SetOutState.
            Stat errAndResult = ReadRegisters(KLaddress, mb, OUT_STATE_1, 125);
            Stat errAndResult2 = ReadRegisters(KLaddress, mb, OUT_STATE_2, 125);
            Error err = errAndResult.err;
            Error err2 = errAndResult2.err;
            if (err == Error.NOERR && err2 == Error.NOERR)
            {
                List<byte> maState = GetHalfBytes(errAndResult.maState); //1-16
                List<byte> maState2 = GetHalfBytes(errAndResult2.maState); //9-24
                OutState1 = new List<string>();
                OutState2 = new List<string>();
                OutState3 = new List<string>();
                OutState4 = new List<string>();
                // Groups of four half bytes go to OutState1 to OutState4 by position, in the same
                // order as the input lists.
                for (int i = 0; i < maState.Count; i += 4)
                {

                    OutState1.Add(InOutElement.SetOutState(maState[i]));
                    OutState2.Add(InOutElement.SetOutState(maState[i + 1]));
                    OutState3.Add(InOutElement.SetOutState(maState[i + 2]));
                    OutState4.Add(InOutElement.SetOutState(maState[i + 3]));
                }
                for (int i = 0; i < maState2.Count; i += 4)
                {

                    OutState1.Add(InOutElement.SetOutState(maState2[i]));
                    OutState2.Add(InOutElement.SetOutState(maState2[i + 1]));
                    OutState3.Add(InOutElement.SetOutState(maState2[i + 2]));
                    OutState4.Add(InOutElement.SetOutState(maState2[i + 3]));
                }
            }
            // The lists are replaced only when both reads succeed, and any failure is returned as
            // OTHERERR.
            return GetError(errAndResult.err,errAndResult2.err);
        }

        /// <summary>
        /// Дискретные входы и выходы в зависимости от типа МА
        /// </summary>
        public static void SetInOutStateDiffTypes(byte KLaddress, IModbusSerialMaster mb)
        {
            OneMa MA;
            // Indexes 0 to 249 directly, so Type, InState1, InState2, OutState1 and OutState2 must
            // already hold at least 250 entries; otherwise the indexers throw.
            for (int i = 0; i < 250; i++)
            {
                // Types are matched by their exact _GetType string; any other type keeps the
                // values decoded by MaGetInState and MaGetOutState.
                if (Type[i]._GetType.Equals("МКВ2Р2"))
                {
                    MA = new OneMa(KLaddress, mb, i, true);
                    InOutElement inOut = MA.GetInOutElementStateMkv2r2();
                    // The OneMa reply overwrites entries in place, so the lists keep their length
                    // and order.
                    InState1[i] = inOut.State1;
                    InState2[i] = inOut.State2;
                    // For this type the third and fourth states of the reply fill OutState1 and
                    // OutState2, not InState3 and InState4.
                    OutState1[i] = inOut.State3;
                    OutState2[i] = inOut.State4;
                }
                else if (Type[i]._GetType.Equals("МКВ2А")) //для МКВ2А только входы
                {
                    // For this type only InState1 and InState2 are overwritten; its output lists
                    // keep the block-read values.
                    MA = new OneMa(KLaddress, mb, i, true);
                    InOutElement inOut = MA.GetInElementStateMkv2a();
                    InState1[i] = inOut.State1;
                    InState2[i] = inOut.State2;
                }
            }
        }

        /// <summary>
        /// Состояние нагревательных элементов
        /// </summary>
        public static Error MaGetHeatingElementState(byte KlAddress, IModbusSerialMaster mb)
        {
            // 63 registers unpacked into half bytes, each wrapped in a HeatingElement in read
            // order.
            Stat errAndResult = ReadRegisters(KlAddress, mb, NE_STATE, 63);
            Error err = errAndResult.err;
            // Cleared before the error check, so a failed read leaves Elements empty.
            Elements = new List<HeatingElement>();
            if (err == Error.NOERR)
            {
                List<byte> maState = GetHalfBytes(errAndResult.maState);
                foreach (byte b in maState)
                {
                    Elements.Add(new HeatingElement(b));
                }
            }
            return errAndResult.err;
        }

        /// <summary>
        /// Состояние блокировк и кодовых замков 
        /// </summary>
        public static Error MaGetBlocking(byte KlAddress, IModbusSerialMaster mb)
        {
            // 16 registers unpacked into one flag per element; the list is reset first, so it is
            // empty after a failed read.
            Stat errAndResult = ReadRegisters(KlAddress, mb, BLOCKING, 16);
            Error err = errAndResult.err;

            Blocking = new List<string>();
            if (err == Error.NOERR)
            {
                List<bool> maState = GetBits(errAndResult.maState);
                foreach (bool b in maState)
                {
                    // The mapping is inverted: a set bit is stored as "Нет" and a clear bit as
                    // "Да".
                    if (b == true)
                    {
                        Blocking.Add("Нет");
                    }
                    else
                    {
                        Blocking.Add("Да");
                    }
                }
            }
            return errAndResult.err;
        }
        #endregion

    }
}
