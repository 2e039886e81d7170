// Stand-in for the tool control service: the real service is a separate server program that commands the
// devices and owns the central database; it is not part of this repository. This in-process class keeps the
// service's records in memory, loaded from a small JSON data file (ServiceData.json), and answers the calls
// the program makes. Changes it accepts go to its records, which it writes back to the data file, and, through
// the project's own updaters, to the program's database, followed by the update event the real service would
// broadcast.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Practices.Composite.Events;
using ToolControlDatabase;
using ToolControlDatabase.DisplayClasses;
using ToolControlOperations;
using ToolControlSystem;
using ToolControlSystem.Enums;
using ToolControlSystem.Interfaces;
using ToolControlSystem.Wcf;

namespace ToolControlService
{
    public partial class ServiceStandIn : IAdminClientService, IFileStreamService
    {
        /// <summary>
        /// The record type the service streams for each data type (ServiceParameter is one object).
        /// </summary>
        private static readonly Dictionary<DbStreamDataTypes, Type> mRecordTypes = new Dictionary<DbStreamDataTypes, Type>
        {
            { DbStreamDataTypes.AuditType, typeof(WcfAuditType) },
            { DbStreamDataTypes.AuditTypeLocations, typeof(WcfIdRelation) },
            { DbStreamDataTypes.AuditTypeMaintenanceTypes, typeof(WcfIdRelation) },
            { DbStreamDataTypes.AuditTypeStatusTypes, typeof(WcfIdRelation) },
            { DbStreamDataTypes.Battery, typeof(WcfBattery) },
            { DbStreamDataTypes.Certification, typeof(WcfCertification) },
            { DbStreamDataTypes.Config, typeof(WcfConfig) },
            { DbStreamDataTypes.CustomText, typeof(WcfCustomText) },
            { DbStreamDataTypes.Customization, typeof(WcfCustomization) },
            { DbStreamDataTypes.DefaultTool, typeof(WcfDefaultTool) },
            { DbStreamDataTypes.Device, typeof(WcfDevice) },
            { DbStreamDataTypes.Employee, typeof(WcfEmployee) },
            { DbStreamDataTypes.EmployeeLocationContacts, typeof(WcfIdRelation) },
            { DbStreamDataTypes.EmployeeLocationProfiles, typeof(WcfProfileToLocation) },
            { DbStreamDataTypes.EmployeeToken, typeof(WcfEmployeeToken) },
            { DbStreamDataTypes.EmployeesGroups, typeof(WcfIdRelation) },
            { DbStreamDataTypes.EventDisplay, typeof(EventDisplay) },
            { DbStreamDataTypes.Groups, typeof(WcfGroup) },
            { DbStreamDataTypes.GroupsLocationsProfiles, typeof(WcfProfileToLocation) },
            { DbStreamDataTypes.IssuedTool, typeof(WcfIssuedTool) },
            { DbStreamDataTypes.LocalFileServer, typeof(WcfLocalFileServer) },
            { DbStreamDataTypes.Location, typeof(WcfLocation) },
            { DbStreamDataTypes.LocationGeneric, typeof(WcfLocationGeneric) },
            { DbStreamDataTypes.LocationTree, typeof(WcfLocationClosure) },
            { DbStreamDataTypes.LocationsFavorites, typeof(WcfIdRelation) },
            { DbStreamDataTypes.MaintenanceType, typeof(WcfMaintenanceType) },
            { DbStreamDataTypes.MasterMaintenance, typeof(WcfMasterMaintenance) },
            { DbStreamDataTypes.MasterTool, typeof(WcfMasterTool) },
            { DbStreamDataTypes.MasterToolParentChild, typeof(WcfMasterToolParentChild) },
            { DbStreamDataTypes.Notifications, typeof(WcfNotification) },
            { DbStreamDataTypes.Pallet, typeof(WcfPallet) },
            { DbStreamDataTypes.PersonalTool_Key, typeof(WcfPersonalTool) },
            { DbStreamDataTypes.Pocket, typeof(WcfPocket) },
            { DbStreamDataTypes.Profile, typeof(WcfProfile) },
            { DbStreamDataTypes.ProfileGranting, typeof(WcfProfileGranting) },
            { DbStreamDataTypes.Report, typeof(WcfReport) },
            { DbStreamDataTypes.ScheduledReport, typeof(WcfScheduledReport) },
            { DbStreamDataTypes.Shift, typeof(WcfShift) },
            { DbStreamDataTypes.StatusType, typeof(WcfStatusType) },
            { DbStreamDataTypes.Template, typeof(WcfTemplate) },
            { DbStreamDataTypes.Template_Generic, typeof(WcfTemplate_Generic) },
            { DbStreamDataTypes.Tool, typeof(WcfTool) },
            { DbStreamDataTypes.ToolMaintenance, typeof(WcfToolMaintenance) },
            { DbStreamDataTypes.ToolParentChild, typeof(WcfToolsParentChild) },
            { DbStreamDataTypes.ToolProcessHistory_Key, typeof(WcfToolProcessHistory) },
            { DbStreamDataTypes.ToolQuantityMonitors, typeof(WcfToolQuantityMonitor) },
            { DbStreamDataTypes.ToolStatus, typeof(WcfToolStatus) },
            { DbStreamDataTypes.TrackingBag, typeof(WcfTrackingBag) },
            { DbStreamDataTypes.Unit, typeof(WcfUnit) },
            { DbStreamDataTypes.UserDefinedField, typeof(WcfUserDefinedField) },
            { DbStreamDataTypes.Verification, typeof(WcfVerification) },
        };

