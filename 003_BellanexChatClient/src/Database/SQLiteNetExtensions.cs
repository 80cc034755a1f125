using System;
using System.Globalization;
using System.Linq.Expressions;
using SQLite;

namespace Bellanex.ChatClient.Database
{
    public static class SQLiteNetExtensions
    {
        /// <summary>The database's PRAGMA user_version (the schema release).</summary>
        public static int GetUserVersion(this SQLiteConnection connection)
        {
            return connection.ExecuteScalar<int>("PRAGMA user_version");
        }

        public static void SetUserVersion(this SQLiteConnection connection, int version)
        {
            // PRAGMA takes no bound parameters; the value is an int written in invariant digits.
            connection.Execute("PRAGMA user_version = " + version.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>Deletes the rows of T's table that match the predicate; returns how many.</summary>
        public static int Delete<T>(this SQLiteConnection connection, Expression<Func<T, bool>> predicate) where T : new()
        {
            return connection.Table<T>().Delete(predicate);
        }
    }
}
