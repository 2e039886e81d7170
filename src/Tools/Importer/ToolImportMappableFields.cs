namespace ToolControlGUI.Tools.Importer
{
    /// <summary>
    /// Spreadsheet columns that can be mapped to tool properties; the explicit numbers let each
    /// field be matched by its integer value.
    /// </summary>
    public enum ToolImportMappableFields
    {
        PartNumber = 0,
        CustomerID = 1,
        Tag = 2,
        ParentKey = 3,
        Description = 4,
        Quantity = 5,
        SerialNumber = 6,
        /// <summary>
        /// Based on a property in the Tool class. Long description. Will not be shown to the user if
        /// there is no longer a property set in the Tool class.
        /// </summary>
        UserDefinedField01 = 7,
        /// <summary>
        /// Based on a property in the Tool class. Long description. Will not be shown to the user if
        /// there is no longer a property set in the Tool class.
        /// </summary>
        UserDefinedField02 = 8,
        /// <summary>
        /// Home location of the tool as well as where it will originally show up.
        /// </summary>
        Location = 9,
        /// <summary>
        /// Values from 10 onward come after the original fields, so existing numbers must never be
        /// reordered.
        /// </summary>
        IssueBehavior = 10,
        ParentReference = 11,
        Units = 12,
    }
}
