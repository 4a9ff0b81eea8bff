/*
 * Describes a serial port: its name, its listing id, a busy flag, and the line settings that
 * OpenPort uses. The short constructor fixes 19200 baud, 8 data bits, no parity and two stop bits.
 * ReadConfig can instead build a port from Config.json.
 */
using System;
using System.IO;
using System.IO.Ports;

namespace Common
{
    internal class Port
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsBusy { get; set; }

        public int BaudRade { get; set; }
        public Parity Parity { get; set; }
        public int DataBits { get; set; }
        public StopBits StopBits { get; set; }

        public static Port ReadConfig()
        {
            // Returns null when the file is missing or when useConfig is false.
            if (!File.Exists("Config.json")) return null;
            var json = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText("Config.json"));
            // Values come from the "port" object, and a missing key or a wrong type throws from
            // the casts. The configured port always gets id 1.
            return (bool) json["port"]["useConfig"]
                ? new Port(1, (string) json["port"]["name"], false, (int) json["port"]["baudRade"],
                    (string) json["port"]["parity"], (int) json["port"]["dataBits"],
                    (int) json["port"]["stopBits"])
                : null;
        }

        public Port(int id, string name, bool isBusy)
        {
            Id = id;
            Name = name;
            IsBusy = isBusy;
            BaudRade = 19200;
            Parity = Parity.None;
            DataBits = 8;
            StopBits = StopBits.Two;
        }

        public Port(int id, string name, bool isBusy, int baudRade, string parity, int dataBits, int stopBits)
        {
            Id = id;
            Name = name;
            IsBusy = isBusy;
            BaudRade = baudRade;
            // Only a null parity value is accepted, and it becomes None; any given string throws.
            if (parity == null)
                Parity = Parity.None;
            else
                throw new Exception("Unknown Parity " + parity);

            DataBits = dataBits;
            // Only a value of 2 is accepted for stop bits; any other number throws.
            if (stopBits == 2)
                StopBits = StopBits.Two;
            else
                throw new Exception($"Unknown StopBits {stopBits}");
        }

        public override string ToString()
        {
            // Busy ports carry the "(Занят)" suffix wherever the port is displayed as text.
            return IsBusy ? Name + "(Занят)" : Name;
        }
    }
}
