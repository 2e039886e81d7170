using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Common;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using ToolControlDatabase;
using ToolControlDatabase.UserDefinedFields;
using ToolControlGUI.Shared;
using ToolControlService;
using ToolControlSystem.Enums;

namespace ToolControlGUI
{
    /// <summary>
    /// The start: reads ToolControlGUI.settings (and key=value command-line arguments), creates the database schema,
    /// the event aggregator, the service stand-in and the DisplayManagerInfo, then shows the main window.
    /// </summary>
    public partial class App : Application
    {
        private readonly Queue<Uri> mSoundQueue = new Queue<Uri>();
        private MediaPlayer mPlayer;
        private string mSoundsFolder;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Arguments come after the file's lines, so an argument such as LocationId=5 overrides
            // the file's value for that key, matched case-insensitively.
            foreach (var line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ToolControlGUI.settings")).Concat(e.Args))
            {
                // Splitting at the first '=' keeps any later '=' in the value; lines without '='
                // or starting with '#' are skipped.
                var parts = line.Split('=', 2);
                if (parts.Length == 2 && !line.TrimStart().StartsWith("#"))
                {
                    settings[parts[0].Trim()] = parts[1].Trim();
                }
            }
            // Relative paths resolve against the program folder; a missing key throws.
            string PathSetting(string key) => Path.GetFullPath(settings[key], AppContext.BaseDirectory);

            Log.LogFolder = PathSetting("LogFolder");
            mSoundsFolder = PathSetting("SoundsFolder");
            BaseThreadHelper.SetUIContext(SynchronizationContext.Current);

            // The local database holds the service's records: each start fills it anew through the sync.
            string database = PathSetting("Database");
            // File.Delete does nothing when the file is absent, so a first start works too.
            File.Delete(database);
            var db = new DbConnectionStringBuilder { ["Data Source"] = database };
            DalFactory.CreateSchema(db);
            var events = new EventAggregator();
            var service = new ServiceStandIn(PathSetting("ServiceData"), db, events, PathSetting("FilesFolder"));
            var info = new DisplayManagerInfo(db, events, service, service)
            {
                GuiType = GuiTypes.AdminClient,
                UserDefinedFieldCache = new UserDefinedFieldCache()
            };
            // UIThread delivery keeps the queue and player on one thread; the last argument keeps
            // the handler strongly referenced.
            events.GetEvent<SoundRequestEvent>().Subscribe(OnSoundRequest, ThreadOption.UIThread, true);

            // Going through the Dispatcher lets the shutdown callback be called from any thread.
            var vm = new MainWindowVM(info, int.Parse(settings["LocationId"]), () => Dispatcher.Invoke(() => Shutdown()));
            new MainWindow(vm).Show();
            vm.Start();
        }

        /// <summary>
        /// Logs the text and plays the sounds folder's file named after the sound, if there is one.
        /// </summary>
        private void OnSoundRequest(SoundInfo sound)
        {
            Log.Write($"Sound {sound.Sound}: {sound.Text}");
            // The first file named after the sound with any extension is used, e.g. Alarm matches
            // Alarm.wav; a missing folder or file plays nothing.
            var file = Directory.Exists(mSoundsFolder) ? Directory.GetFiles(mSoundsFolder, sound.Sound + ".*").FirstOrDefault() : null;
            if (file == null)
            {
                return;
            }
            mSoundQueue.Enqueue(new Uri(file));
            // A null player means nothing is playing, so playback starts now; otherwise the
            // running chain reaches this entry.
            if (mPlayer == null)
            {
                PlayNextSound();
            }
        }

        private void PlayNextSound()
        {
            // Clearing first marks the player idle once the queue empties, so the next request
            // restarts playback.
            mPlayer = null;
            if (mSoundQueue.Count == 0)
            {
                return;
            }
            mPlayer = new MediaPlayer();
            mPlayer.MediaEnded += (s, a) => PlayNextSound();
            // A failed file moves on to the next instead of stalling the queue.
            mPlayer.MediaFailed += (s, a) => PlayNextSound();
            mPlayer.Open(mSoundQueue.Dequeue());
            mPlayer.Play();
        }
    }
}
