/*
 * Serializable employee group record with an Id and Name; LogInfo puts both into one log line.
 */
using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    /// <summary>
    /// An employee group.
    /// </summary>
    [Serializable]
    public class WcfGroup : ILoggable
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public string LogInfo() => $"WcfGroup Id={Id} Name={Name}";
    }
}
