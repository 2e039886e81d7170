using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.Json;
using ToolControlSystem.Enums;
using ToolControlSystem.Wcf;

namespace ToolControlDatabase.DisplayClasses
{
    /// <summary>
    /// A tool of the local database as lists and editors show it. Edits go into ToolInfo and the status
    /// entries; IsChanged compares them with the values read.
    /// </summary>
    public class ToolDisplay : AbstractToolDisplay, IToolDisplay, IDisposable
    {
        private readonly ToolDisplayCache mCache;
        private readonly bool mShowDetailedInformation;
        private readonly string mToolInfoAsRead;

        public ToolDisplay(ToolDisplayCache cache, WcfTool toolInfo, WcfMasterTool masterTool, List<WcfIssuedTool> issuedTools,
            List<WcfToolStatus> toolStatuses, bool showDetailedInformation)
            : base(issuedTools, cache.StatusTypes.Select(t => new ToolStatusDisplay(t, toolStatuses.FirstOrDefault(s => s.StatusTypeId == t.Id), toolInfo.Id)).ToList())
        {
            mCache = cache;
            ToolInfo = toolInfo;
            MasterTool = masterTool;
            mShowDetailedInformation = showDetailedInformation;
            mToolInfoAsRead = JsonSerializer.Serialize(toolInfo);
            foreach (var status in ToolStatusesCollection)
            {
                status.PropertyChanged += OnStatusChanged;
            }
        }

        public int Id => ToolInfo.Id;

        public WcfTool ToolInfo { get; }

        public WcfMasterTool MasterTool { get; }

        /// <summary>
        /// Tools of the database are never personal tools.
        /// </summary>
        public bool IsPersonalTool => false;

        public bool IsIssuedReturnable => IsIssued && MasterTool.IssueBehavior.IsDurable();

        public bool IsIssuedNonReturnable => IsIssued && !MasterTool.IssueBehavior.IsDurable();

        /// <summary>
        /// Managed by a device but kept outside it.
        /// </summary>
        public bool IsManagedOutOfBox => ToolInfo.DeviceLocationID != null && ToolInfo.DeviceLocationID != ToolInfo.LocationId;

        public string PrimaryGridData => mCache.Format(mCache.PrimaryStringFormat, this) ?? MasterTool.PartNumber;

        /// <summary>
        /// Null unless the tool was read with detailed information.
        /// </summary>
        public string DetailsString => mShowDetailedInformation ? mCache.Format(mCache.DetailsStringFormat, this) : null;

        public string ToolDescriptionString => $"{MasterTool.Description} {ToolInfo.SerialNumber}".Trim();

        public bool IsChanged => JsonSerializer.Serialize(ToolInfo) != mToolInfoAsRead || ToolStatusesCollection.Any(s => s.IsChanged);

        /// <summary>
        /// The edits as an update for the service: a copy of the tool record and the changed statuses.
        /// </summary>
        public WcfToolUpdate WcfUpdate(DateTime updateTime, WcfEmployee employee)
        {
            return new WcfToolUpdate
            {
                Tool = JsonSerializer.Deserialize<WcfTool>(JsonSerializer.Serialize(ToolInfo)),
                ToolStatusChanges = ToolStatusesCollection.Where(s => s.IsChanged).Select(s => s.ToWcf()).ToList()
            };
        }

        /// <summary>
        /// Tells bindings that everything about the tool may have changed.
        /// </summary>
        public void ExecuteChangedCallbacks()
        {
            OnPropertyChanged(string.Empty);
        }

        public void Dispose()
        {
            foreach (var status in ToolStatusesCollection)
            {
                status.PropertyChanged -= OnStatusChanged;
            }
        }

        private void OnStatusChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(string.Empty);
        }
    }
}
