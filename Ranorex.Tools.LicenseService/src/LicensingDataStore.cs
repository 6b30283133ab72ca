/*
 * Keeps a lease log in a SQLite file and writes service messages to the Windows event log.
 * Initialize creates or upgrades the database and starts two threads that share one stop event.
 * CreateLeaseLogEntry only queues entries on the caller's thread, and the write thread inserts
 * them in batches. The shrink thread deletes the oldest rows while the file is over the size
 * limit, and a shared lock keeps the two threads apart. Clearing and the CSV or XML dumps throw
 * InvalidOperationException, caught and logged, until Initialize has succeeded; Shutdown clears
 * the active flag and signals the stop event.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Data.Common;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Infralution.Licensing;
using Microsoft.Data.Sqlite;

namespace Ranorex.Tools.LicenseService
{
    /// <summary>
    /// All state is static, so the store exists once per process, and every public member catches
    /// its own exceptions except the two dump starters, which rethrow.
    /// </summary>
    internal static class LicensingDataStore
    {
        /// <summary>
        /// Callers of CreateLeaseLogEntry add to this queue from any thread, and only the write
        /// worker takes from it, so the synchronized wrapper is the only guard it needs.
        /// </summary>
        static readonly Queue logEntriesToWrite = Queue.Synchronized(new Queue());
        /// <summary>
        /// Held by the write and shrink workers for a whole pass, so inserts and size checks with
        /// deletes run one at a time.
        /// </summary>
        static readonly object workerLock = new object();
        /// <summary>
        /// Guards the two flags and the worker fields while Initialize and Shutdown change them.
        /// </summary>
        static readonly object stateLock = new object();
        const string EventSource = "RanorexLicenseManager";
        /// <summary>
        /// Also caps how many queued entries one write pass inserts.
        /// </summary>
        const int FixDbSizeDeleteRowCount = 1000;
        /// <summary>
        /// Fallback limit in megabytes, used only when reading the config value throws.
        /// </summary>
        const int HardCodedMaxDbSize = 512;
        /// <summary>
        /// Set once by InitializeInternal and never cleared, so Initialize after Shutdown returns
        /// at once and starts no new workers.
        /// </summary>
        static bool isInitialized = false;
        /// <summary>
        /// Cleared by Shutdown; both worker loops read it without taking stateLock.
        /// </summary>
        static bool isActive = false;
        static Thread writeLogEntriesWorker = null;
        static Thread shrinkLogWorker = null;
        /// <summary>
        /// Created on initialization and shared by both workers as their wait handle.
        /// </summary>
        static ManualResetEvent shutdownSignal = null;

        /// <summary>
        /// Looked up on every use rather than cached, so it follows whatever logger the licensing
        /// config holds.
        /// </summary>
        private static ILogger logger
        {
            get { return LicensingSystem.Config.Logger; }
        }

        /// <summary>
        /// Every connection gets this string, so all of them open the same file.
        /// </summary>
        private static string ConnectionString
        {
            get { return string.Format("Data Source={0}", DataFilePath); }
        }

        private static string DataPath
        {
            get { return LicenseService.DataStoragePath; }
        }

        private static string DataFilePath
        {
            get { return Path.Combine(DataPath, "LicenseManager.db"); }
        }

        /// <summary>
        /// Read again on every shrink pass. For example, a non-numeric setting such as "abc" throws
        /// a FormatException and falls back to 512.
        /// </summary>
        private static int MaxDbSize
        {
            get
            {
                try
                {
                    // A missing setting yields null, which Convert turns into 0 without throwing,
                    // so the shrink worker then trims whenever the file is at least 1 MB.
                    return Convert.ToInt32(ConfigurationManager.AppSettings["DataStoreMaxSize"]);
                }
                catch (Exception exc)
                {
                    logger.Error(() => "Failed to get maximum database size from config. " + exc);
                    return HardCodedMaxDbSize;
                }
            }
        }

        /// <summary>
        /// Failures are logged and swallowed. isInitialized then stays false, so later log, clear
        /// and dump calls fail inside their own try blocks.
        /// </summary>
        public static void Initialize()
        {
            try
            {
                InitializeInternal();
            }
            catch (Exception exc)
            {
                var errorMessage = "Failed to initialize data store. " + exc;
                logger.Error(errorMessage);
                WriteEventLogError(errorMessage);
            }
        }

        /// <summary>
        /// Returns early when never started or already stopped. Because stateLock is held during
        /// the joins, a concurrent Initialize waits up to four seconds.
        /// </summary>
        public static void Shutdown()
        {
            lock (stateLock)
            {
                if (!isActive)
                {
                    return;
                }

                isActive = false;

                // One Set wakes both workers from their timed waits. The write worker still drains
                // the queue before it exits, and the shrink worker stops at once.
                if (shutdownSignal != null)
                {
                    shutdownSignal.Set();
                }

                if (writeLogEntriesWorker != null)
                {
                    // Waits at most two seconds per worker; a worker still running afterwards is
                    // left alone.
                    writeLogEntriesWorker.Join(2000);
                }

                if (shrinkLogWorker != null)
                {
                    shrinkLogWorker.Join(2000);
                }
            }
        }

        /// <summary>
        /// Builds the entry on the caller's thread and only queues it. Any failure, such as an
        /// uninitialized store or a DNS lookup error, is logged and the entry is dropped.
        /// </summary>
        public static void CreateLeaseLogEntry(string action, Client client, string requestedProduct, LicenseInfo license)
        {
            try
            {
                AssertInitialized();
                string licKey;
                int leasedCount;
                int maxLeases;
                if (license != null)
                {
                    licKey = license.MaskedAuthenticationKey;
                    leasedCount = license.Leases.Count;
                    maxLeases = license.MaxLeases;
                }
                else
                {
                    licKey = "NA";
                    // Without a license, "NA" and -1 counts mark the entry.
                    leasedCount = maxLeases = -1;
                }

                string ipAddress;
                // The literal "localhost" is the only case that takes the DNS path.
                if (client.IpAddress == "localhost")
                {
                    // A local client is logged with the host's IPv4 addresses resolved from its
                    // computer id.
                    ipAddress = GetHostIPAddress(client.ComputerId);
                }
                else
                {
                    // Drops the first seven characters, the ::ffff: prefix; an address shorter
                    // than seven characters throws and the entry is lost.
                    ipAddress = client.IpAddress.Remove(0, 7); // remove mono prefix ::ffff:
                }
                if (string.IsNullOrEmpty(ipAddress))
                {
                    // Falls back to the computer id so the NOT NULL ComputerIp column always gets
                    // a value.
                    ipAddress = client.ComputerId;
                }

                // Id is passed as null; the insert leaves the Id column out, so SQLite assigns it.
                // The timestamp is local time.
                var entry = new LeaseLogEntry(null, action, DateTime.Now, licKey, client.Info.UserName, client.ComputerId, ipAddress, client.SessionId, leasedCount, maxLeases, requestedProduct);
                // Only queues the entry; the write worker stores it later, so the entry is missing
                // from the database until that pass runs.
                logEntriesToWrite.Enqueue(entry);
            }
            catch (Exception exc)
            {
                var errorMessage = "Failed to create lease log entry. " + exc;
                logger.Error(errorMessage);
                WriteEventLogError(errorMessage);
            }
        }

        /// <summary>
        /// Runs directly on the caller's thread without workerLock. Entries still in the queue are
        /// written after the delete, and AUTOINCREMENT ids keep counting up from the old maximum.
        /// </summary>
        public static void ClearLeasesLog()
        {
            try
            {
                WriteEventLogInfo("Clearing leases log...");
                AssertInitialized();
                using (var conn = CreateConnection())
                {
                    using (var cmd = new SqliteCommand("DELETE FROM LeaseLog", conn))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception exc)
            {
                var errorMessage = "Failed to clear leases log. " + exc;
                logger.Error(errorMessage);
                WriteEventLogError(errorMessage);
            }
        }

        /// <summary>
        /// Returns once the background worker is started, before the file is written. The "Finished
        /// CSV Log Dump" event entry marks completion.
        /// </summary>
        public static void CreateLeaseCsvDump(String destinationFile, int lastN)
        {
            try
            {
                WriteEventLogInfo("Creating CSV Log Dump...");
                AssertInitialized();
                var bgw = new BackgroundWorker();
                bgw.DoWork += CreateCsvDumpWorker;
                bgw.RunWorkerAsync(new BackgroundWorkerArgs(destinationFile, lastN));
            }
            catch (Exception exc)
            {
                var errorMessage = "Failed to create lease CSV dump. " + exc;
                logger.Error(errorMessage);
                WriteEventLogError(errorMessage);
                // Rethrown so the caller learns that the dump did not start; errors inside the
                // worker are only logged.
                throw;
            }
        }

        /// <summary>
        /// Same flow as the CSV dump, but a different format is passed to the worker.
        /// </summary>
        public static void CreateLeaseXmlDump(String destinationFile, int lastN)
        {
            try
            {
                WriteEventLogInfo("Creating XML Log Dump...");
                AssertInitialized();
                var bgw = new BackgroundWorker();
                bgw.DoWork += CreateXmlDumpWorker;
                bgw.RunWorkerAsync(new BackgroundWorkerArgs(destinationFile, lastN));
            }
            catch (Exception exc)
            {
                var errorMessage = "Failed to create lease XML dump. " + exc;
                logger.Error(errorMessage);
                WriteEventLogError(errorMessage);
                // Rethrown so the caller learns that the dump did not start; errors inside the
                // worker are only logged.
                throw;
            }
        }

        /// <summary>
        /// Never throws, because WriteEventLog catches its own failures.
        /// </summary>
        public static void WriteEventLogError(string message)
        {
            WriteEventLog(message, EventLogEntryType.Error);
        }

        public static void WriteEventLogInfo(string message)
        {
            WriteEventLog(message, EventLogEntryType.Information);
        }

        #region privates

        /// <summary>
        /// Bundles the target file and row count into the single argument that RunWorkerAsync
        /// accepts.
        /// </summary>
        private class BackgroundWorkerArgs
        {
            public BackgroundWorkerArgs(string destFile, int lastN)
            {
                DestinationFile = destFile;
                LastN = lastN;
            }

            public String DestinationFile { get; private set; }
            public int LastN { get; private set; }
        }

        /// <summary>
        /// Returns an open connection that the caller owns and must dispose. Microsoft.Data.Sqlite
        /// creates the file on open if it is missing, and CreateDatabase relies on this.
        /// </summary>
        internal static SqliteConnection CreateConnection()
        {
            var conn = new SqliteConnection(ConnectionString);
            conn.Open();
            return conn;
        }

        /// <summary>
        /// Steps run in a fixed order: directory, then database file, then flags, then workers.
        /// </summary>
        private static void InitializeInternal()
        {
            lock (stateLock)
            {
                // Repeated calls do nothing, so workers are started only once.
                if (isInitialized)
                {
                    return;
                }

                // Makes sure the folder exists before SQLite tries to create the file inside it.
                if (!Directory.Exists(DataPath))
                {
                    Directory.CreateDirectory(DataPath);
                }

                // Only a missing file gets the fresh schema. An existing file, even an empty or
                // damaged one, goes to the upgrader.
                if (!File.Exists(DataFilePath))
                {
                    CreateDatabase();
                }
                else
                {
                    using (var conn = CreateConnection())
                    {
                        // An existing file may come from an older version and is upgraded before
                        // the workers use it.
                        VersionUpgrader.Upgrade(conn);
                    }
                }

                // Both flags are set before the threads start. If isActive were still false,
                // ShrinkLogWorker's loop would exit on its first check.
                isInitialized = true;
                isActive = true;

                // Both workers share one event, so a single Set wakes both of them.
                shutdownSignal = new ManualResetEvent(false);
                // StartWorker creates plain foreground threads, so the process does not end while
                // either worker is still running.
                writeLogEntriesWorker = StartWorker(WriteLogEntryWorker, "writeLogEntriesWorker", shutdownSignal);
                shrinkLogWorker = StartWorker(ShrinkLogWorker, "shrinkLogWorker", shutdownSignal);
            }
        }

        /// <summary>
        /// Called only when the file is absent. The connection creates the file and these
        /// statements give it the schema and version row.
        /// </summary>
        private static void CreateDatabase()
        {
            using (var conn = CreateConnection())
            {
                // SessionId has a default of -1 so rows that lack it still satisfy NOT NULL. The
                // column order here is the one SqlRowToLease reads.
                using (var cmd = new SqliteCommand(@"CREATE TABLE LeaseLog (
                        Id INTEGER PRIMARY KEY AUTOINCREMENT,
                        Action NVARCHAR(100) NOT NULL,
                        License NVARCHAR(100) NOT NULL,
                        UserName NVARCHAR(100) NOT NULL,
                        ComputerName NVARCHAR(100) NOT NULL,
                        ComputerIp NVARCHAR(100) NOT NULL,
                        LeasedCount INTEGER NOT NULL,
                        MaxLeases INTEGER NOT NULL,
                        LicenseType NVARCHAR(100) NOT NULL,
                        TimeStamp DATETIME NOT NULL,
                        SessionId INTEGER NOT NULL DEFAULT(-1)
                    )", conn))
                {
                    cmd.ExecuteNonQuery();
                }

                // Holds a single row with the schema version string.
                using (var cmd = new SqliteCommand(@"CREATE TABLE LicServerLogVersion (
                        Version NVARCHAR(60) NOT NULL
                    )", conn))
                {
                    cmd.ExecuteNonQuery();
                }
                // The version string must match what VersionUpgrader writes, so new and upgraded
                // files look the same.
                using (var cmd = new SqliteCommand(@"INSERT INTO LicServerLogVersion (Version) VALUES('3.3.1')", conn))
                {
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Each entry gets its own connection and command. One failing insert is logged and the
        /// batch moves on to the next entry.
        /// </summary>
        private static void WriteLogEntryWorker(object obj)
        {
            var stopEvent = (ManualResetEvent)obj;
            // Keeps running after shutdown until the queue is empty, so queued entries are still
            // written.
            while (isActive || logEntriesToWrite.Count > 0)
            {
                try
                {
                    // Shared with the shrink worker, so inserts and deletes never overlap.
                    lock (workerLock)
                    {
                        // Writes at most 1000 entries per pass, so the lock is released regularly
                        // for the shrink worker.
                        for (var i = 0; logEntriesToWrite.Count > 0 && i < FixDbSizeDeleteRowCount; ++i)
                        {
                            try
                            {
                                using (var conn = CreateConnection())
                                {
                                    // The cast assumes the queue holds only LeaseLogEntry objects,
                                    // which is all CreateLeaseLogEntry adds. Since this thread is
                                    // the only one that dequeues, the Count check just before it
                                    // still holds.
                                    using (var cmd = InsertLeaseCommand((LeaseLogEntry)logEntriesToWrite.Dequeue(), conn))
                                    {
                                        cmd.ExecuteNonQuery();
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                // A failed entry has already been dequeued and is dropped.
                                WriteEventLogError(exc.ToString());
                            }
                        }
                    }

                    // Shutdown ends the wait early; otherwise the next pass starts after 3.5
                    // seconds.
                    stopEvent.WaitOne(3500);
                }
                catch (Exception exc)
                {
                    // Catches anything that escapes a pass and logs it, so the loop and the thread
                    // survive.
                    WriteEventLogError(exc.ToString());
                }
            }
        }

        /// <summary>
        /// Unlike the write worker, this loop stops on the first check after shutdown, even with
        /// work left.
        /// </summary>
        private static void ShrinkLogWorker(object obj)
        {
            var stopEvent = (ManualResetEvent)obj;
            while (isActive)
            {
                try
                {
                    lock (workerLock)
                    {
                        try
                        {
                            // The file length is checked first, and the page-based used size is
                            // queried only if the file is large enough. For example, with a limit
                            // of 512, a 600 MB file with 550 MB in use loses 1000 rows, and the
                            // next check follows about three seconds later.
                            var file = new FileInfo(DataFilePath);
                            // Integer division in decimal megabytes; with a limit of 512, a 512.9
                            // MB file is not trimmed yet.
                            if (file.Length / 1000000 > MaxDbSize && GetUsedDbSize() / 1000000 > MaxDbSize)
                            {
                                using (var conn = CreateConnection())
                                {
                                    // Removes the 1000 oldest rows per pass; the file does not
                                    // shrink on disk, but freed pages are reused, so trimming
                                    // stops once the used size is back under the limit.
                                    using (var cmd = DeleteOldData(FixDbSizeDeleteRowCount, conn))
                                    {
                                        cmd.ExecuteNonQuery();
                                    }
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            logger.Error(() => "Failed to shrink data store. " + exc);
                        }
                    }

                    // Trims at most 1000 rows about every three seconds, so a large excess takes
                    // many passes.
                    stopEvent.WaitOne(3000);
                }
                catch (Exception exc)
                {
                    // Catches failures outside the inner try, such as the wait itself, so the loop
                    // keeps running.
                    WriteEventLogError(exc.ToString());
                }
            }
        }

        /// <summary>
        /// Joins the IPv4 addresses found for the name with " ,". For addresses a and b the builder
        /// holds "a ,b ," and the trim below leaves "a ,b ". Lookup errors propagate to
        /// CreateLeaseLogEntry.
        /// </summary>
        private static string GetHostIPAddress(string hostName)
        {
            var ips = new StringBuilder();
            var addresses = Dns.GetHostEntry(hostName).AddressList;
            foreach (var ip in addresses)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    ips.Append(ip + " ,");
                }
            }
            // An empty builder means no IPv4 address was found.
            if (ips.Length <= 1)
            {
                throw new Exception("No network adapters with an IPv4 address in the system!");
            }
            // Drops only the last character, the comma. The space before it stays.
            ips.Remove(ips.Length - 1, 1);

            return ips.ToString();
        }

        /// <summary>
        /// Parameters are bound by name, so their order does not matter. Id is left out so
        /// AUTOINCREMENT assigns it. The caller disposes the command.
        /// </summary>
        private static SqliteCommand InsertLeaseCommand(LeaseLogEntry l, SqliteConnection conn)
        {
            var cmd = new SqliteCommand
            (   "INSERT INTO LeaseLog" +
                "(Action, TimeStamp, License, UserName, ComputerName, ComputerIp, SessionId, LeasedCount, MaxLeases, LicenseType) VALUES" +
                "(@action, @ts, @lic, @un, @cn, @ip, @sid, @lc, @ml, @lt)", conn);
            cmd.Parameters.AddWithValue("@action", l.Action);
            cmd.Parameters.AddWithValue("@ts", l.TimeStamp);
            cmd.Parameters.AddWithValue("@lic", l.License);
            cmd.Parameters.AddWithValue("@un", l.UserName);
            cmd.Parameters.AddWithValue("@cn", l.ComputerName);
            cmd.Parameters.AddWithValue("@ip", l.IpAddress);
            cmd.Parameters.AddWithValue("@sid", l.SessionId);
            cmd.Parameters.AddWithValue("@lc", l.LeasedCount);
            cmd.Parameters.AddWithValue("@ml", l.MaxLeases);
            cmd.Parameters.AddWithValue("@lt", l.LicenseType);
            return cmd;
        }

        /// <summary>
        /// With AUTOINCREMENT, ids only grow, so the lowest ids are the oldest rows.
        /// </summary>
        private static SqliteCommand DeleteOldData(int howMany, SqliteConnection conn)
        {
            var cmd = new SqliteCommand("DELETE FROM LeaseLog WHERE Id IN (SELECT Id FROM LeaseLog ORDER BY Id LIMIT @count)", conn);
            cmd.Parameters.AddWithValue("@count", howMany);
            return cmd;
        }

        /// <summary>
        /// Counts only pages in use. For example, 150000 pages minus 20000 free at 4096 bytes each
        /// gives 532480000 bytes, which the shrink check reads as 532 MB.
        /// </summary>
        private static long GetUsedDbSize()
        {
            using (var conn = CreateConnection())
            {
                long pageCount, freeCount, pageSize;
                using (var cmd = new SqliteCommand("PRAGMA page_count", conn))
                {
                    pageCount = Convert.ToInt64(cmd.ExecuteScalar());
                }
                using (var cmd = new SqliteCommand("PRAGMA freelist_count", conn))
                {
                    freeCount = Convert.ToInt64(cmd.ExecuteScalar());
                }
                using (var cmd = new SqliteCommand("PRAGMA page_size", conn))
                {
                    pageSize = Convert.ToInt64(cmd.ExecuteScalar());
                }
                // The freelist holds pages freed by deletes, so this size drops after trimming
                // even though the file length does not.
                return (pageCount - freeCount) * pageSize;
            }
        }

        /// <summary>
        /// The caller disposes the returned command.
        /// </summary>
        private static SqliteCommand GetLeasesCommand(int lastN, SqliteConnection conn)
        {
            if (lastN <= 0)
            {
                // Zero or a negative count dumps the whole log in table order.
                return new SqliteCommand("SELECT * FROM LeaseLog", conn);
            }
            // Returns the newest N rows, newest first.
            var cmd = new SqliteCommand("SELECT * FROM LeaseLog ORDER BY Id DESC LIMIT @count", conn);
            // For example, lastN 50 returns the 50 rows with the highest ids, newest first.
            cmd.Parameters.AddWithValue("@count", lastN);
            return cmd;
        }

        /// <summary>
        /// Only checks the init flag, so calls after Shutdown still pass.
        /// </summary>
        private static void AssertInitialized()
        {
            if (!isInitialized)
            {
                throw new InvalidOperationException("The data store is not initialized yet.");
            }
        }

        /// <summary>
        /// The stop event is handed to the thread as its start argument, which the workers cast
        /// back to a ManualResetEvent.
        /// </summary>
        private static Thread StartWorker(ParameterizedThreadStart workerMethod, string workerName, ManualResetEvent shutdownSignal)
        {
            var thread = new Thread(workerMethod) { Name = workerName };
            thread.Start(shutdownSignal);

            return thread;
        }

        /// <summary>
        /// A NULL value in any column would make the typed getter throw. The NOT NULL constraints
        /// keep such values out of the columns.
        /// </summary>
        private static LeaseLogEntry SqlRowToLease(SqliteDataReader row)
        {
            var l = new LeaseLogEntry();
            // Reads by position, so the column order must match the CREATE TABLE statement;
            // SessionId comes last because an upgrade appends it.
            int column = 0;
            l.Id = row.GetInt32(column++);
            l.Action = row.GetString(column++);
            l.License = row.GetString(column++);
            l.UserName = row.GetString(column++);
            l.ComputerName = row.GetString(column++);
            l.IpAddress = row.GetString(column++);
            l.LeasedCount = row.GetInt32(column++);
            l.MaxLeases = row.GetInt32(column++);
            l.LicenseType = row.GetString(column++);
            l.TimeStamp = row.GetDateTime(column++);
            l.SessionId = row.GetInt32(column++);
            return l;
        }

        /// <summary>
        /// Runs on a thread-pool thread through BackgroundWorker. No closing line is passed, so the
        /// file ends after the last row.
        /// </summary>
        private static void CreateCsvDumpWorker(object sender, DoWorkEventArgs e)
        {
            try
            {
                var bgw = (BackgroundWorker)sender;
                var args = (BackgroundWorkerArgs)e.Argument;
                // The header lists the fields in the same order as WriteToFile passes them to the
                // format, with SessionId before LeasedCount.
                WriteToFile(
                    bgw,
                    args, @"Id; Action; License; UserName; ComputerName; ComputerIp; SessionId; LeasedCount; MaxLeases; LicenseType; TimeStamp",
                    null,
                    "{0};{1};{2};{3};{4};{5};{6};{7};{8};{9};{10}");
                WriteEventLogInfo("Finished CSV Log Dump");
            }
            catch (Exception exc)
            {
                var errorMessage = "Failed to create lease CSV dump. " + exc;
                logger.Error(errorMessage);
                WriteEventLogError(errorMessage);
            }
        }

        /// <summary>
        /// The opening and closing tags wrap one self-closing logEntry element per row.
        /// </summary>
        private static void CreateXmlDumpWorker(object sender, DoWorkEventArgs e)
        {
            try
            {
                var bgw = (BackgroundWorker)sender;
                var args = (BackgroundWorkerArgs)e.Argument;
                WriteToFile(
                    bgw,
                    args, "<LeaseLog>", "</LeaseLog>",
                    "    <logEntry id=\"{0}\" action=\"{1}\" license=\"{2}\" userName=\"{3}\" computerName=\"{4}\" ipAddress=\"{5}\" sessionId=\"{6}\" leasesCount=\"{7}\" maxLeases=\"{8}\" licenseType=\"{9}\" timeStamp=\"{10}\" />");
                WriteEventLogInfo("Finished XML Log Dump");
            }
            catch (Exception exc)
            {
                var errorMessage = "Failed to create lease XML dump. " + exc;
                logger.Error(errorMessage);
                WriteEventLogError(errorMessage);
            }
        }

        /// <summary>
        /// Opens the database before the target file. FileMode.Create overwrites any existing file,
        /// and FileShare.Read lets other readers open it while it is written.
        /// </summary>
        private static void WriteToFile(BackgroundWorker bgw, BackgroundWorkerArgs args, string firstLine, string lastLine, string lineFormat)
        {
            using (var conn = CreateConnection())
            {
                using (var cmd = GetLeasesCommand(args.LastN, conn))
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        using (var stream = new FileStream(args.DestinationFile, FileMode.Create, FileAccess.Write, FileShare.Read))
                        {
                            // The writer is never disposed, so the explicit flushes below are what
                            // get its buffered text into the file.
                            var writer = new StreamWriter(stream);
                            if (!string.IsNullOrEmpty(firstLine))
                            {
                                writer.WriteLine(firstLine);
                            }
                            // Stops early if a cancel is requested; the closing line is still
                            // written.
                            while (reader.Read() && !bgw.CancellationPending)
                            {
                                var l = SqlRowToLease(reader);
                                // Values are inserted unescaped, so a delimiter or quote in a
                                // field ends up in the output as it is.
                                writer.WriteLine(string.Format(lineFormat,
                                        l.Id, l.Action, l.License, l.UserName, l.ComputerName, l.IpAddress, l.SessionId, l.LeasedCount, l.MaxLeases, l.LicenseType, l.TimeStamp));
                            }
                            if (!string.IsNullOrEmpty(lastLine))
                            {
                                writer.WriteLine(lastLine);
                            }
                            // Without this flush, text still held in the StreamWriter buffer would
                            // be lost when the stream closes.
                            writer.Flush();
                            stream.Flush();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every failure here, such as missing rights, is caught and only sent to the logger, so
        /// callers in catch blocks never see a second exception.
        /// </summary>
        private static void WriteEventLog(String message, EventLogEntryType eventType)
        {
            try
            {
                if (!EventLog.SourceExists(EventSource))
                {
                    // Creating the source needs administrative rights; if it fails, the message
                    // only goes to the logger.
                    EventLog.CreateEventSource(EventSource, "Application");
                }
                // The source is registered under the Application log when it is first created.
                EventLog.WriteEntry(EventSource, message, eventType);
            }
            catch (Exception exc)
            {
                logger.Error(() => "Failed to write message '" + message + "' to event log. " + exc);
            }
        }
        #endregion
    }
}
