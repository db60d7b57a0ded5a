// Stand-in for Microsoft.Win32.TaskScheduler (the TaskScheduler package, a wrapper of Windows' Task
// Scheduler service) where that service is absent, used by the deploy tool (003_InverterEdge) to register
// its daily tasks. A registered task is recorded as the XML file Tasks/<name>.xml (as Windows keeps its
// task files) in the folder named by the environment variable DEPLOY_HOST_DIR (default: the current folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.Win32.TaskScheduler
{
    public sealed class TaskService : IDisposable
    {
        public TaskFolder RootFolder { get; } = new();
        public TaskDefinition NewTask() => new();
        public void Dispose() { }
    }

    public sealed class TaskDefinition
    {
        public RegistrationInfo RegistrationInfo { get; } = new();
        public List<DailyTrigger> Triggers { get; } = new();
        public List<ExecAction> Actions { get; } = new();
        public TaskSettings Settings { get; } = new();
    }

    public sealed class RegistrationInfo { public string Description { get; set; } }
    public sealed class TaskSettings { public TimeSpan ExecutionTimeLimit { get; set; } = TimeSpan.FromHours(72); }
    public sealed class DailyTrigger { public DateTime StartBoundary { get; set; } = DateTime.Now; }

    public sealed class ExecAction
    {
        public ExecAction(string path, string arguments, string workingDirectory) { Path = path; Arguments = arguments; WorkingDirectory = workingDirectory; }
        public string Path { get; }
        public string Arguments { get; }
        public string WorkingDirectory { get; }
    }

    public sealed class TaskFolder
    {
        /// <summary>Creates the task or replaces the one of that name.</summary>
        public void RegisterTaskDefinition(string path, TaskDefinition definition)
        {
            string dir = System.IO.Path.Combine(Environment.GetEnvironmentVariable("DEPLOY_HOST_DIR") is { Length: > 0 } d ? d : Directory.GetCurrentDirectory(), "Tasks");
            Directory.CreateDirectory(dir);
            new XElement("Task",
                new XElement("RegistrationInfo", new XElement("Description", definition.RegistrationInfo.Description)),
                new XElement("Triggers", definition.Triggers.Select(t => new XElement("CalendarTrigger",
                    new XElement("StartBoundary", t.StartBoundary.ToString("s")), new XElement("ScheduleByDay", new XElement("DaysInterval", 1))))),
                new XElement("Settings", new XElement("ExecutionTimeLimit", XmlConvert.ToString(definition.Settings.ExecutionTimeLimit))),
                new XElement("Actions", definition.Actions.Select(a => new XElement("Exec",
                    new XElement("Command", a.Path), new XElement("Arguments", a.Arguments), new XElement("WorkingDirectory", a.WorkingDirectory)))))
                .Save(System.IO.Path.Combine(dir, path + ".xml"));
        }
    }
}
