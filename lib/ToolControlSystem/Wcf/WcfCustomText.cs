/*
 * A serializable record with only an Id, which LogInfo reports as "WcfCustomText Id=n".
 */
using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    [Serializable]
    public class WcfCustomText : ILoggable
    {
        public int Id { get; set; }

        public string LogInfo() => $"WcfCustomText Id={Id}";
    }
}
