/*
 * Runs the program's serial path end to end. socat makes a linked pair of ptys, KlDevice.exe
 * serves registers.txt on one end, and the test opens the other end with OpenPort, wraps it with
 * CreateModbusMaster and then calls FindAllKL and KLGetState. A second search uses a RegisterMap
 * over the top address range and must finish. The finally block tears down the port, both
 * processes and the temporary folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using Common;
using Xunit;

namespace KL_second.Tests
{
    /// <summary>
    /// The program's own path to the bus (OpenPort, CreateModbusMaster, FindAllKL, KLGetState) on a
    /// socat pty pair with the controller stand-in on the other end.
    /// </summary>
    public class SerialLineTests
    {
        /// <summary>
        /// Redirecting output needs UseShellExecute false. The working directory is the test output
        /// folder, so the relative name KlDevice.exe resolves there.
        /// </summary>
        private static Process Start(string file, string arguments, bool readOutput = false)
        {
            return Process.Start(new ProcessStartInfo(file, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = readOutput,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            });
        }

        [Fact]
        public void FindsTheControllerAndReadsItsState()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            // The controller is meant to answer at address 5 with type 3, which the asserts below
            // expect the scan over 4 to 6 to find.
            File.WriteAllText(Path.Combine(dir, "registers.txt"),
                "5 976 3\n5 978 0x0902   # всего МА 9, заряженных 2\n5 979 0x0010\n5 994 0x05D6\n");
            var socat = Start("socat", $"pty,raw,echo=0,link={dir}/master pty,raw,echo=0,link={dir}/device");
            Process device = null;
            SerialPort port = null;
            try
            {
                var watch = Stopwatch.StartNew();
                // socat creates the links asynchronously, so the test polls for both for up to 5
                // seconds.
                while (!(File.Exists(dir + "/master") && File.Exists(dir + "/device")) && watch.ElapsedMilliseconds < 5000)
                    Thread.Sleep(50);
                device = Start("mono", $"KlDevice.exe {dir}/registers.txt {dir}/device", true);
                // This blocks until the device prints its line, so the port is not opened before
                // the device end is listening.
                device.StandardOutput.ReadLine(); // printed once the device end is open

                port = CommonFunctions.OpenPort(new Port(1, dir + "/master", false));
                var mb = CommonFunctions.CreateModbusMaster(port);
                // Assert.Single also fails if addresses 4 or 6 answered.
                var kl = Assert.Single(CommonFunctions.FindAllKL(mb, 4, 6, CancellationToken.None));
                Assert.Equal((5, 3), (kl._address, kl._type));

                // KLGetState returns true on a successful read and fills the fields checked below.
                Assert.True(kl.KLGetState(5, mb));
                Assert.Equal((9, 2), (kl._allMA, kl._countOfMA));
                Assert.True(kl._isFire);
                Assert.False(kl._isLocked);
                Assert.Equal(24.0, kl.Voltage24);

                // A range up to the top address 255 ends too, with every address asked once.
                var cts = new CancellationTokenSource();
                // An empty RegisterMap answers every address with zeros, so all six addresses from
                // 250 to 255 count as found.
                var search = Task.Run(() => CommonFunctions.FindAllKL(new RegisterMap(), 250, 255, cts.Token));
                bool ended = search.Wait(5000);
                // The cancel is sent after the wait, so a search that did not finish within 5
                // seconds is told to stop and is not left running.
                cts.Cancel();
                Assert.True(ended);
                Assert.Equal(6, search.Result.Count);
            }
            finally
            {
                // Cleanup runs in reverse order of setup, and the device is killed only if it is
                // still running.
                port?.Close();
                if (device != null && !device.HasExited)
                    device.Kill();
                socat.Kill();
                Directory.Delete(dir, true);
            }
        }
    }
}
