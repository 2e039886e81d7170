using System;
using System.IO;
using System.Threading;
using Microsoft.Data.Sqlite;
using Microsoft.Practices.Composite.Events;
using ToolControlDatabase;
using ToolControlDatabase.UserDefinedFields;
using ToolControlGUI.ServiceInterface;
using ToolControlService;

namespace ToolControlGUI.Tests
{
    /// <summary>
    /// A temporary folder holding a SQLite database with the schema, a copy of the stand-in's data file and the
    /// stand-in's files; the program's DisplayManagerInfo over them; the database synced through DbSyncer.
    /// </summary>
    public sealed class TestEnvironment : IDisposable
    {
        public TestEnvironment()
        {
            Folder = Path.Combine(Path.GetTempPath(), "ToolControlGUI.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Db = new SqliteConnectionStringBuilder { DataSource = Path.Combine(Folder, "program.db") };
            DalFactory.CreateSchema(Db);
            var dataFile = Path.Combine(Folder, "ServiceData.json");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "ServiceData.json"), dataFile);
            Events = new EventAggregator();
            Service = new ServiceStandIn(dataFile, Db, Events, Folder);
            Info = new DisplayManagerInfo(Db, Events, Service, Service) { UserDefinedFieldCache = new UserDefinedFieldCache() };
            using (var connection = DalFactory.GetDbConnection(Db))
            {
                connection.Open();
                new DbSyncer(Info).SyncWithService(Service, connection);
            }
        }

        public string Folder { get; }
        public SqliteConnectionStringBuilder Db { get; }
        public EventAggregator Events { get; }
        public ServiceStandIn Service { get; }
        public DisplayManagerInfo Info { get; }

        /// <summary>
        /// Polls until the value is there; overlays and update events work on background threads.
        /// </summary>
        public static T WaitFor<T>(Func<T> get)
        {
            for (int i = 0; i < 200; i++)
            {
                try
                {
                    T value = get();
                    if (!Equals(value, default(T)))
                    {
                        return value;
                    }
                }
                catch (InvalidOperationException)
                {
                    // overlay stack changed while read
                }
                Thread.Sleep(50);
            }
            throw new TimeoutException();
        }

        public void Dispose()
        {
            SqliteConnection.ClearAllPools();
            Directory.Delete(Folder, true);
        }
    }
}
