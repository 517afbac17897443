using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Caltavex.Utils
{
    /// <summary>
    /// How urgent a piece of background work is; a higher value is more urgent. Several names
    /// (from different versions) stand for the same level.
    /// </summary>
    public enum SchedulerPriority
    {
        PRIO_UNKNOWN = -1,
        Idle = 0,
        IDLE = Idle,
        Lowest = 1,
        LOWEST = Lowest,
        Low = 2,
        LOW = Low,
        BelowNormal = 3,
        BELOW_NORMAL = BelowNormal,
        Normal = 4,
        NORMAL = Normal,
        Medium = Normal,
        AboveNormal = 5,
        ABOVE_NORMAL = AboveNormal,
        Email = AboveNormal,
        High = 6,
        Highest = 7,
        HIGHEST = Highest,
        Max = 8,
        Shallowest = Max
    }

    /// <summary>
    /// How much disk bandwidth a thread's work may take.
    /// </summary>
    public enum SchedulerIOPriority
    {
        SCHED_IOPRIO_UNKNOWN = -1,
        VeryLow = 0,
        Low = 1,
        Normal = 2
    }

    /// <summary>
    /// Applies scheduling priorities to threads.
    /// </summary>
    public static class SchedulerUtils
    {
        private const int THREAD_MODE_BACKGROUND_BEGIN = 0x00010000;
        private const int THREAD_MODE_BACKGROUND_END = 0x00020000;

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetCurrentThread();

        [DllImport("kernel32.dll")]
        private static extern bool SetThreadPriority(IntPtr thread, int priority);

        /// <summary>
        /// Sets the calling thread's priority from the scheduler priority; on Windows a very low
        /// IO priority also puts the thread in background mode (low disk and memory priority).
        /// Unknown values leave the thread as it is.
        /// </summary>
        public static void SetCurrentThreadPriority(SchedulerPriority priority, SchedulerIOPriority ioPriority)
        {
            if (priority != SchedulerPriority.PRIO_UNKNOWN)
            {
                Thread.CurrentThread.Priority =
                    priority <= SchedulerPriority.Lowest ? ThreadPriority.Lowest :
                    priority <= SchedulerPriority.BelowNormal ? ThreadPriority.BelowNormal :
                    priority == SchedulerPriority.Normal ? ThreadPriority.Normal :
                    priority < SchedulerPriority.Highest ? ThreadPriority.AboveNormal : ThreadPriority.Highest;
            }
            if (ioPriority != SchedulerIOPriority.SCHED_IOPRIO_UNKNOWN && Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                SetThreadPriority(GetCurrentThread(), ioPriority == SchedulerIOPriority.VeryLow ? THREAD_MODE_BACKGROUND_BEGIN : THREAD_MODE_BACKGROUND_END);
            }
        }
    }
}
