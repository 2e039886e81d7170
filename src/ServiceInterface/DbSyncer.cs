/*
 * Pulls the service's data table by table into a local database, and also serves single downloads
 * of that data to callers. Every download goes through DeserializeStreamRequest, which asks the
 * service for a stream by data type and optional key and rebuilds it with a binary formatter whose
 * binder admits only data-carrying types. SyncWithService fixes the service and connection, then
 * runs the sync steps in a set sequence. Each step reports a status line, downloads a list and
 * hands it to a database updater through WriteItemsToDb or WriteItemsToDbBulk. The public Stream
 * and Sync methods instead take the service from mInfo.StreamInterface on each call. One stopwatch
 * and one log builder are shared by all steps, so timings and log text stay coherent only when
 * calls on one instance run one at a time.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.Text;
using ToolControlDatabase.DisplayClasses;
using ToolControlDatabase.UserDefinedFields;
using ToolControlSystem;
using ToolControlSystem.Enums;
using ToolControlSystem.Interfaces;
using ToolControlSystem.LocalizedEnums;
using ToolControlSystem.LocalizedText;
using ToolControlSystem.Wcf;

namespace ToolControlGUI.ServiceInterface
{
	/// <summary>
	/// The protected virtual steps let a subclass replace or fill in single sync steps, while
	/// SyncWithService keeps their order.
	/// </summary>
	public class DbSyncer
	{
		protected readonly bool mUseServiceDb;
		/// <summary>
		/// Set by SyncWithService and replaced by mInfo.StreamInterface on every StreamDbItems
		/// call; DeserializeStreamRequest always reads whichever was stored last.
		/// </summary>
		private IFileStreamService mService;
		/// <summary>
		/// Only the sync steps write through this connection; the streaming methods return data
		/// without touching it.
		/// </summary>
		protected DbConnection mDbConnection;
		/// <summary>
		/// Supplies the stream interface for on-demand downloads and, when present, the user
		/// defined field cache.
		/// </summary>
		protected IDisplayManagerInfo mInfo;

		/// <summary>
		/// Raised once per sync step with a localized, prefixed label built in
		/// SynchronizationStatusUpdated.
		/// </summary>
		public event Action<string> StatusUpdated;

		/// <summary>
		/// One formatter serves every download on this instance. Its DbStreamBinder rejects any
		/// type in the stream outside the allowed set, so deserializing fails rather than building
		/// that object.
		/// </summary>
		private readonly System.Runtime.Serialization.Formatters.Binary.BinaryFormatter mFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter() { Binder = new DbStreamBinder() };
		/// <summary>
		/// Collects step names, item counts and timings; SyncWithService writes it to the log once,
		/// on success or on failure.
		/// </summary>
		protected System.Text.StringBuilder mLog = new StringBuilder();

        /// <summary>
        /// Maps the three item types that can be fetched singly by key, or as a whole list, to
        /// their request types. Lazy builds the dictionary on first use and, in its default mode,
        /// only once even if threads race.
        /// </summary>
        private static readonly Lazy<Dictionary<Type, DbStreamDataTypes>> mDataTypesSupportingPrimaryKeyDict = new Lazy<Dictionary<Type, DbStreamDataTypes>>(() => new Dictionary<Type, DbStreamDataTypes>()
        {
            {typeof(WcfPersonalTool),DbStreamDataTypes.PersonalTool_Key },
            {typeof(WcfToolDisplay),DbStreamDataTypes.ToolDisplay_Key },
            {typeof(WcfToolProcessHistory),DbStreamDataTypes.ToolProcessHistory_Key },
        });

        /// <summary>
        /// Shared by every timed phase; each phase restarts it, so a reading covers only the latest
        /// phase.
        /// </summary>
        private readonly Stopwatch mStopWatch = new Stopwatch();

		public DbSyncer(IDisplayManagerInfo info)
		{
			mInfo = info;
		}

		public void SyncWithService(IFileStreamService service, DbConnection dbConnection)
		{
			// Stored for DeserializeStreamRequest, which every step below uses.
			mService = service;
			mDbConnection = dbConnection;
			// Steps run strictly in this sequence. The first exception stops all later steps, and
			// rows written by earlier steps are not undone by this method.
			try
			{
				CustomTextSync();
				UserDefinedFieldsSync();
				UpdateUserDefinedColumns();//needs to occur after UserDefinedFieldsSync and before ProfilesSync

				LocalFileServersSync();
				LocationGenericsSync();
				LocationTemplatesSync();
				LocationTemplatesGenericsSync();
				ProfilesSync();
				ProfilesGrantingSync();
				ShiftsSync();
				MaintenanceTypesSync();
				StatusTypesSync();
				CertificationsSync();
				UnitsSync();
				VerificationsSync();
				LocationsSync();
				ConfigurationsSync();
				GroupsSync();
				LocationsTreeSync();
				LocationsFavoritesSync();
				// MasterToolsSync passes the cache that UpdateUserDefinedColumns just refreshed to
				// its updater.
				MasterToolsSync();
				MasterToolParentChildsSync();
				DefaultToolsSync();
				MasterMaintenancesSync();
				EmployeesSync();
				BatteriesSync();
				// ROIsSync, PocketSignaturesSync, DrawerDataSync, DeviceParameterSync and
				// CustomizationSync are empty here and only do work when a subclass overrides
				// them.
				ROIsSync();
				PocketsSync();
				PocketSignaturesSync();
				DrawerDataSync();
				PalletsSync();
				ToolsSync();
				ToolParentChildsSync();
				ToolStatusSync();
				IssuedToolsSync();
				NotificationsSync();
				ReportsSync();
				ScheduledReportsSync();
				ToolMaintenancesSync();
				ServiceParametersSync();
				DevicesSync();
				EmployeeLocationProfilesSync();
				EmployeesGroupsSync();
				EmployeeLocationContactsSync();
				GroupsLocationsProfilesSync();
				AuditTypesSync();
				AuditTypesLocationsSync();
				AuditTypesMaintenanceTypesSync();
				AuditTypesStatusTypesSync();
				DeviceParameterSync();
				CustomizationSync();

				// Refreshes the cache again so it reflects everything just written; the null check
				// skips this when mInfo has no cache.
				mInfo.UserDefinedFieldCache?.RefreshCache(mDbConnection);

			}
			catch (Exception e)
			{
				// Writes the partial log first, so it shows how far the sync got and the timing of
				// the failed step, then logs the exception itself.
				Log.Write(mLog.ToString());
				Log.Write(e);
				// Rethrows with the original stack trace, so the caller sees the same failure.
				throw;
			}
			// On success the full log of every step's download and write timings goes out in one
			// entry.
			Log.Write(mLog.ToString());
		}

        protected void SynchronizationStatusUpdated(string update)
        {
            // With no subscribers nothing happens. Otherwise the text is the localized
            // Synchronization label, a colon and space, then the step's own label.
            StatusUpdated?.Invoke(GUIStrings.Synchronization + ": " + update);
        }

        private T StreamDbItems<T>(WcfDbStreamRequest request, ConditionLocations location)
        {
            // Used when the request carries filters beyond data type and key, such as event,
            // monitor or customization filters.
            return StreamDbItems<T>(() => DeserializeStreamRequest(request), location);
        }

        private T StreamDbItems<T>(DbStreamDataTypes requestType, ConditionLocations location, int? dataKey = null)
        {
            // Builds a plain request from type and optional key; the key is null for whole-list
            // downloads.
            return StreamDbItems<T>(() => DeserializeStreamRequest(requestType, dataKey), location);
        }

        private T StreamDbItems<T>(Func<object> streamFunc, ConditionLocations location)
        {
            // mService is replaced with the current stream interface before every download, so a
            // service kept from an earlier sync is never used here. With no interface, the call
            // fails with a startup condition tagged with the caller's location before anything is
            // requested.
            mService = mInfo.StreamInterface
                ?? throw new ToolControlException(
                    new ConditionInfo(ConditionCodes.StartupFailureGeneric, location, GUIStrings.ServiceConnectionRequired)
                );

            // The cast throws InvalidCastException if the stream holds another type; a null result
            // passes through as null for reference types.
            return (T)streamFunc();
        }

        private DbStreamDataTypes GetDataType<T_ITEM>()
        {
            // Only the three mapped types are supported; any other T_ITEM fails here before a
            // request is sent.
            if (!mDataTypesSupportingPrimaryKeyDict.Value.TryGetValue(typeof(T_ITEM), out DbStreamDataTypes value))
            {
                throw new NotImplementedException($"Item type {typeof(T_ITEM)} is not implemented");
            }

            return value;
        }

        /// <summary>
        /// Returns the specified item.
        /// </summary>
        public T_ITEM StreamItem<T_ITEM>(int key)
        {
            // For example, StreamItem<WcfToolDisplay>(42) sends ToolDisplay_Key with DataKey 42.
            try
            {
                return StreamDbItems<T_ITEM>(GetDataType<T_ITEM>(), ConditionLocations.StreamDbItems, key);
            }
            catch (ToolControlException ex)
            {
                // A DbReadNoRecord condition becomes default(T_ITEM), which is null for class
                // types. Any other condition is rethrown, and other exception types are not caught
                // here.
                if (ex.Condition.Condition == ConditionCodes.DbReadNoRecord)
                {
                    return default(T_ITEM);
                }
                throw;
            }
        }

        public List<T_ITEM> StreamItems<T_ITEM>()
        {
            // Sends the same key request type with DataKey null and expects a list back;
            // WcfPersonalTool, for instance, gives PersonalTool_Key.
            return StreamDbItems<List<T_ITEM>>(GetDataType<T_ITEM>(), ConditionLocations.StreamDbItem);
        }

        /// <summary>
        /// Gets latest updated EventDisplay Items.
        /// </summary>
        public List<EventDisplay> SyncDisplayEventLogs(WcfDbEventStreamRequest request)
        {
            // Event filters travel inside a general stream request tagged EventDisplay, because
            // DeserializeStreamRequest takes only a WcfDbStreamRequest.
            var eventStreamRequest = new WcfDbStreamRequest()
            {
                DataType = DbStreamDataTypes.EventDisplay,
                EventData = request,
            };
            return StreamDbItems<List<EventDisplay>>(eventStreamRequest, ConditionLocations.StreamEventDisplays);
        }

        /// <summary>
        /// Gets the latest EmployeeTokens rows.
        /// </summary>
        public List<WcfEmployeeToken> SyncEmployeeTokens()
        {
            return StreamDbItems<List<WcfEmployeeToken>>(DbStreamDataTypes.EmployeeToken, ConditionLocations.StreamEmployeeToken);
        }

        /// <summary>
        /// Gets the WcfToolQuantityMonitor records for the specified LocationId and MasterToolId combination.
        /// A null MasterToolId will return all records for the LocationId.
        /// </summary>
        public List<WcfToolQuantityMonitor> SyncToolQuantityMonitors(int locationId, int? masterToolId)
        {
            // The specialised request is passed where a WcfDbStreamRequest is expected, so its
            // location and master tool filters ride along to the service.
            var request = new WcfDbToolQuantityMonitorStreamRequest() { DataType = DbStreamDataTypes.ToolQuantityMonitors, LocationId = locationId, MasterToolId = masterToolId };
            return StreamDbItems<List<WcfToolQuantityMonitor>>(request, ConditionLocations.GetQuantityMonitorNotifications);
        }

        public List<WcfTrackingBag> StreamTrackingBags()
        {
            return StreamDbItems<List<WcfTrackingBag>>(DbStreamDataTypes.TrackingBag, ConditionLocations.HandleWipData);
        }

        /// <summary>
        /// Returns the single parameters object rather than a list.
        /// </summary>
        public WcfServiceParameters StreamParameters()
        {
            return StreamDbItems<WcfServiceParameters>(DbStreamDataTypes.ServiceParameter, ConditionLocations.GetParametersFromService);
        }

        /// <summary>
        /// Gets the drop-off candidate tools for the specified WIP authenticated employee, associated with the provided limits from server parameters.
        /// </summary>
        public List<WcfToolDisplay> StreamWcfToolDisplay_DropOffCandidates(int filterByEmployeeId, int requestingEmployeeId)
        {
            // Both employee ids go in through the request's constructor; no filtering happens on
            // this side.
            return StreamDbItems<List<WcfToolDisplay>>(
                new WcfToolDisplay_DropOffCandidate_StreamRequest(filterByEmployeeId, requestingEmployeeId),
                ConditionLocations.StreamWcfToolDisplay_DropOffCandidates
            );
        }


        /// <summary>
        /// Gets the tools issued to an employee that will remain regardless of drop off settings for that employee
        /// </summary>
        public List<WcfToolDisplay> StreamWcfToolDisplay_IssuedToolLockOut(int filterByEmployeeId)
        {
            return StreamDbItems<List<WcfToolDisplay>>(
                new WcfToolDisplay_IssuedToolLockOut_StreamRequest(filterByEmployeeId),
                ConditionLocations.StreamWcfToolDisplay_IssuedToolLockOut
            );
        }


        public List<WcfCustomization> StreamCustomizations(int? employeeId = null, int? locationId = null, int? customId = null)
        {
            // Filters are sent as given, nulls included; nothing is filtered locally.
            var request = new WcfCustomizationStreamRequest()
            {
                DataType = DbStreamDataTypes.Customization,
                LocationId = locationId,
                EmployeeId = employeeId,
                CustomizationId = customId
            };
            return StreamDbItems<List<WcfCustomization>>(request, ConditionLocations.GetQuantityMonitorNotifications);
        }

        protected object DeserializeStreamRequest(DbStreamDataTypes type, int? dataKey = null)
        {
            // Builds the plain request every sync step uses; a null dataKey asks for the whole
            // table.
            return DeserializeStreamRequest(new WcfDbStreamRequest() { DataType = type, DataKey = dataKey });
        }

        protected object DeserializeStreamRequest(WcfDbStreamRequest request)
        {
            // The log line started here is finished by the caller's write step, for example
            // "UnitsSync Downloading took 120 msec. Writing 35 items to db took 8 msec."
            mLog.Append("Downloading ");
            mStopWatch.Restart();
            object data = null;
            // The download runs inside the service-operation wrapper for condition handling. The
            // result is assigned to data inside the delegate because it has to leave the lambda.
            ServiceOperationWrapper.TryServiceOp_Exception(mInfo, ConditionLocations.ConfigureDisplayManagerComponents, () =>
            {
                // The stream is disposed as soon as the formatter has read it, also when
                // deserializing throws.
                using (var stream = mService.DbStream(request))
                {
                    data = mFormatter.Deserialize(stream);
                }
            }, false);
            mStopWatch.Stop();
            mLog.Append($"took {mStopWatch.ElapsedMilliseconds} msec. ");
            return data;
        }

        private void WriteItemsToDb<T>(List<T> itemList, IDbUpdater<T> db) where T : class, ILoggable
        {
            // With a null list the count prints as empty, giving "Writing  items to db", and no
            // rows are written.
            mLog.Append($"Writing {itemList?.Count} items to db ");
            mStopWatch.Restart();
            if (itemList != null)
            {
                // Adds one row per call in list order; rows added before a failing item stay as
                // the updater left them.
                foreach (var item in itemList)
                {
                    try
                    {
                        db.Add(item);
                    }
                    catch (Exception)
                    {
                        // Stops the watch and names the rejected item through LogInfo before
                        // rethrowing, so the log shows exactly where the sync stopped.
                        mStopWatch.Stop();
                        mLog.Append($"failed at {mStopWatch.ElapsedMilliseconds} msec. ");
                        mLog.AppendLine($"ERROR: failed to add: {item?.LogInfo()}");
                        throw;
                    }
                }
            }
            mStopWatch.Stop();
            mLog.Append($"took {mStopWatch.ElapsedMilliseconds} msec.\n");
        }

        /// <summary>
        /// Hands the whole list to the updater in one call, so unlike WriteItemsToDb the log cannot
        /// name a failing item, only that the bulk add failed.
        /// </summary>
        protected void WriteItemsToDbBulk<T>(List<T> itemList, IDbUpdaterBulk<T> db) where T : class, ILoggable
        {
            mLog.Append($"Writing {itemList?.Count} items to db ");
            mStopWatch.Restart();
            if (itemList != null)
            {
                try
                {
                    db.Add(itemList);
                }
                catch (Exception)
                {
                    mStopWatch.Stop();
                    mLog.Append($"failed at {mStopWatch.ElapsedMilliseconds} msec. ");
                    mLog.AppendLine($"ERROR: failed to bulk add");
                    throw;
                }
            }
            mStopWatch.Stop();
            mLog.Append($"took {mStopWatch.ElapsedMilliseconds} msec.\n");
        }

        /// <summary>
        /// Each step below follows one pattern: report status, log its name, download the whole
        /// table by data type, cast it to the list type the updater expects, and write it. A null
        /// download writes nothing.
        /// </summary>
        private void LocalFileServersSync()
        {
            SynchronizationStatusUpdated(GUIStrings.LocalFileServers);
            mLog.Append("LocalFileServersSync ");
            WriteItemsToDbBulk((List<WcfLocalFileServer>)DeserializeStreamRequest(DbStreamDataTypes.LocalFileServer, null), new ToolControlDatabase.Update.LocalFileServerDb(mDbConnection, mUseServiceDb));
        }

        private void ConfigurationsSync()
        {
            SynchronizationStatusUpdated(GUIStrings.SystemConfiguration);
            mLog.Append("ConfigurationsSync ");
            WriteItemsToDbBulk((List<WcfConfig>)DeserializeStreamRequest(DbStreamDataTypes.Config, null), new ToolControlDatabase.Update.ConfigDb(mDbConnection));
        }

        private void LocationGenericsSync()
        {
            SynchronizationStatusUpdated(GUIStrings.SubLocations);
            mLog.Append("LocationGenericsSync ");
            WriteItemsToDbBulk((List<WcfLocationGeneric>)DeserializeStreamRequest(DbStreamDataTypes.LocationGeneric, null), new ToolControlDatabase.Update.LocationGenericDb(mDbConnection, mUseServiceDb));
        }

        private void LocationTemplatesSync()
        {
            SynchronizationStatusUpdated(GUIStrings.Template);
            mLog.Append("LocationTemplatesSync ");
            WriteItemsToDbBulk((List<WcfTemplate>)DeserializeStreamRequest(DbStreamDataTypes.Template, null), new ToolControlDatabase.Update.LocationTemplateDb(mDbConnection, mUseServiceDb));
        }

        private void LocationTemplatesGenericsSync()
        {
            SynchronizationStatusUpdated(EnumStrings.HotLinkTargetTypes_LocationsTab + " - " + GUIStrings.Template);
            mLog.Append("LocationTemplatesGenericsSync ");
            // Uses the same updater class as LocationTemplatesSync but with WcfTemplate_Generic
            // items, so LocationTemplateDb accepts both list types.
            WriteItemsToDbBulk((List<WcfTemplate_Generic>)DeserializeStreamRequest(DbStreamDataTypes.Template_Generic, null), new ToolControlDatabase.Update.LocationTemplateDb(mDbConnection, mUseServiceDb));
        }

        private void ProfilesSync()
        {
            SynchronizationStatusUpdated(GUIStrings.Profiles);
            mLog.Append("ProfilesSync ");
            // Profiles are written item by item, so a failure records which profile was rejected.
            WriteItemsToDb((List<WcfProfile>)DeserializeStreamRequest(DbStreamDataTypes.Profile, null), new ToolControlDatabase.Update.ProfileDb(mDbConnection, mUseServiceDb));
        }

        private void ShiftsSync()
        {
            SynchronizationStatusUpdated(GUIStrings.Shifts);
            mLog.Append("ShiftsSync ");
            WriteItemsToDbBulk((List<WcfShift>)DeserializeStreamRequest(DbStreamDataTypes.Shift, null), new ToolControlDatabase.Update.ShiftsDb(mDbConnection, mUseServiceDb));
        }

        private void CustomTextSync()
        {
            SynchronizationStatusUpdated(GUIStrings.CustomText);
            mLog.Append("CustomTextSync ");
            WriteItemsToDbBulk((List<WcfCustomText>)DeserializeStreamRequest(DbStreamDataTypes.CustomText, null), new ToolControlDatabase.Update.CustomTextDb(mDbConnection, mUseServiceDb));
        }

        private void MaintenanceTypesSync()
        {
            SynchronizationStatusUpdated(GUIStrings.MaintenanceTypes);
            mLog.Append("MaintenanceTypesSync ");
            WriteItemsToDbBulk((List<WcfMaintenanceType>)DeserializeStreamRequest(DbStreamDataTypes.MaintenanceType, null), new ToolControlDatabase.Update.MaintenanceTypeDb(mDbConnection, mUseServiceDb));
        }

        private void StatusTypesSync()
        {
            SynchronizationStatusUpdated(GUIStrings.StatusTypes);
            mLog.Append("StatusTypesSync ");
            WriteItemsToDbBulk((List<WcfStatusType>)DeserializeStreamRequest(DbStreamDataTypes.StatusType, null), new ToolControlDatabase.Update.StatusTypeDb(mDbConnection, mUseServiceDb));
        }

        private void CertificationsSync()
        {
            SynchronizationStatusUpdated(GUIStrings.Certifications);
            mLog.Append("CertificationsSync ");
            WriteItemsToDbBulk((List<WcfCertification>)DeserializeStreamRequest(DbStreamDataTypes.Certification, null), new ToolControlDatabase.Update.CertificationDb(mDbConnection, mUseServiceDb));
        }

        private void UnitsSync()
        {
            SynchronizationStatusUpdated(GUIStrings.Units);
            mLog.Append("UnitsSync ");
            WriteItemsToDbBulk((List<WcfUnit>)DeserializeStreamRequest(DbStreamDataTypes.Unit, null), new ToolControlDatabase.Update.UnitDb(mDbConnection, mUseServiceDb));
        }

        private void VerificationsSync()
        {
            SynchronizationStatusUpdated(GUIStrings.Verifications);
            mLog.Append("VerificationsSync ");
            WriteItemsToDbBulk((List<WcfVerification>)DeserializeStreamRequest(DbStreamDataTypes.Verification, null), new ToolControlDatabase.Update.VerificationDb(mDbConnection, mUseServiceDb));
        }

        /// <summary>
        /// Virtual, so a subclass can change how locations reach the local database.
        /// </summary>
        protected virtual void LocationsSync()
        {
            SynchronizationStatusUpdated(EnumStrings.HotLinkTargetTypes_LocationsTab);
            mLog.Append("LocationsSync ");
            WriteItemsToDbBulk((List<WcfLocation>)DeserializeStreamRequest(DbStreamDataTypes.Location, null), new ToolControlDatabase.Update.LocationDb(mDbConnection, mUseServiceDb));
        }

        private void GroupsSync()
        {
            SynchronizationStatusUpdated(EnumStrings.HotLinkTargetTypes_GroupsTab);
            mLog.Append("GroupsSync ");
            WriteItemsToDbBulk((List<WcfGroup>)DeserializeStreamRequest(DbStreamDataTypes.Groups, null), new ToolControlDatabase.Update.GroupDb(mDbConnection, mUseServiceDb));
        }

        protected virtual void BatteriesSync()
        {
            SynchronizationStatusUpdated(GUIStrings.Batteries);
            mLog.Append("BatteriesSync ");
            WriteItemsToDbBulk((List<WcfBattery>)DeserializeStreamRequest(DbStreamDataTypes.Battery, null), new ToolControlDatabase.Update.BatteryDb(mDbConnection));
        }

        private void LocationsFavoritesSync()
        {
            SynchronizationStatusUpdated(EnumStrings.HotLinkTargetTypes_LocationsTab + ": " + GUIStrings.Favorites);
            mLog.Append("LocationsFavoritesSync ");
            WriteItemsToDbBulk((List<WcfIdRelation>)DeserializeStreamRequest(DbStreamDataTypes.LocationsFavorites, null), new ToolControlDatabase.Update.LocationsFavoritesDb(mDbConnection));
        }

        private void LocationsTreeSync()
        {
            SynchronizationStatusUpdated(GUIStrings.LocationTree);
            mLog.Append("LocationsTreeSync ");
            WriteItemsToDbBulk((List<WcfLocationClosure>)DeserializeStreamRequest(DbStreamDataTypes.LocationTree, null), new ToolControlDatabase.Update.LocationTreeDb(mDbConnection));
        }

		private void MasterToolsSync()
		{
			SynchronizationStatusUpdated(GUIStrings.MasterTool);
			mLog.Append("MasterToolsSync ");
			// The updater also receives the user defined field cache, which
			// UpdateUserDefinedColumns refreshed earlier in the run.
			WriteItemsToDbBulk((List<WcfMasterTool>)DeserializeStreamRequest(DbStreamDataTypes.MasterTool, null), new ToolControlDatabase.Update.MasterToolDb(mDbConnection, mUseServiceDb, mInfo.UserDefinedFieldCache));
		}

		private void MasterToolParentChildsSync()
        {
            SynchronizationStatusUpdated(GUIStrings.MasterToolKitTemplates);
            mLog.Append("MasterToolParentChildsSync ");
            WriteItemsToDbBulk((List<WcfMasterToolParentChild>)DeserializeStreamRequest(DbStreamDataTypes.MasterToolParentChild, null), new ToolControlDatabase.Update.MasterToolsParentChildDb(mDbConnection));
        }

        private void DefaultToolsSync()
        {
            SynchronizationStatusUpdated(GUIStrings.DefaultPartNumberDescription);
            mLog.Append("DefaultToolsSync ");
            WriteItemsToDbBulk((List<WcfDefaultTool>)DeserializeStreamRequest(DbStreamDataTypes.DefaultTool, null), new ToolControlDatabase.Update.DefaultToolDb(mDbConnection, mUseServiceDb));
        }

        private void MasterMaintenancesSync()
        {
            SynchronizationStatusUpdated(GUIStrings.MasterMaintenance);
            mLog.Append("MasterMaintenancesSync ");
            WriteItemsToDbBulk((List<WcfMasterMaintenance>)DeserializeStreamRequest(DbStreamDataTypes.MasterMaintenance, null), new ToolControlDatabase.Update.MasterMaintenanceDb(mDbConnection, mUseServiceDb));
        }

        protected virtual void EmployeesSync()
        {
            SynchronizationStatusUpdated(EnumStrings.HotLinkTargetTypes_EmployeesTab);
            mLog.Append("EmployeesSync ");
            WriteItemsToDbBulk((List<WcfEmployee>)DeserializeStreamRequest(DbStreamDataTypes.Employee, null), new ToolControlDatabase.Update.EmployeeDb(mDbConnection, mUseServiceDb));
        }

        protected virtual void ToolsSync()
        {
            SynchronizationStatusUpdated(EnumStrings.HotLinkTargetTypes_ToolsTab);
            mLog.Append("ToolsSync ");
            WriteItemsToDbBulk((List<WcfTool>)DeserializeStreamRequest(DbStreamDataTypes.Tool, null), new ToolControlDatabase.Update.ToolsDb(mDbConnection, mUseServiceDb));
        }

        protected virtual void ToolParentChildsSync()
        {
            SynchronizationStatusUpdated(GUIStrings.Kits);
            mLog.Append("ToolParentChildsSync ");
            WriteItemsToDbBulk((List<WcfToolsParentChild>)DeserializeStreamRequest(DbStreamDataTypes.ToolParentChild, null), new ToolControlDatabase.Update.ToolsParentChildDb(mDbConnection));
        }

        protected virtual void DevicesSync()
        {
            SynchronizationStatusUpdated(GUIStrings.Devices);
            mLog.Append("DevicesSync ");
            WriteItemsToDbBulk((List<WcfDevice>)DeserializeStreamRequest(DbStreamDataTypes.Device, null), new ToolControlDatabase.Update.DeviceDb(mDbConnection));
        }

        private void EmployeeLocationProfilesSync()
        {
            SynchronizationStatusUpdated(EnumStrings.HotLinkTargetTypes_EmployeesTab + " - " + EnumStrings.HotLinkTargetTypes_LocationsTab);
            mLog.Append("EmployeeLocationProfilesSync ");
            WriteItemsToDbBulk((List<WcfProfileToLocation>)DeserializeStreamRequest(DbStreamDataTypes.EmployeeLocationProfiles, null), new ToolControlDatabase.Update.EmployeeLocationProfilesDb(mDbConnection));
        }

        private void EmployeesGroupsSync()
        {
            SynchronizationStatusUpdated(EnumStrings.HotLinkTargetTypes_EmployeesTab + " - " + EnumStrings.HotLinkTargetTypes_GroupsTab);
            mLog.Append("EmployeesGroupsSync ");
            WriteItemsToDbBulk((List<WcfIdRelation>)DeserializeStreamRequest(DbStreamDataTypes.EmployeesGroups, null), new ToolControlDatabase.Update.EmployeesGroupsDb(mDbConnection));
        }

        protected virtual void IssuedToolsSync()
        {
            SynchronizationStatusUpdated(GUIStrings.ToolsIssued);
            mLog.Append("IssuedToolsSync ");
            WriteItemsToDbBulk((List<WcfIssuedTool>)DeserializeStreamRequest(DbStreamDataTypes.IssuedTool, null), new ToolControlDatabase.Update.IssuedToolDb(mDbConnection));
        }

        private void EmployeeLocationContactsSync()
        {
            SynchronizationStatusUpdated(GUIStrings.ResponsibleEmployee);
            mLog.Append("EmployeeLocationContactsSync ");
            WriteItemsToDbBulk((List<WcfIdRelation>)DeserializeStreamRequest(DbStreamDataTypes.EmployeeLocationContacts, null), new ToolControlDatabase.Update.LocationsContactsDb(mDbConnection));
        }

        private void GroupsLocationsProfilesSync()
        {
            SynchronizationStatusUpdated(EnumStrings.HotLinkTargetTypes_GroupsTab + " - " + EnumStrings.HotLinkTargetTypes_LocationsTab);
            mLog.Append("GroupsLocationsProfilesSync ");
            WriteItemsToDbBulk((List<WcfProfileToLocation>)DeserializeStreamRequest(DbStreamDataTypes.GroupsLocationsProfiles, null), new ToolControlDatabase.Update.GroupsLocationsProfilesDb(mDbConnection));
        }

        protected virtual void ToolStatusSync()
        {
            SynchronizationStatusUpdated(GUIStrings.Status);
            mLog.Append("ToolStatusSync ");
            WriteItemsToDbBulk((List<WcfToolStatus>)DeserializeStreamRequest(DbStreamDataTypes.ToolStatus, null), new ToolControlDatabase.Update.ToolStatusDb(mDbConnection));
        }

        protected virtual void NotificationsSync()
        {
            SynchronizationStatusUpdated(GUIStrings.Notifications);
            mLog.Append("NotificationsSync ");
            // Written item by item, so a failing notification is named in the log.
            WriteItemsToDb((List<WcfNotification>)DeserializeStreamRequest(DbStreamDataTypes.Notifications, null), new ToolControlDatabase.Update.NotificationsDb(mDbConnection, mUseServiceDb));
        }

        protected virtual void ScheduledReportsSync()
        {
            SynchronizationStatusUpdated(GUIStrings.ScheduledReports);
            mLog.Append("ScheduledReportsSync ");
            // Written item by item, so a failing scheduled report is named in the log.
            WriteItemsToDb((List<WcfScheduledReport>)DeserializeStreamRequest(DbStreamDataTypes.ScheduledReport, null), new ToolControlDatabase.Update.ScheduledReportDb(mDbConnection, mUseServiceDb));
        }

        protected virtual void ToolMaintenancesSync()
        {
            SynchronizationStatusUpdated(GUIStrings.ToolMaintenance);
            mLog.Append("ToolMaintenancesSync ");
            WriteItemsToDbBulk((List<WcfToolMaintenance>)DeserializeStreamRequest(DbStreamDataTypes.ToolMaintenance, null), new ToolControlDatabase.Update.ToolMaintenanceDb(mDbConnection, useService: false));
        }

        protected virtual void ServiceParametersSync()
        {
            SynchronizationStatusUpdated(GUIStrings.ServiceConfiguration);
            mLog.Append("ServiceParametersSync ");
            // Service parameters arrive as one object, not a list, so this step bypasses the write
            // helpers and times validation and update as separate phases.
            var db = new ToolControlDatabase.Update.ServiceParametersDb(mDbConnection);
            var parameters = (WcfServiceParameters)DeserializeStreamRequest(DbStreamDataTypes.ServiceParameter, null);
            mStopWatch.Restart();
            // Validation runs against the local database before the downloaded values are written;
            // its time is logged on its own.
            db.ValidateServiceParameters();
            mStopWatch.Stop();
            mLog.Append($"Validation took {mStopWatch.ElapsedMilliseconds} msec. ");
            mStopWatch.Restart();
            db.UpdateServiceParameters(parameters);

            mStopWatch.Stop();
            mLog.Append($"Update took {mStopWatch.ElapsedMilliseconds} msec.\n");
        }

        private void ProfilesGrantingSync()
        {
            SynchronizationStatusUpdated(GUIStrings.ProfileGranting);
            mLog.Append("ProfilesGrantingSync ");
            WriteItemsToDbBulk((List<WcfProfileGranting>)DeserializeStreamRequest(DbStreamDataTypes.ProfileGranting, null), new ToolControlDatabase.Update.ProfilesGrantingDb(mDbConnection));
        }

        protected virtual void ReportsSync()
        {
            SynchronizationStatusUpdated(GUIStrings.Reports);
            mLog.Append("ReportsSync ");
            WriteItemsToDbBulk((List<WcfReport>)DeserializeStreamRequest(DbStreamDataTypes.Report, null), new ToolControlDatabase.Update.ReportDb(mDbConnection, mUseServiceDb));
        }

        protected virtual void PalletsSync()
        {
            SynchronizationStatusUpdated(GUIStrings.Pallets);
            mLog.Append("PalletsSync ");
            WriteItemsToDbBulk((List<WcfPallet>)DeserializeStreamRequest(DbStreamDataTypes.Pallet, null), new ToolControlDatabase.Update.PalletsDb(mDbConnection));
        }

        protected virtual void ROIsSync()
        {
        }
        protected virtual void PocketsSync()
        {
            SynchronizationStatusUpdated(GUIStrings.Pockets);
            mLog.Append("PocketsSync ");
            WriteItemsToDbBulk((List<WcfPocket>)DeserializeStreamRequest(DbStreamDataTypes.Pocket, null), new ToolControlDatabase.Update.PocketsDb(mDbConnection, mUseServiceDb));
        }

        protected virtual void PocketSignaturesSync()
        {
        }

        protected virtual void DrawerDataSync()
        {

        }

        private void AuditTypesSync()
        {
            SynchronizationStatusUpdated(GUIStrings.AuditTypes);
            mLog.Append("AuditTypesSync ");
            WriteItemsToDbBulk((List<WcfAuditType>)DeserializeStreamRequest(DbStreamDataTypes.AuditType, null), new ToolControlDatabase.Update.AuditTypeDb(mDbConnection, mUseServiceDb));
        }

        private void AuditTypesLocationsSync()
        {
            SynchronizationStatusUpdated(GUIStrings.AuditTypes + " - " + GUIStrings.Location);
            mLog.Append("AuditTypesLocationsSync ");
            WriteItemsToDbBulk((List<WcfIdRelation>)DeserializeStreamRequest(DbStreamDataTypes.AuditTypeLocations, null), new ToolControlDatabase.Update.AuditTypesLocationsDb(mDbConnection));
        }

        private void AuditTypesMaintenanceTypesSync()
        {
            SynchronizationStatusUpdated(GUIStrings.AuditTypes + " - " + GUIStrings.MaintenanceTypes);
            mLog.Append("AuditTypesMaintenanceTypesSync ");
            WriteItemsToDbBulk((List<WcfIdRelation>)DeserializeStreamRequest(DbStreamDataTypes.AuditTypeMaintenanceTypes, null), new ToolControlDatabase.Update.AuditTypesMaintenanceTypesDb(mDbConnection));
        }

        private void AuditTypesStatusTypesSync()
        {
            SynchronizationStatusUpdated(GUIStrings.AuditTypes + " - " + GUIStrings.StatusTypes);
            mLog.Append("AuditTypesStatusTypesSync ");
            WriteItemsToDbBulk((List<WcfIdRelation>)DeserializeStreamRequest(DbStreamDataTypes.AuditTypeStatusTypes, null), new ToolControlDatabase.Update.AuditTypesStatusTypesDb(mDbConnection));
        }

        protected virtual void DeviceParameterSync()
        {
        }

        protected virtual void CustomizationSync()
        {
        }

        protected virtual void UserDefinedFieldsSync()
        {
            SynchronizationStatusUpdated(GUIStrings.UserDefinedFields);
            mLog.Append("UserDefinedFieldsSync ");
            WriteItemsToDbBulk((List<WcfUserDefinedField>)DeserializeStreamRequest(DbStreamDataTypes.UserDefinedField, null), new ToolControlDatabase.Update.UserDefinedFieldDb(mDbConnection, mUseServiceDb));
        }

        protected virtual void UpdateUserDefinedColumns()
        {
            // One timed phase covers the field lookup and every column addition.
            SynchronizationStatusUpdated(GUIStrings.UserDefinedFields + ": " + GUIStrings.Database);
            mLog.Append("UpdateUserDefinedColumns ");
            mStopWatch.Restart();
            List<WcfUserDefinedField> localFields;
            //if we don't have a udf cache (indicating that we are the service), we can just use this connection to get user defined fields
            if (mInfo.UserDefinedFieldCache == null)
			{
                localFields = new ToolControlDatabase.Getters.WcfUserDefinedFieldGetter(mDbConnection).GetAll();
			}
            else 
            {//if udf cache exists, we need to refresh it to get most updated list of user defined fields before we update columns
                mInfo.UserDefinedFieldCache.RefreshCache(mDbConnection);//this will refresh using cache's db connection, but that won't matter bc the connection string should be the same
                localFields = mInfo.UserDefinedFieldCache.GetAllUserDefinedFields(mDbConnection);
			}
            // For example, three stored fields give "Updating db to add 3 user defined columns"
            // and three AddColumn calls.
            mLog.Append($"Updating db to add {localFields.Count} user defined columns ");
            foreach (WcfUserDefinedField udfItem in localFields)
			{
				// Each field adds its own column through this connection; a failure on one stops
				// the loop and propagates up to SyncWithService.
				udfItem.AddColumn(mDbConnection);
			}                
            mStopWatch.Stop();
            mLog.Append($"took {mStopWatch.ElapsedMilliseconds} msec.\n");
        }

        /// <summary>
        /// Binds only the data classes that the streams carry, the lists, dictionaries and nullables that hold them
        /// and plain values; a stream naming any other type fails to read, so it can build no other object.
        /// </summary>
        private sealed class DbStreamBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Matched by generic type definition name, so List&lt;WcfTool&gt; passes through
            /// List`1 and its argument is checked separately.
            /// </summary>
            private static readonly HashSet<string> mContainerTypeNames = new HashSet<string>()
            {
                "System.Collections.Generic.List`1",
                "System.Collections.Generic.Dictionary`2",
                "System.Collections.Generic.KeyValuePair`2",
                "System.Collections.Generic.GenericEqualityComparer`1",
                "System.Nullable`1",
            };

            /// <summary>
            /// Resolves the name the stream carries. A type that cannot be found or is not allowed
            /// throws SerializationException, which ends the whole Deserialize call.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Type.GetType returns null when the type cannot be resolved; that case is
                // rejected below together with disallowed types.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsDataType(type))
                {
                    throw new System.Runtime.Serialization.SerializationException($"Type {typeName} is not a stream data type");
                }

                return type;
            }

            private static bool IsDataType(Type type)
            {
                // Arrays pass when their element type does, for example int[] through int.
                if (type.IsArray)
                {
                    return IsDataType(type.GetElementType());
                }

                if (type.IsGenericType)
                {
                    // The definition and every argument must pass, recursively: Dictionary<string,
                    // List<WcfTool>> passes, while a List of a type from any other assembly fails.
                    return mContainerTypeNames.Contains(type.GetGenericTypeDefinition().FullName) && Array.TrueForAll(type.GetGenericArguments(), IsDataType);
                }

                // Enums are not primitive, so an enum passes only when it belongs to one of the
                // two data assemblies. Framework types such as Guid or TimeSpan are rejected.
                return type.IsPrimitive || type == typeof(string) || type == typeof(DateTime) || type == typeof(decimal)
                    || type.Assembly == typeof(WcfTool).Assembly || type.Assembly == typeof(EventDisplay).Assembly;
            }
        }
    }
}
