namespace ToolControlOperations.EventLog
{
    public class EventLog
    {
        /// <summary>
        /// Id of the location at the root of the location tree.
        /// </summary>
        public const int ROOT_LOCATION_ID = 1;
    }
}
