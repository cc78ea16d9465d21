using System;
using System.Resources;

namespace TrayApplication.Synchronization
{
    /// <summary>
    /// Runs the synchronization with the engine found on this computer: cwRsync beside the
    /// program, else robocopy, else none.
    /// </summary>
    public class Synchronizer
    {
        public enum ErrorCodes
        {
            OK = 0,
            SYNCHRONIZATION_ALREADY_ACTIVE,
            SYNCHRONIZATION_TIME_NOT_REACHED,
            ERROR_SYNC_ENGINE_NOT_AVAILABLE,
            ERROR_DIRECTORY_NOT_SET,
            ERROR_SERVER_NOT_CONFIGURED,
            ERROR_UNKNOWN
        }

        private readonly CwRsync _cwRsync;
        private readonly Robocopy _robocopy;

        public Synchronizer(AlmeliaRegistry registry, ResourceManager resourceManager)
        {
            Registry = registry;
            if (CwRsync.IsAvailable())
            {
                _cwRsync = new CwRsync();
            }
            else if (Robocopy.IsAvailable())
            {
                _robocopy = new Robocopy();
            }
        }

        /// <summary>
        /// The registry of the last run, with its timer values.
        /// </summary>
        public AlmeliaRegistry Registry { get; private set; }

        public void Initialize()
        {
            if (_cwRsync != null)
            {
                CwRsync.Initialize(Registry);
            }
            else if (_robocopy != null)
            {
                Robocopy.Initialize(Registry);
            }
        }

        /// <summary>
        /// Starts a synchronization of the configured folders. After a successful start the start
        /// time is stored and a reversed direction goes back to normal for the next run.
        /// </summary>
        public ErrorCodes Synchronize(AlmeliaRegistry registry, string userName, string password)
        {
            Registry = registry;
            if (_cwRsync == null && _robocopy == null)
            {
                return ErrorCodes.ERROR_SYNC_ENGINE_NOT_AVAILABLE;
            }
            if (string.IsNullOrEmpty(registry.UserRegistry.SyncSourceDirectory) || string.IsNullOrEmpty(registry.UserRegistry.SyncDestinationDirectory))
            {
                return ErrorCodes.ERROR_DIRECTORY_NOT_SET;
            }

            string result = _cwRsync != null
                ? _cwRsync.Synchronize(registry, userName, password).ToString()
                : _robocopy.Synchronize(registry, userName, password).ToString();
            switch (result)
            {
                case "OK":
                    registry.UserRegistry.SyncLastSuccessfulStart = DateTime.Now;
                    registry.UserRegistry.SyncReverseNextSynchronization = false;
                    registry.Save();
                    return ErrorCodes.OK;
                case "ERROR_PROCESS_ACTIVE":
                    return ErrorCodes.SYNCHRONIZATION_ALREADY_ACTIVE;
                case "ERROR_SERVER_NOT_CONFIGURED":
                    return ErrorCodes.ERROR_SERVER_NOT_CONFIGURED;
                default:
                    return ErrorCodes.ERROR_UNKNOWN;
            }
        }

        /// <summary>
        /// Called every minute: synchronizes once a day, as soon as the set time has passed.
        /// </summary>
        public ErrorCodes TimerTick(AlmeliaRegistry registry, string userName, string password)
        {
            Registry = registry;
            DateTime due = DateTime.Today + registry.UserRegistry.SyncTime;
            if (!registry.UserRegistry.SyncActive || DateTime.Now < due || registry.UserRegistry.SyncLastSuccessfulStart >= due)
            {
                return ErrorCodes.SYNCHRONIZATION_TIME_NOT_REACHED;
            }
            return Synchronize(registry, userName, password);
        }

        public bool IsSynchronizing()
        {
            return _cwRsync != null ? _cwRsync.IsSynchronizing() : _robocopy != null && _robocopy.IsSynchronizing();
        }

        public void StopSynchronization()
        {
            if (_cwRsync != null)
            {
                _cwRsync.StopSynchronization();
            }
            else if (_robocopy != null)
            {
                _robocopy.StopSynchronization();
            }
        }
    }
}
