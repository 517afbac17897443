using System;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.Scheduler
{
    /// <summary>
    /// Runs one task for each item of a configuration: the item's name is the name of the run,
    /// its value (written by <see cref="SetTaskConfig"/>) the task configuration the task gets as
    /// its state and the schedules it runs on. The runs follow the configuration as it changes.
    /// </summary>
    public class ConfigBasedTasksScheduler : TasksScheduler
    {
        private readonly IInitializableScheduledTask task_;
        private readonly IConfiguration config_;

        /// <summary>
        /// Schedules the task for each item of the configuration; the tracer traces the runs.
        /// </summary>
        public ConfigBasedTasksScheduler(Tracer tracer, IInitializableScheduledTask task, IConfiguration config)
            : base(tracer)
        {
            if (task == null) throw new ArgumentNullException("task");
            if (config == null) throw new ArgumentNullException("config");
            task_ = task;
            config_ = config;
            config_.OnConfigurationChange += Load_;
            Load_();
        }

        /// <summary>
        /// Reads the named item: false when there is none; else the task configuration (null
        /// when none was stored) and the schedules.
        /// </summary>
        public static bool GetTaskConfig(IConfiguration config, string taskName, out object taskConfig, out Schedule[] schedules)
        {
            taskConfig = null;
            schedules = null;
            string xml = config[taskName] as string;
            if (xml == null)
            {
                return false;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlElement configElement = doc.DocumentElement["config"];
            taskConfig = configElement == null ? null : configElement.InnerText;
            List<Schedule> list = new List<Schedule>();
            foreach (XmlElement element in doc.DocumentElement.GetElementsByTagName("schedule"))
            {
                list.Add(new Schedule(element));
            }
            schedules = list.ToArray();
            return true;
        }

        /// <summary>
        /// Stores the task configuration and schedules under the name (replacing what was there).
        /// </summary>
        public static void SetTaskConfig(IConfiguration config, string taskName, string taskConfig, Schedule[] schedules)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = (XmlElement)doc.AppendChild(doc.CreateElement("task"));
            if (taskConfig != null)
            {
                root.AppendChild(doc.CreateElement("config")).InnerText = taskConfig;
            }
            foreach (Schedule schedule in schedules ?? new Schedule[0])
            {
                XmlDocument scheduleDoc = new XmlDocument();
                scheduleDoc.LoadXml(schedule.ToString());
                root.AppendChild(doc.ImportNode(scheduleDoc.DocumentElement, true));
            }
            config[taskName] = root.OuterXml;
        }

        /// <summary>
        /// Removes the named item; its runs stop.
        /// </summary>
        public static void RemoveTaskConfig(IConfiguration config, string taskName)
        {
            config.RemoveItem(taskName);
        }

        private void Load_()
        {
            RemoveAllTasks_();
            foreach (string name in config_.ItemNames)
            {
                object taskConfig;
                Schedule[] schedules;
                if (!GetTaskConfig(config_, name, out taskConfig, out schedules))
                {
                    continue;
                }
                AddTask_(name, (scheduled, state) =>
                {
                    object newState;
                    task_.Execute(scheduled, taskConfig, out newState);
                    return newState;
                });
                foreach (Schedule schedule in schedules)
                {
                    AddSchedule(name, schedule);
                }
            }
        }
    }
}
