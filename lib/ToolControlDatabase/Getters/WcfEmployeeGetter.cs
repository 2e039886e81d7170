using System.Data.Common;
using System.Linq;
using ToolControlSystem.Wcf;

namespace ToolControlDatabase.Getters
{
    public class WcfEmployeeGetter : TableGetter<WcfEmployee>
    {
        public WcfEmployeeGetter(DbConnection connection) : base(connection, "Employees") { }

        /// <summary>The employee with this user name (any case), or null.</summary>
        public WcfEmployee GetByUserName(string userName)
        {
            return Select("UserName = $p0 COLLATE NOCASE", userName).FirstOrDefault();
        }
    }
}
