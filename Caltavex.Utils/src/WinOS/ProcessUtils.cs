using System;
using System.Diagnostics;
using System.Text;

namespace Caltavex.Utils.WinOS
{
    /// <summary>
    /// Processes: running programs under a time limit.
    /// </summary>
    public static class ProcessUtils
    {
        /// <summary>
        /// True when this process runs as a 64-bit process.
        /// </summary>
        public static bool Is64BitProcess()
        {
            return Environment.Is64BitProcess;
        }

        /// <summary>
        /// Runs the program with the arguments, without a window, and returns its exit code. A
        /// program still running after the timeout is killed with the processes it started.
        /// </summary>
        /// <exception cref="TimeoutException">The program did not end in time.</exception>
        public static int RunProcessAsJob(string fileName, TimeSpan timeout, params string[] args)
        {
            StringBuilder arguments = new StringBuilder();
            foreach (string arg in args ?? new string[0])
            {
                if (arguments.Length > 0) arguments.Append(' ');
                arguments.Append('"').Append(arg.Replace("\"", "\\\"")).Append('"');
            }
            ProcessStartInfo startInfo = new ProcessStartInfo(fileName, arguments.ToString());
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            using (Process process = Process.Start(startInfo))
            {
                if (!process.WaitForExit((int)Math.Min(timeout.TotalMilliseconds, int.MaxValue)))
                {
                    KillTree_(process);
                    throw new TimeoutException(string.Format("'{0}' did not end within {1}", fileName, timeout));
                }
                return process.ExitCode;
            }
        }

        private static void KillTree_(Process process)
        {
            try
            {
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    using (Process taskkill = Process.Start(new ProcessStartInfo("taskkill", "/T /F /PID " + process.Id) { UseShellExecute = false, CreateNoWindow = true }))
                    {
                        taskkill.WaitForExit();
                    }
                }
                if (!process.HasExited) process.Kill();
            }
            catch (InvalidOperationException)
            {
                // The process ended meanwhile.
            }
        }
    }
}
