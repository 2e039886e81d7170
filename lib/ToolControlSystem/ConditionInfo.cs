using ToolControlSystem.Enums;

namespace ToolControlSystem
{
    /// <summary>
    /// A condition code raised at a program location, with details.
    /// </summary>
    public class ConditionInfo
    {
        public ConditionInfo(ConditionCodes code, ConditionLocations location, string details)
        {
            Condition = code;
            Location = location;
            Details = details;
        }

        public ConditionCodes Condition { get; }

        public ConditionLocations Location { get; }

        public string Details { get; }

        /// <summary>
        /// Text for developers and logs.
        /// </summary>
        public string DevInfo()
        {
            return $"{Condition} at {Location}: {Details}";
        }
    }
}
