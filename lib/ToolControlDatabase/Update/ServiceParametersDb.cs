/*
 * Reads and writes the single ServiceParameters row, always addressed as Id 1.
 * ValidateServiceParameters creates an empty row when none exists, UpdateServiceParameters writes
 * a record whose Id is set to 1, and the getters read that row back, using defaults when it is
 * absent.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using ToolControlDatabase.Getters;
using ToolControlSystem.Enums;
using ToolControlSystem.Wcf;

namespace ToolControlDatabase.Update
{
    /// <summary>
    /// The one row of service parameters (Id 1).
    /// </summary>
    public class ServiceParametersDb
    {
        private readonly DbConnection mConnection;

        public ServiceParametersDb(DbConnection connection)
        {
            mConnection = connection;
        }

        /// <summary>
        /// Makes sure the parameters row exists.
        /// </summary>
        public void ValidateServiceParameters()
        {
            using (var command = mConnection.CreateCommand())
            {
                // OR IGNORE makes repeated calls harmless: an existing row keeps its values.
                command.CommandText = "INSERT OR IGNORE INTO ServiceParameters (Id) VALUES (1)";
                command.ExecuteNonQuery();
            }
        }

        public void UpdateServiceParameters(WcfServiceParameters parameters)
        {
            new RowUpdater(mConnection).Add(parameters);
        }

        public WcfServiceParameters GetServiceParameters()
        {
            // Null when the row has not been created yet.
            return new TableGetter<WcfServiceParameters>(mConnection, "ServiceParameters").Select("Id = 1").FirstOrDefault();
        }

        public AuthenticationParams GetAuthenticationParams()
        {
            // Forms is used when there is no row or its mode is null.
            return new AuthenticationParams(GetServiceParameters()?.AuthenticationMode ?? AuthenticationMode.Forms);
        }

        private class RowUpdater : TableUpdater<WcfServiceParameters>
        {
            public RowUpdater(DbConnection connection) : base(connection, "ServiceParameters") { }

            protected override IEnumerable<KeyValuePair<string, object>> ColumnValues(WcfServiceParameters item)
            {
                // Adds an Id column of 1 to the record's columns, so the written row carries Id 1.
                return base.ColumnValues(item).Append(new KeyValuePair<string, object>("Id", 1));
            }
        }
    }

    public class AuthenticationParams
    {
        public AuthenticationParams(AuthenticationMode mode)
        {
            Mode = mode;
        }

        public AuthenticationMode Mode { get; }
    }
}
