/*
 * Builds ToolDisplay objects for the tools matching one condition on the Tools table. Select runs
 * up to five queries with the same condition and parameter values: the tools, their user-defined
 * column values, and, through subqueries on Tools, their master tools, issued records and
 * statuses. It then pairs these in memory by id. One ToolDisplayCache supplies the user-defined
 * fields and status types to every display this getter builds.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using ToolControlDatabase.DisplayClasses;
using ToolControlDatabase.Update;
using ToolControlDatabase.UserDefinedFields;
using ToolControlSystem.Wcf;

namespace ToolControlDatabase.Getters
{
    /// <summary>
    /// Reads tools with their master tool, issued records, statuses and user-defined values.
    /// </summary>
    public class ToolDisplayGetter
    {
        private readonly DbConnection mConnection;
        private readonly ToolDisplayCache mCache;

        /// <summary>
        /// Builds a fresh cache from the database, so parameters, status types and fields are read
        /// once for this getter.
        /// </summary>
        public ToolDisplayGetter(DbConnection connection, UserDefinedFieldCache userDefinedFieldCache)
            : this(connection, new ToolDisplayCache(connection, userDefinedFieldCache), userDefinedFieldCache)
        {
        }

        public ToolDisplayGetter(DbConnection connection, ToolDisplayCache toolDisplayCache, UserDefinedFieldCache userDefinedFieldCache)
        {
            mConnection = connection;
            mCache = toolDisplayCache;
        }

        /// <summary>
        /// The tool with detailed information, or null.
        /// </summary>
        public ToolDisplay GetByPrimaryKey(int id)
        {
            return Select("Id = $p0", true, id).FirstOrDefault();
        }

        public List<ToolDisplay> FilterByLocationId(int locationId, bool showDetailedInformation)
        {
            return Select("LocationId = $p0", showDetailedInformation, locationId);
        }

        /// <summary>
        /// The tool if it is at the location, else null.
        /// </summary>
        public ToolDisplay GetByToolIdAndLocationId(int toolLocationId, int locationId, bool showDetailedInformation)
        {
            return Select("Id = $p0 AND LocationId = $p1", showDetailedInformation, toolLocationId, locationId).FirstOrDefault();
        }

        /// <param name="condition">Condition on the Tools table, its values named $p0, $p1, ...</param>
        private List<ToolDisplay> Select(string condition, bool showDetailedInformation, params object[] values)
        {
            var tools = new TableGetter<WcfTool>(mConnection, "Tools").Select(condition, values);
            ReadUserDefinedValues(tools, condition, values);
            // Each related query repeats the caller's condition inside a subquery, so $p0 and $p1
            // keep meaning the same values as in the Tools query.
            var ofTools = $"ToolId IN (SELECT Id FROM Tools WHERE {condition})";
            var masterTools = new TableGetter<WcfMasterTool>(mConnection, "MasterTools").Select($"Id IN (SELECT MasterToolId FROM Tools WHERE {condition})", values);
            var issuedTools = new TableGetter<WcfIssuedTool>(mConnection, "IssuedTools").Select(ofTools, values);
            var statuses = new TableGetter<WcfToolStatus>(mConnection, "ToolStatuses").Select(ofTools, values);

            // First throws when a tool's MasterToolId has no row in MasterTools, while issued
            // records and statuses may be empty lists.
            return tools.Select(t => new ToolDisplay(mCache, t, masterTools.First(m => m.Id == t.MasterToolId),
                issuedTools.Where(i => i.ToolId == t.Id).ToList(), statuses.Where(s => s.ToolId == t.Id).ToList(), showDetailedInformation)).ToList();
        }

        private void ReadUserDefinedValues(List<WcfTool> tools, string condition, object[] values)
        {
            var fields = mCache.UserDefinedFields;
            // With no fields or no tools the query is skipped and UserDefinedValues is left
            // untouched, which the cache's lookup tolerates when it is null.
            if (fields.Count == 0 || tools.Count == 0)
            {
                return;
            }

            using (var command = mConnection.CreateCommand())
            {
                // Column names are quoted with inner quotes doubled, so a field named A"B is
                // selected as "A""B".
                command.CommandText = $"SELECT Id, {string.Join(", ", fields.Select(f => "\"" + f.ColumnName.Replace("\"", "\"\"") + "\""))} FROM Tools WHERE {condition}";
                for (int i = 0; i < values.Length; i++)
                {
                    TableUpdater<WcfTool>.AddParameter(command, "$p" + i, values[i]);
                }
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Each row is matched back to its tool by the Id in column 0, and the
                        // tool's dictionary is replaced, not merged.
                        var tool = tools.First(t => t.Id == reader.GetInt32(0));
                        tool.UserDefinedValues = new Dictionary<string, string>();
                        for (int i = 0; i < fields.Count; i++)
                        {
                            // Field i sits at column i + 1 because Id comes first; null cells are
                            // left out, so a missing key means the tool has no value.
                            if (!reader.IsDBNull(i + 1))
                            {
                                tool.UserDefinedValues[fields[i].ColumnName] = reader.GetValue(i + 1).ToString();
                            }
                        }
                    }
                }
            }
        }
    }
}
