/*
 * Names the file categories a picker can request, including legacy import data.
 */
namespace ToolControlGUI.Shared.FileManagement
{
    public enum FilePickerTypes
    {
        All,
        Image,
        Spreadsheet,
        License,
        SoftwareUpdate,
        Diagnostics,
        FoamFile,
        LegacyDeviceImportData,
        LegacyServiceImportData,
    }
}
