/*
 * A serializable record with only an Id, which LogInfo reports as "WcfCustomization Id=n".
 */
using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    [Serializable]
    public class WcfCustomization : ILoggable
    {
        public int Id { get; set; }

        public string LogInfo() => $"WcfCustomization Id={Id}";
    }
}
