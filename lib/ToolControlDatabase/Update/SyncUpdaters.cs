/*
 * Binds each synced record type to the table it is stored in: every class here derives from
 * TableUpdater with a fixed table name and adds no members. The constructors differ only in
 * whether they accept useService. The table name ties a class to the readers of the same table, so
 * a rename has to match the schema and those readers. Column names must also keep matching record
 * property names, because TableGetter fills properties by column name.
 */
using System.Data.Common;
using ToolControlSystem.Wcf;

namespace ToolControlDatabase.Update
{
    // The updaters DbSyncer writes synced records with, one table each. useService is what callers pass;
    // the program only ever writes its own local database, so it changes nothing here.
    public class LocalFileServerDb : TableUpdater<WcfLocalFileServer>
    {
        public LocalFileServerDb(DbConnection connection, bool useService) : base(connection, "LocalFileServers") { }
    }

    public class LocationGenericDb : TableUpdater<WcfLocationGeneric>
    {
        public LocationGenericDb(DbConnection connection, bool useService) : base(connection, "LocationGenerics") { }
    }

    public class ShiftsDb : TableUpdater<WcfShift>
    {
        public ShiftsDb(DbConnection connection, bool useService) : base(connection, "Shifts") { }
    }

    public class CustomTextDb : TableUpdater<WcfCustomText>
    {
        public CustomTextDb(DbConnection connection, bool useService) : base(connection, "CustomText") { }
    }

    public class MaintenanceTypeDb : TableUpdater<WcfMaintenanceType>
    {
        public MaintenanceTypeDb(DbConnection connection, bool useService) : base(connection, "MaintenanceTypes") { }
    }

    /// <summary>
    /// Its rows become ToolDisplayCache.StatusTypes, read once per cache, and each tool display
    /// gets one status entry per row, so new rows appear only in caches built afterwards.
    /// </summary>
    public class StatusTypeDb : TableUpdater<WcfStatusType>
    {
        public StatusTypeDb(DbConnection connection, bool useService) : base(connection, "StatusTypes") { }
    }

    public class CertificationDb : TableUpdater<WcfCertification>
    {
        public CertificationDb(DbConnection connection, bool useService) : base(connection, "Certifications") { }
    }

    public class UnitDb : TableUpdater<WcfUnit>
    {
        public UnitDb(DbConnection connection, bool useService) : base(connection, "Units") { }
    }

    public class VerificationDb : TableUpdater<WcfVerification>
    {
        public VerificationDb(DbConnection connection, bool useService) : base(connection, "Verifications") { }
    }

    /// <summary>
    /// Writes the Locations table that WcfLocationGetter reads by Id.
    /// </summary>
    public class LocationDb : TableUpdater<WcfLocation>
    {
        public LocationDb(DbConnection connection, bool useService) : base(connection, "Locations") { }
    }

    public class GroupDb : TableUpdater<WcfGroup>
    {
        public GroupDb(DbConnection connection, bool useService) : base(connection, "Groups") { }
    }

    public class DefaultToolDb : TableUpdater<WcfDefaultTool>
    {
        public DefaultToolDb(DbConnection connection, bool useService) : base(connection, "DefaultTools") { }
    }

    public class MasterMaintenanceDb : TableUpdater<WcfMasterMaintenance>
    {
        public MasterMaintenanceDb(DbConnection connection, bool useService) : base(connection, "MasterMaintenances") { }
    }

    public class EmployeeDb : TableUpdater<WcfEmployee>
    {
        public EmployeeDb(DbConnection connection, bool useService) : base(connection, "Employees") { }
    }

    public class ReportDb : TableUpdater<WcfReport>
    {
        public ReportDb(DbConnection connection, bool useService) : base(connection, "Reports") { }
    }

    public class PocketsDb : TableUpdater<WcfPocket>
    {
        public PocketsDb(DbConnection connection, bool useService) : base(connection, "Pockets") { }
    }

    public class AuditTypeDb : TableUpdater<WcfAuditType>
    {
        public AuditTypeDb(DbConnection connection, bool useService) : base(connection, "AuditTypes") { }
    }

    /// <summary>
    /// These rows decide which extra Tools columns ToolDisplayGetter selects by ColumnName; the
    /// cache orders them by Id, and the first two feed format placeholders {3} and {4}.
    /// </summary>
    public class UserDefinedFieldDb : TableUpdater<WcfUserDefinedField>
    {
        public UserDefinedFieldDb(DbConnection connection, bool useService) : base(connection, "UserDefinedFields") { }
    }

    public class ToolMaintenanceDb : TableUpdater<WcfToolMaintenance>
    {
        public ToolMaintenanceDb(DbConnection connection, bool useService) : base(connection, "ToolMaintenances") { }
    }

