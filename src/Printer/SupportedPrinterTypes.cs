/*
 * Lists the supported printer kinds: Zebra label, Zebra receipt and generic receipt.
 */
namespace ToolControlGUI.Printer
{
    public enum SupportedPrinterTypes
    {
        Label_Zebra,
        Receipt_Zebra,
        Receipt_Generic,
    }
}
