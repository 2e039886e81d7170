using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using ToolControlDatabase.Getters;
using ToolControlDatabase.Update;
using ToolControlDatabase.UserDefinedFields;
using ToolControlSystem.LocalizedText;
using ToolControlSystem.Wcf;

namespace ToolControlDatabase.DisplayClasses
{
    /// <summary>
    /// What tool displays are built from, read once: the service parameters' titles and formats, the status types
    /// and the user-defined fields. Format placeholders: {0} part number, {1} description, {2} serial number,
    /// {3} and {4} the first two user-defined fields.
    /// </summary>
    public class ToolDisplayCache
    {
        public ToolDisplayCache(DbConnection connection, UserDefinedFieldCache userDefinedFieldCache)
        {
            var parameters = new ServiceParametersDb(connection).GetServiceParameters() ?? new WcfServiceParameters();
            UserDefinedFieldTitle01 = parameters.UserDefinedFieldTitleTool01;
            UserDefinedFieldTitle02 = parameters.UserDefinedFieldTitleTool02;
            PrimaryStringFormat = parameters.ToolDisplayFormattingPrimary;
            DetailsStringFormat = parameters.ToolDisplayFormattingDetails;
            StatusTypes = new TableGetter<WcfStatusType>(connection, "StatusTypes").Select(null);
            UserDefinedFields = (userDefinedFieldCache ?? new UserDefinedFieldCache()).GetAllUserDefinedFields(connection).OrderBy(f => f.Id).ToList();
            if (!string.IsNullOrEmpty(PrimaryStringFormat))
            {
                PrimaryHeaderGetter = () => string.Format(PrimaryStringFormat, GUIStrings.PartNumber, GUIStrings.Description, GUIStrings.SerialNumber,
                    UserDefinedFieldTitle01, UserDefinedFieldTitle02);
            }
        }

        public string UserDefinedFieldTitle01 { get; }
        public string UserDefinedFieldTitle02 { get; }
        public string PrimaryStringFormat { get; }
        public string DetailsStringFormat { get; }

        /// <summary>
        /// Header of the primary column; null when there is no primary format.
        /// </summary>
        public Func<string> PrimaryHeaderGetter { get; }

        public List<WcfStatusType> StatusTypes { get; }

        public List<WcfUserDefinedField> UserDefinedFields { get; }

        /// <summary>
        /// The tool's values in the format; null when the format is empty.
        /// </summary>
        public string Format(string format, ToolDisplay tool)
        {
            if (string.IsNullOrEmpty(format))
            {
                return null;
            }
            return string.Format(format, tool.MasterTool.PartNumber, tool.MasterTool.Description, tool.ToolInfo.SerialNumber,
                UserDefinedValue(tool, 0), UserDefinedValue(tool, 1));
        }

        private string UserDefinedValue(ToolDisplay tool, int fieldIndex)
        {
            string value = null;
            if (fieldIndex < UserDefinedFields.Count)
            {
                tool.ToolInfo.UserDefinedValues?.TryGetValue(UserDefinedFields[fieldIndex].ColumnName, out value);
            }
            return value;
        }
    }
}