        /// <summary>
        /// The service's records per data type, each a List of its record type. Lock it while using them.
        /// </summary>
        private readonly Dictionary<DbStreamDataTypes, IList> mRecords = new Dictionary<DbStreamDataTypes, IList>();
        private readonly WcfServiceParameters mParameters;
        private readonly string mDataFile;
        private readonly JsonSerializerOptions mJsonOptions = new JsonSerializerOptions { Converters = { new JsonStringEnumConverter() } };
        private readonly DbConnectionStringBuilder mProgramDb;
        private readonly IEventAggregator mEventManager;
        private readonly string mFilesFolder;

        /// <param name="dataFile">JSON object with one array of records per DbStreamDataTypes name, and the ServiceParameter object.</param>
        /// <param name="programDb">The program's database, which the service keeps up to date.</param>
        /// <param name="filesFolder">Folder of the log and device files the service hands out.</param>
        public ServiceStandIn(string dataFile, DbConnectionStringBuilder programDb, IEventAggregator eventManager, string filesFolder)
        {
            mProgramDb = programDb;
            mEventManager = eventManager;
            mFilesFolder = filesFolder;
            mDataFile = dataFile;

            using (var document = JsonDocument.Parse(File.ReadAllText(dataFile)))
            {
                foreach (var pair in mRecordTypes)
                {
                    var listType = typeof(List<>).MakeGenericType(pair.Value);
                    mRecords[pair.Key] = document.RootElement.TryGetProperty(pair.Key.ToString(), out var element)
                        ? (IList)element.Deserialize(listType, mJsonOptions)
                        : (IList)Activator.CreateInstance(listType);
                }
                mParameters = document.RootElement.GetProperty(nameof(DbStreamDataTypes.ServiceParameter)).Deserialize<WcfServiceParameters>(mJsonOptions);
            }
        }

        /// <summary>
        /// Writes the records back to the data file after a change is accepted, as the real service keeps them in its database.
        /// </summary>
        private void SaveRecords()
        {
            var data = mRecords.ToDictionary(pair => pair.Key.ToString(), pair => (object)pair.Value);
            data[nameof(DbStreamDataTypes.ServiceParameter)] = mParameters;
            File.WriteAllText(mDataFile, JsonSerializer.Serialize(data, mJsonOptions));
        }

        private List<T> Records<T>(DbStreamDataTypes type)
        {
            return (List<T>)mRecords[type];
        }

        /// <summary>
        /// An open connection to the program's database.
        /// </summary>
        private DbConnection OpenProgramDb()
        {
            var connection = DalFactory.GetDbConnection(mProgramDb);
            connection.Open();
            return connection;
        }

