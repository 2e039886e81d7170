/*
 * English display text for the four hot-link target tabs. The values are static readonly fields,
 * so they are read at run time rather than copied into callers.
 */
namespace ToolControlSystem.LocalizedEnums
{
    /// <summary>
    /// Display text of enum values (English).
    /// </summary>
    public static class EnumStrings
    {
        public static readonly string HotLinkTargetTypes_EmployeesTab = "Employees";
        public static readonly string HotLinkTargetTypes_GroupsTab = "Groups";
        public static readonly string HotLinkTargetTypes_LocationsTab = "Locations";
        public static readonly string HotLinkTargetTypes_ToolsTab = "Tools";
    }
}
