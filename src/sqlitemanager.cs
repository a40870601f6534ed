using System;
using System.Data;
using System.Data.SQLite;

namespace SQLiteManager
{
    /// <summary>
    /// Wraps one connection, one command and at most one reader at a time; each Init call replaces
    /// all three, so call Close before starting another query or insert.
    /// </summary>
    public class SQLiteManager
    {
        private readonly string connectionString;
        private SQLiteConnection myconnection;
        private SQLiteCommand command;
        private SQLiteDataReader sqReader;

        public SQLiteManager(string dbName, string version)
        {
            // The version text goes into the connection string unchanged.
            this.connectionString = "Data Source=" + dbName + ";Version=" + version + ";";
        }

        /// <summary>
        /// Creates a function for SELECT function.
        /// </summary>
        /// <param name="sql">SQL expression eg "SELECT name from city"</param>
        public void SqReaderInit(string sql)
        {
            try
            {
                this.myconnection = new SQLiteConnection(this.connectionString);
                this.myconnection.Open();
                this.command = new SQLiteCommand(sql, this.myconnection);
                this.sqReader = this.command.ExecuteReader();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void SqInsertInit(string sql)
        {
             try
            {
                this.myconnection = new SQLiteConnection(this.connectionString);
                this.myconnection.Open();
                this.command = new SQLiteCommand(sql, this.myconnection);
                this.command.Prepare();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Creates an parameter to read and then execute
        /// </summary>
        /// <param name="param">parameter name for read eg if we have parameter @example <paramref name="param"/></param>
        /// <param name="value">value for replacing the parameter</param>
        public void sqInsertString(string param, string value)
        {
            // Only the name is passed in; the "@" prefix is added here, so the SQL must use
            // "@name".
            this.command.Parameters.AddWithValue("@" + param, value);
        }

        public void sqInsertInt(string param, int value)
        {
            this.command.Parameters.AddWithValue("@" + param, value);
        }

        public void sqInsertImage(string param, byte[] value)
        {
            // A null image is stored as a single zero byte, so the column never receives NULL from
            // this method.
            if (value == null)
                value = (new byte[]{0});
            // The parameter is declared as Binary with its exact length before the value is set.
            this.command.Parameters.Add("@" + param, System.Data.DbType.Binary, value.Length);
            this.command.Parameters["@" + param].Value = value;
            this.command.Parameters.AddWithValue("@" + param, value);
        }

        /// <summary>
        /// Reads the next line in query
        /// </summary>
        /// <returns>true if line exists</returns>
        public bool ReadNextLine()
        {
            return sqReader.Read();
        }

        public void sqInsertExecute()
        {
            try
            {
                this.command.ExecuteNonQuery();
            }
            catch(Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Read int in row.
        /// </summary>
        /// <param name="field">fieldname eg Select id from table</param>
        /// <returns>id</returns>
        public int ReadInt(string field)
        {
            // Throws if the field is absent or NULL; call only after ReadNextLine returned true.
            return this.sqReader.GetInt32(this.sqReader.GetOrdinal(field));
        }

        /// <summary>
        /// Read string in row.
        /// </summary>
        /// <param name="field">fieldname eg Select name from table</param>
        /// <returns>name</returns>
        public string ReadString(string field)
        {
            try
            {
                // Any failure, including a NULL value or an unknown column, reads as an empty
                // string.
                return this.sqReader.GetString(this.sqReader.GetOrdinal(field));
            }
            catch(Exception)
            {
                return "";
            }
        }

        public byte[] ReadByte(string field)
        {
            try
            {
                // Returns null for a missing column or a value that is not a blob, such as NULL.
                return (byte[]) this.sqReader[field];
            }
            catch(Exception)
            {
                return null;
            }
        }


        public bool ReadBoolean(string field)
        {
            return this.sqReader.GetBoolean(this.sqReader.GetOrdinal(field));
        }

        public void Close()
        {
            if (this.sqReader != null)
            {
                this.sqReader.Close();
            }
            // Close assumes an Init call ran first; otherwise command and connection are null.
            this.command.Dispose();
            this.myconnection.Close();
        }
    }
}
