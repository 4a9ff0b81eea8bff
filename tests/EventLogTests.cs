/*
 * Checks EventLog.Command against a RegisterMap and MessagesFile.CreateMessages. It covers how
 * event registers become text rows with colours, how read errors are reported and what they do to
 * the caller's count, and that the messages file rejects a colour name it does not know.
 */
using System;
using System.Drawing;
using System.IO;
using Common;
using Xunit;

namespace KL_second.Tests
{
    public class EventLogTests
    {
        [Fact]
        public void EventsBecomeRowsWithTheFileDescriptions()
        {
            // Register 0 holds the event count 3, and each event takes the next two registers. The
            // expected rows show the second register split low byte first: 0x0563 becomes "99",
            // "5".
            var map = new RegisterMap().Set(0, 3)
                .Set(1, 0x0102).Set(2, 0x000C)
                .Set(3, 0x0103).Set(4, 0x000E)
                .Set(5, 0x0204).Set(6, 0x0563);
            long count = 0;
            // The count goes in by ref, so the test can see whether Command resets it.
            var log = new EventLog(1, map, MessagesFile.CreateMessages()).Command(ref count);

            Assert.Equal("0", log.error);
            Assert.Equal(0, count);
            Assert.Equal(new[] { "1", "1", "2", "12", "0", "Пожар" }, log.Messages[0]);
            Assert.Equal(new[] { "1", "1", "3", "14", "0", "Неисправность" }, log.Messages[1]);
            // Code 99 has no line in the messages file, so its description is empty and its colour
            // is White.
            Assert.Equal(new[] { "1", "2", "4", "99", "5", "" }, log.Messages[2]);
            Assert.Equal(new[] { Color.Red, Color.Orange, Color.White }, log.colors);
        }

        [Fact]
        public void TimeoutResetsTheCountChecksumErrorKeepsIt()
        {
            var map = new RegisterMap();
            var log = new EventLog(1, map, MessagesFile.CreateMessages());
            long count = 2;
            // Register 1 is read for events, so failing it makes Command fail. An IOException
            // whose message starts with "Checksum" is reported as "Checksum" and leaves the count
            // at 2.
            map.Failures[1] = new IOException("Checksum failed");
            Assert.Equal("Checksum", log.Command(ref count).error);
            Assert.Equal(2, count);

            // A timeout gives a different error text and sets the count to 0.
            map.Failures[1] = new TimeoutException();
            Assert.Equal("Время ожидания истекло", log.Command(ref count).error);
            Assert.Equal(0, count);
        }

        [Fact]
        public void MessagesFileRefusesAnUnknownColour()
        {
            // CreateMessages looks in Resources/Messages.txt under the current directory, so the
            // test points the working directory at a temporary folder holding a bad file.
            var previous = Directory.GetCurrentDirectory();
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
            dir.CreateSubdirectory("Resources");
            File.WriteAllText(Path.Combine(dir.FullName, "Resources", "Messages.txt"), "12 NoSuchColour Пожар\n");
            Directory.SetCurrentDirectory(dir.FullName);
            try
            {
                Assert.Throws<Exception>(() => MessagesFile.CreateMessages());
            }
            finally
            {
                // The old directory is restored before the folder is deleted, so the process is
                // not left sitting in a removed directory.
                Directory.SetCurrentDirectory(previous);
                dir.Delete(true);
            }
        }
    }
}
