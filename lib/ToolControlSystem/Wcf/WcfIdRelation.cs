using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    /// <summary>
    /// A relation between two records, in the order the relation names them (EmployeesGroups: employee, group).
    /// </summary>
    [Serializable]
    public class WcfIdRelation : ILoggable
    {
        public int Id { get; set; }
        public int FirstId { get; set; }
        public int SecondId { get; set; }

        public string LogInfo() => $"WcfIdRelation Id={Id} FirstId={FirstId}";
    }
}
