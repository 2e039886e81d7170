/*
 * Reads rows of the Devices table and finds the device with a given inventory location id,
 * returning null when none matches.
 */
using System.Data.Common;
using System.Linq;
using ToolControlSystem.Wcf;

namespace ToolControlDatabase.Getters
{
    public class WcfDeviceGetter : TableGetter<WcfDevice>
    {
        public WcfDeviceGetter(DbConnection connection) : base(connection, "Devices") { }

        public WcfDevice GetByInventoryLocationId(int inventoryLocationId)
        {
            return Select("InventoryLocationId = $p0", inventoryLocationId).FirstOrDefault();
        }
    }
}
