/*
 * Tool statuses numbered from 0, with Issued first and Maintenance at 5.
 */
namespace ToolControlSystem.Enums
{
    public enum ToolStatuses
    {
        Issued,
        Returned,
        Overdue,
        Damaged,
        Lost,
        Maintenance
    }
}
