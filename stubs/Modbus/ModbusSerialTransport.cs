// Stand-in for the Modbus RTU master library the program was written against: no registry here
// serves it. Only the members the program calls are here.
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace Modbus.Serial
{
    /// <summary>
    /// One request and its reply at a time over the serial port, with CRC and retries.
    /// </summary>
    public class ModbusSerialTransport
    {
        private readonly SerialPort _port;
        private readonly object _lock = new object();

        public int Retries { get; set; } = 3;
        public int WaitToRetryMilliseconds { get; set; } = 250;

        public int ReadTimeout
        {
            get => _port.ReadTimeout;
            set => _port.ReadTimeout = value;
        }

        public int WriteTimeout
        {
            get => _port.WriteTimeout;
            set => _port.WriteTimeout = value;
        }

        internal ModbusSerialTransport(SerialPort port)
        {
            _port = port;
        }

        /// <summary>
        /// Sends the request (CRC appended) and returns the whole reply of the given length. No
        /// reply: Retries more attempts, WaitToRetryMilliseconds apart, then TimeoutException.
        /// </summary>
        internal byte[] Exchange(byte[] request, int responseLength)
        {
            byte[] frame = Crc.Append(request);
            lock (_lock)
            {
                for (int attempt = 0; ; attempt++)
                {
                    try
                    {
                        _port.DiscardInBuffer();
                        _port.Write(frame, 0, frame.Length);
                        return ReadResponse(request, responseLength);
                    }
                    catch (TimeoutException)
                    {
                        if (attempt >= Retries)
                            throw;
                        Thread.Sleep(WaitToRetryMilliseconds);
                    }
                }
            }
        }

        private byte[] ReadResponse(byte[] request, int responseLength)
        {
            var response = new byte[responseLength];
            ReadExactly(response, 0, 2);
            if (response[1] == (request[1] | 0x80))
            {
                // Ответ-исключение: адрес, функция | 0x80, код исключения, CRC.
                ReadExactly(response, 2, 3);
                if (!Crc.Check(response, 5))
                    throw new IOException("Checksum failed: exception response");
                throw new InvalidOperationException(
                    $"Modbus exception: function {request[1]}, exception code {response[2]}");
            }
            ReadExactly(response, 2, responseLength - 2);
            if (!Crc.Check(response, responseLength))
                throw new IOException("Checksum failed: response CRC does not match");
            if (response[0] != request[0] || response[1] != request[1])
                throw new IOException($"Response from unit {response[0]} function {response[1]} does not match the request");
            return response;
        }

        private void ReadExactly(byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int read = _port.Read(buffer, offset, count);
                offset += read;
                count -= read;
            }
        }
    }
}
