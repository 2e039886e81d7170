/*
 * Keys under which inventory filters are registered and removed.
 */
namespace ToolControlGUI.Tools.Filters
{
    public enum FilterKeys
    {
        Issued,
        IssuedEmployee,
        Alert,
        ManagedOutOfBox,
        Drawer,
        StatusTypes,
    }
}
