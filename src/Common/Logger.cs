/*
 * Sets up the shared Serilog logger that writes to LOG.txt in the working directory. MainLogger is
 * a plain static field and must be assigned, as Program.Main does, before WriteRegistersToLog or
 * any other code uses it.
 */
using System;
using System.IO;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Serilog.Sinks.File;

namespace Common
{
    public class Logger
    {
        private const string LogPath = "LOG.txt";
        public static ILogger MainLogger;

        public static ILogger InitializeSerilog(LogEventLevel level)
        {
            try
            {
                // The previous log is deleted on every start, so the file covers only the current
                // run. A failed delete is ignored.
                File.Delete(LogPath);
            }
            catch (Exception e)
            {}

            // The positional arguments set a 1 GiB size limit with rollover to a new file when it
            // is reached, no time-based rolling, unbuffered and unshared writes, and up to 31
            // retained files.
            return new LoggerConfiguration()
                .WriteTo.File(LogPath, level,
                    "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                    null, 1073741824L, null, false, false, null,
                    RollingInterval.Infinite, true, 31, null, null).CreateLogger();
        }
        public static void WriteRegistersToLog(ushort[] regs)
        {
            // Steps two registers at a time to match the two-register events that EventLog reads,
            // so the array length is expected to be even.
            for (int i = 0; i < regs.Length; i += 2)
            {
                MainLogger.Information($"В старшем регистре [{i}] = номер входа {regs[i]>>8} ау {regs[i]&0xFF}");
                MainLogger.Information($"В младшем регистре [{i+1}] = резерв {regs[i+1]>>8} код {regs[i+1]&0xFF}");
            }
        }
    }
}
