/*
 * Tests the tool database and DbSyncer against the database and service that a TestEnvironment
 * builds. Each database test opens its own connection through Open, reads rows back through the
 * getter and Db classes, and compares them with the rows the environment seeded. The re-sync test
 * checks three things: the status steps DbSyncer reports, the row count, and the user-defined
 * columns. The last two tests use DbSyncer's streaming calls, which take no connection, and check
 * how each behaves with a missing key or a missing fourth DisplayManagerInfo argument.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using ToolControlDatabase;
using ToolControlDatabase.Getters;
using ToolControlDatabase.Update;
using ToolControlGUI.ServiceInterface;
using ToolControlSystem;
using ToolControlSystem.Enums;
using ToolControlSystem.LocalizedText;
using ToolControlSystem.Wcf;
using Xunit;

namespace ToolControlGUI.Tests
{
    public class DbSyncerTests
    {
        /// <summary>
        /// Returns an already opened connection to the environment's database. The caller owns it
        /// and disposes it in its using block.
        /// </summary>
        private static DbConnection Open(TestEnvironment env)
        {
            var connection = DalFactory.GetDbConnection(env.Db);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Runs one SQL statement on an open connection and returns the first column of the first
        /// row as a boxed object. The COUNT queries below are compared with long literals such as
        /// 4L because the count comes back as a 64-bit integer, and an int literal would not be
        /// equal.
        /// </summary>
        private static object Scalar(DbConnection connection, string sql)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                return command.ExecuteScalar();
            }
        }

        [Fact]
        public void SyncWithService_FillsTheDatabaseTheJobsRead()
        {
            using (var env = new TestEnvironment())
            {
                using (var connection = Open(env))
                {
                    // The user name is matched without regard to case, with "$p0" bound to the
                    // string that follows. Single throws if zero rows or more than one row match.
                    Assert.Equal(1, new TableGetter<WcfEmployee>(connection, "Employees").Select("UserName = $p0 COLLATE NOCASE", "JSMITH").Single().Id);
                    Assert.Equal(LocationTypes.BillDispenser, new WcfLocationGetter(connection).GetByPrimaryKey(2).LocationType);
                    Assert.Equal("BD-1001", new WcfDeviceGetter(connection).GetByInventoryLocationId(2).SerialNumber);

                    var tools = new ToolDisplayGetter(connection, env.Info.UserDefinedFieldCache);
                    var wrench = tools.GetByPrimaryKey(1);
                    Assert.Equal(IssueBehavior.Calibrated, wrench.MasterTool.IssueBehavior);
                    Assert.Equal("A3", wrench.ToolInfo.UserDefinedValues["UserDefined01"]);
                    // Tool 1 must be issued to employee 2. Tool 2 below is alerted but not issued,
                    // so the two flags are checked apart.
                    Assert.True(wrench.IsIssuedForEmployee(2));
                    Assert.True(tools.GetByPrimaryKey(2).IsStatusAlerted);
                    Assert.False(tools.GetByPrimaryKey(2).IsIssued);

                    var parameters = new ServiceParametersDb(connection);
                    Assert.Equal("Shelf", parameters.GetServiceParameters().UserDefinedFieldTitleTool01);
                    Assert.Equal(AuthenticationMode.Forms, parameters.GetAuthenticationParams().Mode);

                    // The order matters: the cache must list UserDefined01 before UserDefined02.
                    Assert.Equal(new[] { "UserDefined01", "UserDefined02" },
                        env.Info.UserDefinedFieldCache.GetAllUserDefinedFields(connection).Select(f => f.ColumnName));
                    // Group 1 must have exactly one notification, and its email events must come
                    // in this order.
                    Assert.Equal(new[] { ToolStatuses.Overdue, ToolStatuses.Damaged },
                        new NotificationsDb(connection, false).GetForGroup(1).Single().EmailEvents);
                }
            }
        }

        [Fact]
        public void SyncWithService_AgainReplacesRowsAndKeepsUserDefinedColumns()
        {
            using (var env = new TestEnvironment())
            {
                using (var connection = Open(env))
                {
                    var steps = new List<string>();
                    var syncer = new DbSyncer(env.Info);
                    // Each status text the syncer raises during the run is collected, so the test
                    // can look for the user-defined fields step.
                    syncer.StatusUpdated += steps.Add;
                    syncer.SyncWithService(env.Service, connection);

                    // A step text is built as the synchronization title, a colon and a space, then
                    // the step name.
                    Assert.Contains(GUIStrings.Synchronization + ": " + GUIStrings.UserDefinedFields, steps);
                    // After a second sync the Tools table still holds 4 rows, which shows the old
                    // rows were replaced rather than appended.
                    Assert.Equal(4L, Scalar(connection, "SELECT COUNT(*) FROM Tools"));
                    Assert.Equal(2L, Scalar(connection, "SELECT COUNT(*) FROM pragma_table_info('Tools') WHERE name LIKE 'UserDefined%'"));
                }
            }
        }

        [Fact]
        public void GetEmployeeCombinedPermissions_ComesFromTheEmployeesGroupProfilesAtTheLocation()
        {
            using (var env = new TestEnvironment())
            {
                using (var connection = Open(env))
                {
                    var profiles = new ProfileDb(connection);
                    // The result is a flag array indexed by the int value of a Permissions member.
                    // Only the pair (1, 1) grants DiagnosticsServiceLogs, so changing either
                    // argument alone loses it.
                    Assert.True(profiles.GetEmployeeCombinedPermissions(1, 1)[(int)Permissions.DiagnosticsServiceLogs]);
                    Assert.False(profiles.GetEmployeeCombinedPermissions(1, 2)[(int)Permissions.DiagnosticsServiceLogs]);
                    Assert.False(profiles.GetEmployeeCombinedPermissions(2, 1)[(int)Permissions.DiagnosticsServiceLogs]);
                }
            }
        }

        [Fact]
        public void StreamItem_ReturnsTheKeyedRecordOrNullForAnUnknownKey()
        {
            using (var env = new TestEnvironment())
            {
                var syncer = new DbSyncer(env.Info);
                Assert.Equal("TW-100", syncer.StreamItem<WcfToolDisplay>(1).MasterTool.PartNumber);
                // An unknown key gives null rather than an exception.
                Assert.Null(syncer.StreamItem<WcfToolDisplay>(99));
            }
        }

        [Fact]
        public void StreamItems_WithoutStreamInterface_ThrowsServiceConnectionRequired()
        {
            using (var env = new TestEnvironment())
            {
                // The fourth DisplayManagerInfo argument is null, while the database, events and
                // service come from the environment. StreamItems then throws, with the details
                // text telling the user that a service connection is required.
                var syncer = new DbSyncer(new DisplayManagerInfo(env.Db, env.Events, env.Service, null));
                var e = Assert.Throws<ToolControlException>(() => syncer.StreamItems<WcfToolDisplay>());
                Assert.Equal(GUIStrings.ServiceConnectionRequired, e.Condition.Details);
            }
        }
    }
}
