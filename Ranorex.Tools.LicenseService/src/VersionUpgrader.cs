/*
 * Brings an existing SQLite lease-log database up to the current schema. It checks whether the
 * version table exists, and if it is absent it runs the single 3.3.0 to 3.3.1 step.
 */
using System;
using Microsoft.Data.Sqlite;
using System.Data.Common;

namespace Ranorex.Tools.LicenseService
{
    internal static class VersionUpgrader
    {
        internal static void Upgrade(SqliteConnection conn)
        {
            if (CurrentIs330(conn))
            {
                UpgradeFrom330To331(conn);
            }
        }

        private static bool CurrentIs330(SqliteConnection conn)
        {
            using (var cmd = new SqliteCommand("SELECT name FROM sqlite_master WHERE type='table' AND name=@name", conn))
            {
                cmd.Parameters.AddWithValue("@name", "LicServerLogVersion");
                using (var reader = cmd.ExecuteReader())
                {
                    // A database with no LicServerLogVersion table is treated as 3.3.0. After the
                    // upgrade has run the table exists, so later calls do nothing.
                    return !reader.Read();
                }
            }
        }

        private static void UpgradeFrom330To331(SqliteConnection conn)
        {
            using (var cmd = new SqliteCommand(@"CREATE TABLE LicServerLogVersion (Version nvarchar (60) NOT NULL)", conn))
            {
                cmd.ExecuteNonQuery();
            }
            using (var cmd = new SqliteCommand(@"INSERT INTO LicServerLogVersion (Version) VALUES('3.3.1')", conn))
            {
                cmd.ExecuteNonQuery();
            }
            // The default of -1 fills in the new column for rows that already exist.
            using (var cmd = new SqliteCommand("ALTER TABLE LeaseLog ADD COLUMN SessionId INTEGER NOT NULL DEFAULT(-1)", conn))
            {
                cmd.ExecuteNonQuery();
            }
        }
    }
}
