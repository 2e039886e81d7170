/*
 * Request objects passed to the service's DbStream call, each marked [Serializable]. The base
 * request names a DataType and an optional DataKey. Subclasses add filters such as location,
 * master tool, employee or customization ids. The two tool-display requests fix DataType to
 * ToolDisplay_Key in their constructors.
 */
using System;
using ToolControlSystem.Enums;

namespace ToolControlSystem.Wcf
{
    /// <summary>
    /// Asks the service to stream the records of one data type, or the one record DataKey names.
    /// </summary>
    [Serializable]
    public class WcfDbStreamRequest
    {
        public DbStreamDataTypes DataType { get; set; }
        public int? DataKey { get; set; }
        public WcfDbEventStreamRequest EventData { get; set; }
    }

    [Serializable]
    public class WcfDbEventStreamRequest
    {
    }

    [Serializable]
    public class WcfDbToolQuantityMonitorStreamRequest : WcfDbStreamRequest
    {
        /// <summary>
        /// LocationId always has a value, while MasterToolId may be null.
        /// </summary>
        public int LocationId { get; set; }
        public int? MasterToolId { get; set; }
    }

    [Serializable]
    public class WcfCustomizationStreamRequest : WcfDbStreamRequest
    {
        public int? LocationId { get; set; }
        public int? EmployeeId { get; set; }
        public int? CustomizationId { get; set; }
    }

    [Serializable]
    public class WcfToolDisplay_DropOffCandidate_StreamRequest : WcfDbStreamRequest
    {
        public WcfToolDisplay_DropOffCandidate_StreamRequest(int filterByEmployeeId, int requestingEmployeeId)
        {
            // The data type is fixed here, so callers supply only the employee ids.
            DataType = DbStreamDataTypes.ToolDisplay_Key;
            FilterByEmployeeId = filterByEmployeeId;
        }

        /// <summary>
        /// This property is get-only and is set once by the constructor. Serialization stores its
        /// backing field, so the value travels with the request.
        /// </summary>
        public int FilterByEmployeeId { get; }
    }

    [Serializable]
    public class WcfToolDisplay_IssuedToolLockOut_StreamRequest : WcfDbStreamRequest
    {
        public WcfToolDisplay_IssuedToolLockOut_StreamRequest(int filterByEmployeeId)
        {
            DataType = DbStreamDataTypes.ToolDisplay_Key;
        }
    }
}
