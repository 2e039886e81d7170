using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    /// <summary>
    /// A quantity of a tool issued to an employee.
    /// </summary>
    [Serializable]
    public class WcfIssuedTool : ILoggable
    {
        public int Id { get; set; }
        public int ToolId { get; set; }
        public int EmployeeId { get; set; }
        public int Quantity { get; set; }

        public string LogInfo() => $"WcfIssuedTool Id={Id} ToolId={ToolId}";
    }
}
