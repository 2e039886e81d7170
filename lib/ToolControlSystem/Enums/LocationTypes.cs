/*
 * Location kinds numbered from 0 in declared order, from Site at 0 to IaidReader at 8.
 */
namespace ToolControlSystem.Enums
{
    public enum LocationTypes
    {
        Site,
        InventoryContainer,
        BillDispenser,
        QuarterDispenser,
        ChangeMachineStorage,
        DepositStorage,
        DepositBoxStorage,
        Pinpad,
        IaidReader
    }
}