        public Stream DbStream(WcfDbStreamRequest request)
        {
            var stream = new MemoryStream();
            lock (mRecords)
            {
                new BinaryFormatter().Serialize(stream, StreamData(request));
            }
            stream.Position = 0;
            return stream;
        }

        private object StreamData(WcfDbStreamRequest request)
        {
            if (request.DataType == DbStreamDataTypes.ServiceParameter)
            {
                return mParameters;
            }

            IList records;
            if (request is WcfToolDisplay_DropOffCandidate_StreamRequest dropOff)
            {
                var issuedToolIds = Records<WcfIssuedTool>(DbStreamDataTypes.IssuedTool)
                    .Where(i => i.EmployeeId == dropOff.FilterByEmployeeId).Select(i => i.ToolId).ToList();
                records = ToolDisplays().Where(d => issuedToolIds.Contains(d.Tool.Id)).ToList();
            }
            else if (request is WcfToolDisplay_IssuedToolLockOut_StreamRequest)
            {
                // the data file holds no lock-out settings, so no issued tool is locked out
                records = new List<WcfToolDisplay>();
            }
            else if (request.DataType == DbStreamDataTypes.ToolDisplay_Key)
            {
                records = ToolDisplays();
            }
            else
            {
                records = mRecords[request.DataType];
            }

            if (request.DataKey == null)
            {
                return records;
            }
            foreach (var record in records)
            {
                var key = record is WcfToolDisplay display ? display.Tool.Id : (int)record.GetType().GetProperty("Id").GetValue(record);
                if (key == request.DataKey)
                {
                    return record;
                }
            }
            throw new ToolControlException(new ConditionInfo(ConditionCodes.DbReadNoRecord, ConditionLocations.StreamDbItems,
                $"{request.DataType} {request.DataKey}"));
        }

        private List<WcfToolDisplay> ToolDisplays()
        {
            var masterTools = Records<WcfMasterTool>(DbStreamDataTypes.MasterTool);
            return Records<WcfTool>(DbStreamDataTypes.Tool)
                .Select(t => new WcfToolDisplay { Tool = t, MasterTool = masterTools.FirstOrDefault(m => m.Id == t.MasterToolId) })
                .ToList();
        }

        /// <summary>
        /// Forms mode: password is the client's hash of the password, checked against the employee's salted hash;
        /// a password never set by the employee must be changed (newPassword) before logging in.
        /// Windows mode: the client sends its Windows account with no password (the real service takes the account
        /// from the authenticated channel). Password lengths can't be checked here: only hashes arrive.
        /// </summary>
        public AuthenticationResult AdminLogIn(string userName, string password, string newPassword)
        {
            lock (mRecords)
            {
                Authenticator.GetCurrentWindowsUserNameAndDomain(userName, out var accountName, out _);
                var employee = Records<WcfEmployee>(DbStreamDataTypes.Employee)
                    .FirstOrDefault(e => string.Equals(e.UserName, accountName, StringComparison.OrdinalIgnoreCase));
                if (employee == null)
                {
                    return AuthenticationResult.NotSystemUser;
                }
                if (string.IsNullOrEmpty(password))
                {
                    return mParameters.AuthenticationMode == AuthenticationMode.Windows ? AuthenticationResult.Success : AuthenticationResult.PasswordBlank;
                }
                if (SaltedHasher.GetHash(password, employee.Salt) != employee.PasswordHash)
                {
                    return AuthenticationResult.AuthFailed;
                }

                bool expired = employee.PasswordChanged == null;
                if (newPassword == null)
                {
                    return expired ? AuthenticationResult.PasswordExpired : AuthenticationResult.Success;
                }

                var newHash = SaltedHasher.GetHash(newPassword, employee.Salt);
                if (newHash == employee.PasswordHash)
                {
                    return AuthenticationResult.PasswordMatchesLast;
                }
                employee.PasswordHash = newHash;
                employee.PasswordChanged = DateTime.UtcNow;
                SaveRecords();
                return AuthenticationResult.Success;
            }
        }
    }
}