    public class ScheduledReportDb : TableUpdater<WcfScheduledReport>
    {
        public ScheduledReportDb(DbConnection connection, bool useService) : base(connection, "ScheduledReports") { }
    }

    public class ConfigDb : TableUpdater<WcfConfig>
    {
        public ConfigDb(DbConnection connection) : base(connection, "Configs") { }
    }

    public class BatteryDb : TableUpdater<WcfBattery>
    {
        public BatteryDb(DbConnection connection) : base(connection, "Batteries") { }
    }

    /// <summary>
    /// WcfIdRelation is one pair-of-ids record shared by several link tables here, and what FirstId
    /// and SecondId stand for depends on the table.
    /// </summary>
    public class LocationsFavoritesDb : TableUpdater<WcfIdRelation>
    {
        public LocationsFavoritesDb(DbConnection connection) : base(connection, "LocationsFavorites") { }
    }

    public class LocationTreeDb : TableUpdater<WcfLocationClosure>
    {
        public LocationTreeDb(DbConnection connection) : base(connection, "LocationTree") { }
    }

    public class MasterToolsParentChildDb : TableUpdater<WcfMasterToolParentChild>
    {
        public MasterToolsParentChildDb(DbConnection connection) : base(connection, "MasterToolsParentChild") { }
    }

    public class ToolsParentChildDb : TableUpdater<WcfToolsParentChild>
    {
        public ToolsParentChildDb(DbConnection connection) : base(connection, "ToolsParentChild") { }
    }

    /// <summary>
    /// Writes the Devices table that WcfDeviceGetter searches by InventoryLocationId.
    /// </summary>
    public class DeviceDb : TableUpdater<WcfDevice>
    {
        public DeviceDb(DbConnection connection) : base(connection, "Devices") { }
    }

    /// <summary>
    /// ProfileDb reads ProfileId from rows whose OwnerId is the employee and LocationId is the
    /// location; the same record type in GroupsLocationsProfiles holds a group in OwnerId.
    /// </summary>
    public class EmployeeLocationProfilesDb : TableUpdater<WcfProfileToLocation>
    {
        public EmployeeLocationProfilesDb(DbConnection connection) : base(connection, "EmployeeLocationProfiles") { }
    }

    /// <summary>
    /// ProfileDb joins this table with FirstId as the employee and SecondId as the group, so rows
    /// must keep that order for group profiles to grant permissions.
    /// </summary>
    public class EmployeesGroupsDb : TableUpdater<WcfIdRelation>
    {
        public EmployeesGroupsDb(DbConnection connection) : base(connection, "EmployeesGroups") { }
    }

    /// <summary>
    /// ToolDisplayGetter reads these rows by ToolId, and only rows with Quantity above zero count
    /// as issued, so a zero-quantity row leaves a tool shown as not issued.
    /// </summary>
    public class IssuedToolDb : TableUpdater<WcfIssuedTool>
    {
        public IssuedToolDb(DbConnection connection) : base(connection, "IssuedTools") { }
    }

    public class LocationsContactsDb : TableUpdater<WcfIdRelation>
    {
        public LocationsContactsDb(DbConnection connection) : base(connection, "LocationsContacts") { }
    }

    public class GroupsLocationsProfilesDb : TableUpdater<WcfProfileToLocation>
    {
        public GroupsLocationsProfilesDb(DbConnection connection) : base(connection, "GroupsLocationsProfiles") { }
    }

    /// <summary>
    /// ToolDisplayGetter reads these rows by ToolId; a status type with no row here gets a new
    /// record built by ToolStatusDisplay, and ToWcf keeps an existing row's Id in updates.
    /// </summary>
    public class ToolStatusDb : TableUpdater<WcfToolStatus>
    {
        public ToolStatusDb(DbConnection connection) : base(connection, "ToolStatuses") { }
    }

    public class ProfilesGrantingDb : TableUpdater<WcfProfileGranting>
    {
        public ProfilesGrantingDb(DbConnection connection) : base(connection, "ProfilesGranting") { }
    }

    public class PalletsDb : TableUpdater<WcfPallet>
    {
        public PalletsDb(DbConnection connection) : base(connection, "Pallets") { }
    }

    public class AuditTypesLocationsDb : TableUpdater<WcfIdRelation>
    {
        public AuditTypesLocationsDb(DbConnection connection) : base(connection, "AuditTypesLocations") { }
    }

    public class AuditTypesMaintenanceTypesDb : TableUpdater<WcfIdRelation>
    {
        public AuditTypesMaintenanceTypesDb(DbConnection connection) : base(connection, "AuditTypesMaintenanceTypes") { }
    }

    public class AuditTypesStatusTypesDb : TableUpdater<WcfIdRelation>
    {
        public AuditTypesStatusTypesDb(DbConnection connection) : base(connection, "AuditTypesStatusTypes") { }
    }
}
