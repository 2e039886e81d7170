/*
 * Serializable permission profile: an Id plus the array of Permissions it grants; LogInfo reports
 * only the Id, not the permissions.
 */
using System;
using ToolControlSystem.Enums;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    /// <summary>
    /// A permission profile.
    /// </summary>
    [Serializable]
    public class WcfProfile : ILoggable
    {
        public int Id { get; set; }
        public Permissions[] GrantedPermissions { get; set; }

        public string LogInfo() => $"WcfProfile Id={Id}";
    }
}
