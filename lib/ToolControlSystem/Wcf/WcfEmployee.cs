using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    /// <summary>
    /// An employee; the password fields are the service's (salted hash of the client-side hash).
    /// </summary>
    [Serializable]
    public class WcfEmployee : ILoggable
    {
        public int Id { get; set; }
        public string UserName { get; set; }
        public string PasswordHash { get; set; }
        public string Salt { get; set; }
        public DateTime? PasswordChanged { get; set; }

        public string LogInfo() => $"WcfEmployee Id={Id} UserName={UserName}";
    }
}
