using System;
using Microsoft.Phone.Scheduler;

namespace DynamicWallpaper.Common
{
    /// <summary>
    /// Schedules the background agent's periodic task under one name.
    /// </summary>
    public class AgentController
    {
        private string taskName;

        public AgentController(string taskName)
        {
            this.taskName = taskName;
        }

        //Replaces the task; false when the phone refuses it (background agents turned off)
        public bool StartPeriodicAgent()
        {
            if (ScheduledActionService.Find(taskName) != null)
            {
                ScheduledActionService.Remove(taskName);
            }
            PeriodicTask task = new PeriodicTask(taskName);
            task.Description = "Changes the lock screen wallpaper";
            try
            {
                ScheduledActionService.Add(task);
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            return true;
        }
    }
}
