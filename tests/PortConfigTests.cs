/*
 * Checks Port.ReadConfig, which reads Config.json from the current working directory. It returns
 * null when the file is missing or useConfig is false. Otherwise it builds a Port from the JSON
 * fields, and a JSON null parity becomes Parity.None. A stop-bits value of 1 or the parity string
 * "Even" makes it throw.
 */
using System;
using System.IO;
using System.IO.Ports;
using Common;
using Xunit;

namespace KL_second.Tests
{
    public class PortConfigTests
    {
        /// <summary>
        /// Builds the JSON with the key spelled "baudRade", the name ReadConfig reads. Only
        /// useConfig, parity and stopBits change between cases.
        /// </summary>
        private static string Config(string useConfig, string parity, int stopBits) =>
            "{\"port\":{\"useConfig\":" + useConfig + ",\"name\":\"/dev/ttyUSB9\",\"baudRade\":19200,\"parity\":" + parity +
            ",\"dataBits\":8,\"stopBits\":" + stopBits + "}}";

        [Fact]
        public void SavedPortIsReadBackUnlessSwitchedOff()
        {
            var previous = Directory.GetCurrentDirectory();
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
            Directory.SetCurrentDirectory(dir.FullName);
            try
            {
                // No Config.json exists yet in the new temporary directory.
                Assert.Null(Port.ReadConfig());

                File.WriteAllText("Config.json", Config("true", "null", 2));
                var port = Port.ReadConfig();
                Assert.Equal(("/dev/ttyUSB9", 19200, Parity.None, 8, StopBits.Two),
                    (port.Name, port.BaudRade, port.Parity, port.DataBits, port.StopBits));

                File.WriteAllText("Config.json", Config("false", "null", 2));
                Assert.Null(Port.ReadConfig());

                // These two files differ from the accepted one only in stop bits or parity, so
                // each exception comes from that single field.
                File.WriteAllText("Config.json", Config("true", "null", 1));
                Assert.Throws<Exception>(() => Port.ReadConfig());
                File.WriteAllText("Config.json", Config("true", "\"Even\"", 2));
                Assert.Throws<Exception>(() => Port.ReadConfig());
            }
            finally
            {
                Directory.SetCurrentDirectory(previous);
                dir.Delete(true);
            }
        }
    }
}
