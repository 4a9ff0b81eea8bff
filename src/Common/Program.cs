/*
 * Entry point of the application. It creates the logger first so that every later class can use
 * MainLogger, then runs MainWindow on an STA thread. An exception that escapes the message loop is
 * logged as fatal, and Main then returns, ending the process.
 */
using KL_second.Main_Window;
using Newtonsoft.Json.Linq;
using System;
using System.Windows.Forms;

namespace Common
{
    internal static class Program
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Verbose level writes every log event to the file.
            Logger.MainLogger = Logger.InitializeSerilog(Serilog.Events.LogEventLevel.Verbose);
            Logger.MainLogger.Information("Application started");
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new MainWindow());
            }
            catch (Exception ex)
            {
                Logger.MainLogger.Fatal("Program closed unexpectedly");
                Logger.MainLogger.Fatal(ex.Message);
                Logger.MainLogger.Fatal(ex.StackTrace);
            }
        }
    }
}
