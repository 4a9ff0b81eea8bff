/*
 * Reads the state of one module, chosen by _maAddress, from the controller at _klAddress through a
 * caller-supplied Modbus serial master, one holding register per call. Each getter adds an offset
 * to a base register from Maregs or IonistersRegs. That offset is the module address itself when a
 * module has a whole register, or the address divided by 2, 4, 8 or 16 when modules share one, and
 * the getter then takes the module's byte, half-byte, bit pair or bit. Raw values are wrapped in a
 * state object, scaled, or returned as they are, and any exception gives null. The control type is
 * read only in the constructor, and the in/out getters pass it to InOutElement.
 */
using Common;
using System;
using MA;
using Modbus.Device;

namespace KL_second.MA
{
    public class OneMa
    {
        /// <summary>
        /// The controller address and the master are stored as given and used for every read;
        /// nothing here opens or closes the connection.
        /// </summary>
        private readonly byte _klAddress;
        private readonly IModbusSerialMaster _mb;
        /// <summary>
        /// Module number that fixes both the register offset and the part of the register each
        /// getter reads.
        /// </summary>
        private readonly int _maAddress;
        private readonly ControlType _controlType;
        /// <summary>
        /// Null when the type was not requested or every attempt failed.
        /// </summary>
        public ControlType _ControlType => _controlType;

        public OneMa(byte klAddress, IModbusSerialMaster mb, int maAddress, bool readType)
        {
            _klAddress = klAddress;
            _mb = mb;
            _maAddress = maAddress;

            // Tries the type read up to three times; if the controller never answers, _controlType
            // stays null. Without readType, _controlType stays null too, and the in/out getters
            // that use it return null.
            if (readType)
                for (int attempt = 0; attempt < 3 && _controlType == null; attempt++)
                    _controlType = GetControlType();
        }

