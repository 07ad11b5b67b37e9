/*
 * One entry for B_Log.Add, which stores Category and Priority as enum names and the other
 * properties as given.
 */
using System;
using EvreTix.ZLEnum;

namespace EvreTix.Model
{
    public class M_LogInfo
    {
        public string Title { get; set; }
        public string ScriptName { get; set; }
        public string Message { get; set; }
        public LogCategory Category { get; set; }
        public LogPriority Priority { get; set; }
        public string PostString { get; set; }
        public string UserName { get; set; }
        public string UserIP { get; set; }
        public DateTime Timestamp { get; set; }
    }
}
