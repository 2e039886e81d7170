/*
 * Kinds of file a transfer request can name, numbered from 0. Each zipped kind directly follows
 * its plain kind. FileTypesLocator gives the first eight fixed paths and sends the rest to Data
 * files, as .csv when the name ends in Csv.
 */
namespace ToolControlSystem.Enums
{
    public enum FileTypes
    {
        FullPath,
        FullPathZipped,
        Database,
        DatabaseZipped,
        LogsDiagnostics,
        LogsDiagnosticsZipped,
        LogsWinEvent,
        LogsWinEventZipped,
        BdCashStatus,
        DbsAccuDepositBehaviors,
        DbsBatchDatafile,
        DbsCurrencyCountsCsv,
        DbsDepositTransactionCsv,
        DbsExceptionList,
        DbsSealExceptionEvents,
        DsExceptionList
    }
}
