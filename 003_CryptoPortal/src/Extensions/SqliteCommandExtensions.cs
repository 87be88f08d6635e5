/*
 * Lets a SQLite command run SQL in one call by setting CommandText and CommandType before
 * executing, with plain text as the default type. Each call replaces whatever SQL the command held
 * before, while parameters already added to the command stay attached.
 */
using System.Data;
using System.Data.SQLite;
using System.Threading.Tasks;

namespace CryptoPortal.Extensions
{
    public static class SqliteCommandExtensions
    {
        public static object ExecuteScalar(this SQLiteCommand command, string sqlCode, CommandType commandType = CommandType.Text)
        {
            command.CommandText = sqlCode;
            command.CommandType = commandType;

            return command.ExecuteScalar();
        }

        public static int ExecuteNonQuery(this SQLiteCommand command, string sqlCode, CommandType commandType = CommandType.Text)
        {
            command.CommandText = sqlCode;
            command.CommandType = commandType;

            return command.ExecuteNonQuery();
        }

        public static async Task<int> ExecuteNonQueryAsync(this SQLiteCommand command, string sqlCode, CommandType commandType = CommandType.Text)
        {
            command.CommandText = sqlCode;
            command.CommandType = commandType;

            return await command.ExecuteNonQueryAsync();
        }
    }
}
