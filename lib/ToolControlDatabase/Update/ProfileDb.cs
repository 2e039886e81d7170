using System;
using System.Data.Common;
using System.Linq;
using ToolControlDatabase.Getters;
using ToolControlSystem.Enums;
using ToolControlSystem.Wcf;

namespace ToolControlDatabase.Update
{
    public class ProfileDb : TableUpdater<WcfProfile>
    {
        public ProfileDb(DbConnection connection, bool useService = false) : base(connection, "Profiles") { }

        /// <summary>
        /// One flag per Permissions value (indexed by its number): set when a profile the employee holds at the
        /// location, directly or through one of its groups, grants it.
        /// </summary>
        public bool[] GetEmployeeCombinedPermissions(int employeeId, int locationId)
        {
            var result = new bool[Enum.GetValues(typeof(Permissions)).Cast<int>().Max() + 1];
            var profiles = new TableGetter<WcfProfile>(mConnection, "Profiles").Select(
                "Id IN (SELECT ProfileId FROM EmployeeLocationProfiles WHERE OwnerId = $p0 AND LocationId = $p1)"
                + " OR Id IN (SELECT g.ProfileId FROM GroupsLocationsProfiles g JOIN EmployeesGroups e ON e.SecondId = g.OwnerId"
                + " WHERE e.FirstId = $p0 AND g.LocationId = $p1)",
                employeeId, locationId);
            foreach (var permission in profiles.Where(p => p.GrantedPermissions != null).SelectMany(p => p.GrantedPermissions))
            {
                result[(int)permission] = true;
            }
            return result;
        }
    }
}
