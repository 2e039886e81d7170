/*
 * Declares spreadsheet import: Fields lists mappable targets, and Import reads a DataTable from a
 * starting row with column mappings, then invokes the callback; condition locations cover header
 * commands.
 */
using ToolControlSystem.DisplayClasses;
using ToolControlSystem.Enums;
using System;
using System.Collections.Generic;
using System.Data;

namespace ToolControlGUI.Shared.Importers
{
    public interface ISpreadsheetImporter
    {
        List<NameId> Fields { get; }
     
        void Import(DataTable table, int startingRow, NameId[] mappedColumns, Action callback);

        ConditionLocations SelectHeaderRowCommandLocation { get; }
        ConditionLocations HeaderChoiceChangeCommandLocation { get; }
    }
}