        /// <summary>
        /// Two modules per register, one byte each: module 5 reads TYPE + 2 with byte selector 1,
        /// and module 4 reads the same register with 0. A read error gives null, which the
        /// constructor loop counts as a failed attempt.
        /// </summary>
        private ControlType GetControlType()
        {
            // из-за того, что регистры прыгают от адреса к адресу, хотя по факту идут последовательно через байт,
            // нужно подогнать адрес.
            ushort i = (ushort) (_maAddress / 2);

            try
            {
                // The log line is written before the read, so a failed read still leaves it.
                Logger.MainLogger.Information($"Обращение к регистру {(ushort)Maregs.TYPE + i} (тип)");
                return new ControlType(
                    Common.Bytes.GetByte(_mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) Maregs.TYPE + i), 1)[0], 
                    _maAddress % 2));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same two-per-register layout, but the byte is chosen through Bit: odd modules take
        /// Bit.HIGHT and even ones Bit.LOW.
        /// </summary>
        public byte? GetVersion()
        {
            // из-за того, что регистры прыгают от адреса к адресу, хотя по факту идут последовательно через байт,
            // нужно подогнать адрес.
            ushort i = (ushort) (_maAddress / 2);

            try
            {
                Logger.MainLogger.Information($"Обращение к регистру {(ushort)Maregs.VERSION_PO + i} (версия)");
                return Common.Bytes.GetByteFromUshort(
                    _mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) Maregs.VERSION_PO + i), 1)[0],
                    _maAddress % 2 == 1 ? Bit.HIGHT : Bit.LOW);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Four modules per register, four bits each, split into two two-bit fields. Module 6 reads
        /// KEYS + 1 at bit offsets 8 and 10, and module 3 reads KEYS + 0 at 12 and 14.
        /// </summary>
        public Key GetKeys()
        {
            // у этого прибора почему-то всё продолжается через регистры не байты, а полубайты.
            var index = (ushort) (_maAddress / 4);

            try
            {
                Logger.MainLogger.Information($"Обращение к регистру {(ushort)Maregs.KEYS + index} (ключи)");
                ushort[] keys = _mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) Maregs.KEYS + index), 1);
                return new Key(Common.Bytes.GetTwoBits(keys[0], _maAddress % 4 * 4),
                    Common.Bytes.GetTwoBits(keys[0], _maAddress % 4 * 4 + 2));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Sixteen modules per register, one bit each: module 20 reads IS_FIRE + 1, bit 4.
        /// </summary>
        public bool? GetFire()
        {
            // тут хранятся биты пожара
            var index = (ushort) (_maAddress / 16);

            try
            {
                Logger.MainLogger.Information($"Обращение к регистру {(ushort)Maregs.IS_FIRE + index} (пожар)");
                return Common.Bytes.GetBit(_mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) Maregs.IS_FIRE + index), 1)[0],
                    _maAddress % 16);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same one-bit-per-module layout as GetFire, on the WARNING block, and it writes no log
        /// line.
        /// </summary>
        public bool? GetWarningState()
        {
            var index = (ushort) (_maAddress / 16);

            try
            {
                return Common.Bytes.GetBit(_mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) Maregs.WARNING + index), 1)[0],
                    _maAddress % 16);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Four modules per register, half-byte _maAddress % 4: module 7 reads STATE + 1, half-byte
        /// 3.
        /// </summary>
        public IonistersState GetIonistersState()
        {
            // состояние ионистров
            var index = (ushort) (_maAddress / 4);

            try
            {
                Logger.MainLogger.Information($"Обращение к регистру {(ushort)IonistersRegs.STATE + index} (состояние ионистров)");
                return new IonistersState(Common.Bytes.GetHalfByte(
                    _mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) IonistersRegs.STATE + index), 1)[0], _maAddress % 4));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// One register per module. The two-bit fields at offsets 0, 2, 4 and 6 and half-byte 2 of
        /// the same word are handed to Mko.
        /// </summary>
        public Mko GetMkoStates()
        {
            var index = (ushort) _maAddress;

            try
            {
                ushort[] states = _mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) Maregs.MKO_STATE + index), 1);
                return new Mko(Common.Bytes.GetTwoBits(states[0], 0), Common.Bytes.GetTwoBits(states[0], 2),
                    Common.Bytes.GetTwoBits(states[0], 4), Common.Bytes.GetTwoBits(states[0], 6),
                    Common.Bytes.GetHalfByte(states[0], 2));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reads VOLTAGE1 plus the module address as a whole register, with no byte split and no
        /// log line, then divides by 51 and rounds to two places: a raw 612 gives 12.0.
        /// </summary>
        public double? GetVoltage()
        {
            var index = (ushort) _maAddress;

            try
            {
                return Math.Round(_mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) IonistersRegs.VOLTAGE1 + index), 1)[0] / 51d, 2);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Two modules per register, one byte each, so modules 4 and 5 both read reg + 2 and differ
        /// only in the byte selector. The byte is divided by 51 and rounded to two places: 255
        /// gives 5.0 and 100 gives 1.96.
        /// </summary>
        public double? GetVoltage(IonistersRegs reg)
        {
            // пересчитываем адрес для того, чтобы для следующего напряжения было такое же значение, если ма по
            // нечетному адресу. к примеру, 1 и 2 адреса должны быть равны, а не 1 и 3 адрес
            var index = (ushort) (_maAddress / 2);

            try
            {
                Logger.MainLogger.Information($"Обращение к регистру {(ushort)reg + index} (напряжение)");
                return Math.Round(Common.Bytes.GetByte(
                    _mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) reg + index), 1)[0],
                    _maAddress % 2) / 51d, 2);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Four modules per register, half-byte _maAddress % 4, the same layout as
        /// GetIonistersState.
        /// </summary>
        public HeatingElement GetHeatingElementState()
        {
            // состояние НЭ
            var index = (ushort) (_maAddress / 4);

            try
            {
                Logger.MainLogger.Information($"Обращение к регистру {(ushort)Maregs.NE_STATE + index} (НЭ)");
                return new HeatingElement(Common.Bytes.GetHalfByte(
                    _mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) Maregs.NE_STATE + index), 1)[0], _maAddress % 4));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same byte layout as GetVoltage(reg). The raw byte goes through AllMaState.ToCelsius, and
        /// the caller chooses the block through reg.
        /// </summary>
        public double? GetTemperature(Maregs reg)
        {
            // пересчитываем адрес для того, чтобы для следующей температуры было такое же значение, если ма по
            // нечетному адресу. к примеру, 1 и 2 адреса должны быть равны, а не 1 и 3 адрес
            var index = (ushort) (_maAddress / 2);

            try
            {
                Logger.MainLogger.Information($"Обращение к регистру {(ushort)reg + index} (температура)");
                return AllMaState.ToCelsius(Common.Bytes.GetByte(
                    _mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) reg + index), 1)[0],
                    _maAddress % 2));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the same register and byte as GetTemperature for the same reg, but returns the raw
        /// byte without conversion.
        /// </summary>
        public byte? GetThresholdTemperature(Maregs reg)
        {
            var index = (ushort) (_maAddress / 2);

            try
            {
                Logger.MainLogger.Information($"Обращение к регистру {(ushort)reg + index} (температура)");
                return Common.Bytes.GetByte(
                    _mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) reg + index), 1)[0],
                    _maAddress % 2);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the raw byte from the SMOKE block as a double, with no scaling and no log line.
        /// </summary>
        public double? GetSmoke()
        {
            var index = (ushort) (_maAddress / 2);

            try
            {
                return Common.Bytes.GetByte(
                    _mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) Maregs.SMOKE + index), 1)[0],
                    _maAddress % 2);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The byte times 29.76 / 256, rounded to one place: 128 gives 14.88, returned as 14.9, and
        /// 255 gives 29.6, so the result stays below 29.76.
        /// </summary>
        public double? GetLoVoltage()
        {
            var index = (ushort) (_maAddress / 2);

            try
            {
                Logger.MainLogger.Information($"Обращение к регистру {(ushort)Maregs.LO_VOLTAGE + index} (задымленность)");
                return Math.Round(Common.Bytes.GetByte(
                                 _mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) Maregs.LO_VOLTAGE + index), 1)[0],
                                 _maAddress % 2) * 29.76 / 256, 1);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The byte times 3.3 * 1000 / 12852, rounded to one place: 100 gives 25.7 and 255 gives
        /// 65.5.
        /// </summary>
        public double? GetTokOtveta() // ток ответа
        {
            var index = (ushort) (_maAddress / 2);

            try
            {
                return Math.Round(Common.Bytes.GetByte(
                    _mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) Maregs.TOK_OTVETA + index), 1)[0],
                    _maAddress % 2) * 3.3 * 1000 / 12852, 1);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same scaling as GetTokOtveta, on the SREDNIY_TOK block; neither of the two logs its
        /// register.
        /// </summary>
        public double? GetSredniyTok() // средний ток
        {
            var index = (ushort) (_maAddress / 2);

            try
            {
                return Math.Round(Common.Bytes.GetByte(
                    _mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) Maregs.SREDNIY_TOK + index), 1)[0],
                    _maAddress % 2) * 3.3 * 1000 / 12852, 1);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Four modules per register, half-byte _maAddress % 4.
        /// </summary>
        public Connection GetConnection()
        {
            var index = (ushort) (_maAddress / 4);

            try
            {
                Logger.MainLogger.Information($"Обращение к регистру {(ushort)Maregs.YA_CONNECTION + index} (состояние связи)");
                return new Connection(Common.Bytes.GetHalfByte(
                    _mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) Maregs.YA_CONNECTION + index), 1)[0], _maAddress % 4));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Eight modules per register, two bits each at offset it: module 11 reads SENSOR_STATE + 1
        /// at offset 6.
        /// </summary>
        public Sensor GetSensorState()
        {
            var index = (ushort) (_maAddress / 8);
            int it = _maAddress % 8 * 2;

            try
            {
                Logger.MainLogger.Information($"Обращение к регистру {(ushort)Maregs.SENSOR_STATE + index} (сенсор)");
                return new Sensor(Common.Bytes.GetTwoBits(
                    _mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) Maregs.SENSOR_STATE + index), 1)[0], it));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Sixteen modules per register, bit _maAddress % 16, as in GetFire.
        /// </summary>
        public bool? GetBlocking()
        {
            var index = (ushort) (_maAddress / 16);

            try
            {
                Logger.MainLogger.Information($"Обращение к регистру {(ushort)Maregs.BLOCKING + index} (блокировка)");
                return Common.Bytes.GetBit(_mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) Maregs.BLOCKING + index), 1)[0],
                    _maAddress % 16);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Eight modules per register, two bits at _maAddress % 8 * 2. The two UDP getters below
        /// use the same layout on their own blocks.
        /// </summary>
        public IprButtonState GetIprButtonState()
        {
            var index = (ushort) (_maAddress / 8);

            try
            {
                Logger.MainLogger.Information($"Обращение к регистру {(ushort)Maregs.IPR_BUTTON + index} (кнопка ИПР)");
                return new IprButtonState(Common.Bytes.GetTwoBits(
                    _mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) Maregs.IPR_BUTTON + index), 1)[0], _maAddress % 8 * 2));
            }
            catch
            {
                return null;
            }
        }

        public UdpCaseState GetUdpCaseState()
        {
            var index = (ushort) (_maAddress / 8);

            try
            {
                Logger.MainLogger.Information($"Обращение к регистру {(ushort)Maregs.UDP_СASE_STATE + index} (состояние крышки)");
                return new UdpCaseState(Common.Bytes.GetTwoBits(
                    _mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) Maregs.UDP_СASE_STATE + index), 1)[0], _maAddress % 8 * 2));
            }
            catch
            {
                return null;
            }
        }

        public UdpButtonState GetUdpButtonState()
        {
            var index = (ushort) (_maAddress / 8);

            try
            {
                Logger.MainLogger.Information($"Обращение к регистру {(ushort)Maregs.UDP_BUTTON + index} (состояние кнопки УДП)");
                return new UdpButtonState(Common.Bytes.GetTwoBits(
                    _mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) Maregs.UDP_BUTTON + index), 1)[0], _maAddress % 8 * 2));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// One register per module, at the same offset in INSTATE1 for inputs or OUT_STATE_1 for
        /// outputs. Its four half-bytes 0 to 3 and the isIn flag go to InOutElement.
        /// </summary>
        public InOutElement GetInOutElementState(bool isIn)
        {
            var index = (ushort) _maAddress;

            try
            {
                if (isIn)
                {
                    Logger.MainLogger.Information($"Обращение к регистру {(ushort)Maregs.INSTATE1 + index} (вход)");
                    ushort[] s = _mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) Maregs.INSTATE1 + index), 1);
                    // The register has already been read and logged when _controlType is used
                    // here, so a missing type still costs one Modbus read.
                    return new InOutElement(_controlType._GetType,
                        Common.Bytes.GetHalfByte(s[0], 0), Common.Bytes.GetHalfByte(s[0], 1),
                        Common.Bytes.GetHalfByte(s[0], 2), Common.Bytes.GetHalfByte(s[0], 3), true);
                }
                else
                {
                    Logger.MainLogger.Information($"Обращение к регистру {(ushort)Maregs.OUT_STATE_1 + index} (выход)");
                    ushort[] s = _mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) Maregs.OUT_STATE_1 + index), 1);
                    return new InOutElement(_controlType._GetType,
                        Common.Bytes.GetHalfByte(s[0], 0), Common.Bytes.GetHalfByte(s[0], 1),
                        Common.Bytes.GetHalfByte(s[0], 2), Common.Bytes.GetHalfByte(s[0], 3), false);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Passes 0 for the third and fourth values and false as the last argument.
        /// </summary>
        public InOutElement GetInElementStateMkv2a()
        {
            // вот тут еще интереснее. регистров вообще нет, поэтому нужно подгонять адрес и проверять, что хотят, 1 или 2 старший или 1 или 2 младший
            var index = (ushort) (_maAddress / 2);

            try
            {
                Logger.MainLogger.Information($"Обращение к регистру {(ushort)Maregs.IN_MKV2A + index} (вход)");
                ushort[] s = _mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) Maregs.IN_MKV2A + index), 1);
                // Two modules per register, two half-bytes each: module 5 reads register 12639,
                // half-bytes 2 and 3.
                return new InOutElement(_controlType._GetType,
                    Common.Bytes.GetHalfByte(s[0], _maAddress % 2 * 2),
                    Common.Bytes.GetHalfByte(s[0], _maAddress % 2 * 2 + 1), 0, 0, false);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// One register per module on the IN_OUT_MKV2R2 block, passing all four half-bytes and
        /// false as the last argument.
        /// </summary>
        public InOutElement GetInOutElementStateMkv2r2()
        {
            var index = (ushort) _maAddress;

            try
            {
                Logger.MainLogger.Information($"Обращение к регистру {(ushort)Maregs.IN_OUT_MKV2R2 + index} (вход)");
                ushort[] s = _mb.ReadHoldingRegisters(_klAddress, (ushort) ((int) Maregs.IN_OUT_MKV2R2 + index), 1);
                return new InOutElement(_controlType._GetType,
                    Common.Bytes.GetHalfByte(s[0], 0), Common.Bytes.GetHalfByte(s[0], 1),
                    Common.Bytes.GetHalfByte(s[0], 2), Common.Bytes.GetHalfByte(s[0], 3), false);
            }
            catch
            {
                return null;
            }
        }
    }
}
