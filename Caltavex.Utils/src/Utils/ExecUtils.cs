using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Caltavex.Utils.Exceptions;

namespace Caltavex.Utils
{
    /// <summary>Runs programs.</summary>
    public static class ExecUtils
    {
        /// <summary>Runs a program hidden; when <paramref name="wait"/> is set, waits and returns its exit code, else 0.</summary>
        public static int ExecuteFile(string fileName, bool wait, string arguments)
        {
            return ExecuteFile(fileName, wait, true, false, arguments);
        }

        /// <summary>Runs a program hidden and waits up to <paramref name="timeout"/> milliseconds for its exit code.</summary>
        /// <exception cref="TimeoutException">The program did not end in time; it is killed.</exception>
        public static int ExecuteFile(string fileName, int timeout, string arguments)
        {
            using (Process process = Process.Start(CreateStartInfo_(fileName, true, false, arguments)))
            {
                if (!process.WaitForExit(timeout))
                {
                    process.Kill();
                    throw new TimeoutException(string.Format("'{0}' did not end within {1} ms", fileName, timeout));
                }
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Runs a program hidden with the arguments (quoted as needed) and waits up to the timeout
        /// for its exit code.
        /// </summary>
        /// <exception cref="SOperationAbortedException">The program does not exist (InvalidExePath).</exception>
        /// <exception cref="TimeoutException">The program did not end in time; it is killed.</exception>
        public static int ExecuteFile(string fileName, TimeSpan timeout, params string[] args)
        {
            if (!File.Exists(fileName))
            {
                throw SOperationAbortedException.WithFormat(Errors.InvalidExePath, "The program '{0}' does not exist", fileName);
            }
            return ExecuteFile(fileName, (int)timeout.TotalMilliseconds, GetArgsCmdLineString(args));
        }

        /// <summary>
        /// Runs a program (a .msi package through msiexec); when <paramref name="wait"/> is set,
        /// waits and returns its exit code, else 0.
        /// </summary>
        public static int ExecuteFile(string fileName, bool wait, bool hidden, bool useShellExecute, string arguments)
        {
            using (Process process = Process.Start(CreateStartInfo_(fileName, hidden, useShellExecute, arguments)))
            {
                if (!wait)
                {
                    return 0;
                }
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>Restarts the machine after <paramref name="delaySeconds"/> seconds.</summary>
        public static void Reboot(int delaySeconds)
        {
            ExecuteFile("shutdown", false, string.Format("/r /t {0}", delaySeconds));
        }

        /// <summary>The arguments joined into one command line, quoting those that need it.</summary>
        public static string GetArgsCmdLineString(string[] args)
        {
            return string.Join(" ", args.Select(a => a.Length == 0 || a.IndexOfAny(new[] { ' ', '\t', '"' }) >= 0
                ? "\"" + a.Replace("\"", "\\\"") + "\"" : a).ToArray());
        }

        /// <summary>Makes a start info for a .NET program run through Mono where the runtime is Mono.</summary>
        public static void AdjustStartInfoForAssembly(ProcessStartInfo startInfo)
        {
            if (Type.GetType("Mono.Runtime") != null)
            {
                startInfo.Arguments = "\"" + startInfo.FileName + "\" " + startInfo.Arguments;
                startInfo.FileName = "mono";
            }
        }

        private static ProcessStartInfo CreateStartInfo_(string fileName, bool hidden, bool useShellExecute, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(fileName, arguments ?? string.Empty);
            if (string.Equals(Path.GetExtension(fileName), ".msi", StringComparison.OrdinalIgnoreCase))
            {
                info = new ProcessStartInfo("msiexec", string.Format("/i \"{0}\" {1}", fileName, arguments));
            }
            info.UseShellExecute = useShellExecute;
            info.CreateNoWindow = hidden;
            info.WindowStyle = hidden ? ProcessWindowStyle.Hidden : ProcessWindowStyle.Normal;
            return info;
        }
    }
}
