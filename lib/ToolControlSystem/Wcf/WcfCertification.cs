/*
 * A serializable record with only an Id, which LogInfo reports as "WcfCertification Id=n".
 */
using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    [Serializable]
    public class WcfCertification : ILoggable
    {
        public int Id { get; set; }

        public string LogInfo() => $"WcfCertification Id={Id}";
    }
}
