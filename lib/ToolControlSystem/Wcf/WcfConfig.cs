/*
 * A serializable record holding an Id; LogInfo gives "WcfConfig Id=" plus it.
 */
using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    [Serializable]
    public class WcfConfig : ILoggable
    {
        public int Id { get; set; }

        public string LogInfo() => $"WcfConfig Id={Id}";
    }
}
