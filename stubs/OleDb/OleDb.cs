// Stand-in for the Jet OLE DB provider (Microsoft.Jet.OLEDB.4.0) that Friends.dat is opened with.
// Mono's System.Data.OleDb throws "OleDb is not implemented", so the project file compiles these
// types into the program where Mono runs it; they hand every call on to SQLite (Mono.Data.Sqlite).
// Only the members that the program calls are here. They keep Jet's ways that the program relies
// on: "Data Source" names an existing file relative to the working directory, parameters bind by
// position, #...# date literals are dates, and dates are kept to the second.
// The Jet database password in the connection string is not checked: SQLite has none.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public enum OleDbType
    {
        Integer,
        Date,
        VarWChar,
        LongVarWChar,
        VarBinary
    }

    public class OleDbConnection
    {
        internal SqliteConnection Sqlite;
        private readonly string dataSource;

        public OleDbConnection(string connectionString)
        {
            foreach (string part in connectionString.Split(';'))
            {
                string[] pair = part.Split(new[] { '=' }, 2);
                if (pair.Length == 2 && pair[0].Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                {
                    dataSource = pair[1].Trim();
                }
            }
        }

        public void Open()
        {
            // Jet opens an existing file only; SQLite would create an empty one.
            string path = Path.GetFullPath(dataSource ?? "");
            if (!File.Exists(path))
            {
                throw new InvalidOperationException("Could not find file '" + path + "'.");
            }
            Sqlite = new SqliteConnection("Data Source=" + path);
            Sqlite.Open();
        }

        public void Close()
        {
            if (Sqlite != null)
            {
                Sqlite.Close();
            }
        }
    }

    public class OleDbParameter
    {
        internal string Name;
        public object Value { get; set; }
    }

    public class OleDbParameterCollection
    {
        internal readonly List<OleDbParameter> Items = new List<OleDbParameter>();

        public OleDbParameter Add(string name, OleDbType type)
        {
            OleDbParameter parameter = new OleDbParameter { Name = name };
            Items.Add(parameter);
            return parameter;
        }

        public OleDbParameter Add(string name, OleDbType type, int size)
        {
            return Add(name, type);
        }

        public OleDbParameter this[string name]
        {
            get { return Items.Find(p => p.Name == name); }
        }
    }

    public class OleDbCommand
    {
        private static readonly Regex Placeholder = new Regex(@"#[^#]*#|@\w+");
        private readonly OleDbConnection connection;

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            CommandText = commandText;
            this.connection = connection;
            Parameters = new OleDbParameterCollection();
        }

        public string CommandText { get; set; }

        public OleDbParameterCollection Parameters { get; private set; }

        public int ExecuteNonQuery()
        {
            return ToSqlite().ExecuteNonQuery();
        }

        public OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(ToSqlite().ExecuteReader());
        }

        /// <summary>
        /// Each @name takes the next parameter in the order they were added, as OleDb binds
        /// them; each #...# literal becomes a date parameter.
        /// </summary>
        private SqliteCommand ToSqlite()
        {
            SqliteCommand command = connection.Sqlite.CreateCommand();
            int next = 0;
            command.CommandText = Placeholder.Replace(CommandText, m =>
            {
                string name = "@p" + command.Parameters.Count;
                object value;
                if (m.Value.StartsWith("#"))
                {
                    value = DateTime.Parse(m.Value.Trim('#'));
                }
                else
                {
                    OleDbParameter parameter = Parameters.Items[next++];
                    value = parameter.Value;
                }
                if (value is DateTime)
                {
                    value = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
                }
                command.Parameters.AddWithValue(name, value == DBNull.Value ? null : value);
                return name;
            });
            return command;
        }
    }

    /// <summary>
    /// Reads its rows at once, so the program may write through the same connection while it
    /// walks them, as it does under Jet.
    /// </summary>
    public class OleDbDataReader
    {
        internal readonly List<string> Names = new List<string>();
        internal readonly List<object[]> Rows = new List<object[]>();
        private int position = -1;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                Names.Add(reader.GetName(i));
            }
            while (reader.Read())
            {
                object[] values = new object[reader.FieldCount];
                reader.GetValues(values);
                Rows.Add(values);
            }
            reader.Close();
        }

        public bool Read()
        {
            return ++position < Rows.Count;
        }

        public object this[string name]
        {
            get { return Rows[position][Names.FindIndex(n => n.Equals(name, StringComparison.OrdinalIgnoreCase))]; }
        }

        public void Close()
        {
        }
    }

    public class OleDbDataAdapter
    {
        public OleDbDataAdapter(string selectCommandText, OleDbConnection connection)
        {
            SelectCommand = new OleDbCommand(selectCommandText, connection);
        }

        public OleDbCommand SelectCommand { get; private set; }

        public int Fill(DataSet dataSet, string srcTable)
        {
            OleDbDataReader reader = SelectCommand.ExecuteReader();
            DataTable table = dataSet.Tables.Add(srcTable);
            foreach (string name in reader.Names)
            {
                // A join repeats column names; the first keeps the name, as reader[name] reads it.
                table.Columns.Add(table.Columns.Contains(name) ? name + table.Columns.Count : name, typeof(object));
            }
            foreach (object[] values in reader.Rows)
            {
                table.Rows.Add(values);
            }
            return reader.Rows.Count;
        }
    }
}
