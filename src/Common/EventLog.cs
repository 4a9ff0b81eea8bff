/*
 * Reads a device's event log over Modbus in two steps. First it reads the count register, then it
 * reads two registers per event and turns each pair into a row of strings plus a color from the
 * messages dictionary. The ref countOfEvents carries state between calls. When it is zero, Command
 * reads the count first; when it is nonzero, Command goes straight to reading events; it is reset
 * to zero after a successful read or a timeout. Failures are reported through logMessage.error
 * rather than thrown, and "0" means success.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Modbus.Device;
using Serilog;

namespace Common
{
    internal class EventLog
    {
        /// <summary>
        /// Static, so the total adds up across all EventLog instances for the life of the process.
        /// It is used only in log text.
        /// </summary>
        private static long countOfAllEvents = 0;
        protected byte _addr;
        private IModbusSerialMaster _mb;
        private Dictionary<int, MessagesFile> _messagesDictionary;

        public EventLog(byte address, IModbusSerialMaster mb, Dictionary<int, MessagesFile> messagesDictionary)
        {
            _addr = address;
            _mb = mb;
            _messagesDictionary = messagesDictionary;
        }

        public LogMessage Command(ref long countOfEvents)
        {
            LogMessage logMessage = new LogMessage();
            logMessage.error = "0";

            logMessage.Messages = new List<List<string>>();
            logMessage.colors = new List<Color>();

            

            // A caller that passes a nonzero count skips this read and reuses a count from an
            // earlier call.
            if (countOfEvents == 0)
            {
                try
                {
                    Logger.MainLogger.Information($"Обращение к регистру {(int)Logregs.COUNTOFEVENTS} (количество событий)");
                    var response = _mb.ReadHoldingRegisters(_addr, (ushort)Logregs.COUNTOFEVENTS, 1);
                    countOfEvents = response[0];
                    countOfAllEvents += countOfEvents;
                    
                    if (countOfEvents != 0)
                    {
                        Logger.MainLogger.Information($"Количество событий в регистре {countOfEvents}, общее количество событий: {countOfAllEvents}");
                    }
                }
                catch (TimeoutException)
                {
                    logMessage.error = "Время ожидания истекло";
                    countOfEvents = 0;
                    return logMessage;
                }
                catch (IOException e) when (e.Message.Contains("Checksum"))
                {
                    logMessage.error = "Checksum";
                    return logMessage;
                }
                catch (Exception)
                {
                    logMessage.error = "Ошибка Modbus";
                    return logMessage;
                }
            }

            // When there are no events, the method returns with error "0" and empty message and
            // color lists.
            if (countOfEvents == 0) return logMessage;
            {
                // 2 регистра * количество событий = всего регистров
                var countOfRegs = countOfEvents * 2;
                ushort[] response;
                try
                {
                    Logger.MainLogger.Information($"Обращение к регистру {(int)Logregs.EVENTS} (события)");
                    // The count is doubled and cast to ushort: 3 events read 6 registers starting
                    // at EVENTS.
                    response = _mb.ReadHoldingRegisters(_addr, (ushort)Logregs.EVENTS, (ushort)countOfRegs);
                    Logger.WriteRegistersToLog(response);
                }
                catch (TimeoutException)
                {
                    logMessage.error = "Время ожидания истекло";
                    // A timeout clears the count so the next call reads it again. A checksum or
                    // other error leaves the count unchanged, so the next call retries the event
                    // read directly.
                    countOfEvents = 0;
                    return logMessage;
                }
                catch (IOException e) when (e.Message.Contains("Checksum"))
                {
                    logMessage.error = "Checksum";
                    return logMessage;
                }
                catch (Exception)
                {
                    logMessage.error = "Ошибка Modbus";
                    return logMessage;
                }

                // Each pass consumes two registers: the i++ inside the body moves to the second
                // register of the pair. The low byte of that second register is the event code and
                // the dictionary key.
                for (int i = 0; i < countOfRegs; i++)
                {
                    List<string> message = new List<string>();

                    // Row columns are: address, high and low byte of the first register, code,
                    // high byte of the second register, description. For example, registers 0x0203
                    // and 0x0011 at address 7 give 7, 2, 3, 17, 0 and the text for code 17.
                    message.Add(_addr.ToString());
                    message.Add($"{response[i] >> 8}");
                    message.Add($"{response[i] & 0xFF}");
                    i++;
                    string description;
                    Color color;
                    if (_messagesDictionary.ContainsKey(response[i] & 0xFF))
                    {
                        description = _messagesDictionary[response[i] & 0xFF].EventDescription;
                        color = _messagesDictionary[response[i] & 0xFF].EventColor;
                    }
                    else
                    {
                        // Codes not found in the messages file get an empty description and a
                        // white color.
                        description = "";
                        color = Color.White;
                    }

                    message.Add($"{response[i] & 0xFF}");
                    message.Add($"{response[i] >> 8}");
                    message.Add(description ?? "");
                    logMessage.Messages.Add(message);
                    logMessage.colors.Add(color);
                }

                logMessage.error = "0";
                countOfEvents = 0;
            }
            return logMessage;
        }
    }
}
