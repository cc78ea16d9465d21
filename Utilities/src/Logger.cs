/*
 * Writes timestamped text entries into a rotating set of .log files kept in a subdirectory named
 * after the log. Construction creates that subdirectory, adopts existing .log files there up to
 * MaximumLogFileCount, creates empty files to fill the set, and makes the smallest file the
 * current one. Each WriteEntry runs under a lock and first checks the current file's size. Once
 * that size reaches MaximumLogFileSize, the file with the oldest last write time is deleted and
 * replaced by a newly named empty file, which becomes current.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Utilities
{
    public class Logger
    {
        private class LogEntry
        {
            public LogEntry(TypeOfLogEntry type, string message)
            {
                this.Type = type;
                this.Message = message;
            }

            private TypeOfLogEntry Type { get; set; }
            private string Message { get; set; }

            public override string ToString()
            {
                // The timestamp is taken when the entry is formatted, which Write does right away,
                // so it is the time of writing. Type prints as the enum member's name.
                return string.Format
                    (
                        "{0} [{1}] {2}",
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                        Type.ToString(),
                        Message
                    );
            }
        }

        public enum TypeOfLogEntry
        {
            Information = 0,
            Warning = 1,
            Error = 2,
            FatalError = 3,
            Debug = 4
        }

        /// <summary>
        /// A member's name becomes LogName, which names both the subdirectory and the file name
        /// prefix.
        /// </summary>
        public enum TypeOfLog
        {
            CommonLog = 0,
            WithSmbLog = 1,
            WithSmbViaVpnLog = 2,
            WithWebDavLog = 3,
        }

        private const int StandardMaximumLogFileCount = 4;
        private const int StandardMaximumLogFileSize = 100000; // Bytes/ 100 KB max file size
        private const string UnderLine = "_";
        private const string LogFileExtension = ".log";

        /// <summary>
        /// Serialises WriteEntry so that the size check, any rotation and the append happen as one
        /// step per entry.
        /// </summary>
        private readonly object _writeLock = new object();
        private int MaximumLogFileCount { get; set; }
        private int MaximumLogFileSize { get; set; }
        private string LogName { get; set; }
        private FileInfo UsedLogFile { get; set; }
        /// <summary>
        /// Holds the files taking part in rotation. Rotation removes the file it clears and appends
        /// its replacement, so the count stays the same.
        /// </summary>
        private List<FileInfo> LogFiles { get; set; }
        private DirectoryInfo DirectoryForLogFiles { get; set; }

        // Public Constructor
        public Logger(string path, string logName, int count, int size)
        {
            DirectoryForLogFiles = new DirectoryInfo(path);
            LogName = logName;
            MaximumLogFileCount = count;
            // For example, size 100 gives a limit of 100000 bytes.
            MaximumLogFileSize = size * 1000; // KB -> Byte
            // SetDirectory must run first, because it repoints DirectoryForLogFiles to the LogName
            // subdirectory that SetUsedFile scans.
            SetDirectory();
            SetUsedFile();
        }
        public Logger(string path, string logName)
        {
            DirectoryForLogFiles = new DirectoryInfo(path);
            LogName = logName;
            MaximumLogFileCount = StandardMaximumLogFileCount;
            MaximumLogFileSize = StandardMaximumLogFileSize / 50; // Byte -> two KB
            SetDirectory();
            SetUsedFile();
        }
        public Logger(string path, TypeOfLog logType)
        {
            DirectoryForLogFiles = new DirectoryInfo(path);
            LogName = logType.ToString();
            MaximumLogFileCount = StandardMaximumLogFileCount;
            // The limit here is 100000 * 10, which is 1000000 bytes.
            MaximumLogFileSize = StandardMaximumLogFileSize * 10;
            SetDirectory();
            SetUsedFile();
        }

        private void SetDirectory()
        {
            // For example, path "C:\Logs" with TypeOfLog.CommonLog gives "C:\Logs\CommonLog".
            // DirectoryInfo.Create also creates any missing parent directories.
            string directoryPath = Path.Combine(DirectoryForLogFiles.FullName, LogName);
            DirectoryForLogFiles = new DirectoryInfo(directoryPath);

            if (!DirectoryForLogFiles.Exists)
            {
                DirectoryForLogFiles.Create();
            }
        }

        private void SetUsedFile()
        {
            // setting the next log file, to use
            LogFiles = new List<FileInfo>();
            FileInfo[] fileInfos = DirectoryForLogFiles.GetFiles();
            if (fileInfos.Length > 0)
            {
                foreach (FileInfo fileInfo in fileInfos)
                {
                    // The comparison is case-sensitive, so files ending in ".LOG" are neither
                    // adopted nor ever rotated.
                    if (fileInfo.Extension == LogFileExtension) // only .log
                    {
                        // Only the first MaximumLogFileCount .log files, in the order GetFiles
                        // returns them, are adopted. Any others stay on disk untouched.
                        if (LogFiles.Count >= MaximumLogFileCount)
                        {
                            break; // stopp sorting (mulitple .log files exist)
                        }
                        else
                        {
                            LogFiles.Add(fileInfo);
                        }
                    }
                }
            }
            if (LogFiles.Count < MaximumLogFileCount)
            {
                for (int i = LogFiles.Count; i < MaximumLogFileCount; i++)
                {
                    LogFiles.Add(CreateFile());
                }
            }
            // On the first call UsedLogFile is still null. Any file is smaller than long.MaxValue,
            // so the first file in the set is taken, and then any smaller one replaces it. Among
            // equal sizes the earliest listed file wins.
            FileInfo findLogFile = UsedLogFile;
            long smallestSize = long.MaxValue;
            foreach (FileInfo logFile in LogFiles)
            {
                CheckFileOfSize(logFile, ref findLogFile, ref smallestSize);
            }
            UsedLogFile = findLogFile;
        }

        public void WriteEntry(TypeOfLogEntry type, string message)
        {
            // The tunnel writes from its worker thread while the program writes from its own.
            lock (_writeLock)
            {
                // The size is checked before appending, so a file can end up one entry past the
                // limit. For example, with a 2000-byte limit and a 1990-byte file, the entry is
                // still written there, and rotation happens on the next call.
                CheckFiles();
                LogEntry entry = new LogEntry(type, message);
                Write(entry);
            }
        }
        /// <summary>
        /// The file is opened in append mode and closed again for each entry, so no handle is held
        /// between writes.
        /// </summary>
        private void Write(LogEntry entry)
        {
            using (StreamWriter writer = UsedLogFile.AppendText())
            {
                writer.Write(entry.ToString() + Environment.NewLine); // with \r\n because of notepad
            }
        }

        private void CheckFiles()
        {
            // FileInfo caches Length and LastWriteTime, so without Refresh the size check would
            // see stale values.
            UsedLogFile.Refresh();
            if (UsedLogFile.Length >= MaximumLogFileSize)
            {
                FileInfo clearFile = UsedLogFile;

                foreach (FileInfo logFile in LogFiles)
                {
                    logFile.Refresh();
                }
                while (LogFiles.Count < MaximumLogFileCount)
                {
                    LogFiles.Add(CreateFile());
                }
                DateTime oldestDate = DateTime.MaxValue;
                // The file with the smallest LastWriteTime is chosen, and ties keep the earlier
                // one. The current file was written last, so another file is normally picked. With
                // a set of one, the current file clears itself.
                foreach (FileInfo logFile in LogFiles)
                {
                    CheckFileOfDate(logFile, ref clearFile, ref oldestDate);
                }
                LogFiles.Remove(clearFile);
                UsedLogFile = ClearFile(clearFile);
                LogFiles.Add(UsedLogFile);
            }
        }

        private void CheckFileOfSize(FileInfo fileInfoToCheck, ref FileInfo fileInfoToSet, ref long smallestSize)
        {
            if (fileInfoToCheck.Length < smallestSize)
            {
                fileInfoToSet = fileInfoToCheck;
                smallestSize = fileInfoToCheck.Length;
            }
        }
        private void CheckFileOfDate(FileInfo fileInfoToCheck, ref FileInfo fileInfoToSet, ref DateTime oldestDate)
        {
            if (fileInfoToCheck.LastWriteTime < oldestDate)
            {
                fileInfoToSet = fileInfoToCheck;
                oldestDate = fileInfoToCheck.LastWriteTime;
            }
        }

        private FileInfo ClearFile(FileInfo fileInfoToClear)
        {
            fileInfoToClear.Delete();
            // The replacement gets a fresh timestamped name in the same directory, so file names
            // show when each file was started.
            fileInfoToClear = new FileInfo(Path.Combine(fileInfoToClear.Directory.FullName, GetNewFileName()));
            FileStream stream = fileInfoToClear.Create();
            stream.Close();
            return fileInfoToClear;
        }
        private FileInfo CreateFile()
        {
            string newPath = Path.Combine(DirectoryForLogFiles.FullName, GetNewFileName());
            // Two names made within the same millisecond are identical, so this loop repeats until
            // the clock gives a name that is not on disk.
            while (File.Exists(newPath))
            {
                newPath = Path.Combine(DirectoryForLogFiles.FullName, GetNewFileName());
            }
            FileInfo fileInfo = new FileInfo(newPath);
            FileStream stream = fileInfo.Create();
            stream.Close();
            return fileInfo;
        }
        private string GetNewFileName()
        {
            // Gives LogName, an underscore, the date and time to the second, an underscore, the
            // millisecond without zero padding, and ".log".
            return LogName + UnderLine + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + UnderLine + DateTime.Now.Millisecond + LogFileExtension;
        }
    }
}
