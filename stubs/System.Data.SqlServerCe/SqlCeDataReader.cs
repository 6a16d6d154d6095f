// Stand-in for Microsoft SQL Server Compact 3.5 (System.Data.SqlServerCe), written for this
// project. It hands the work to SQLite through Mono.Data.Sqlite; the .sdf file is a SQLite file.

using System.Collections;
using System.Data.Common;
using System.Globalization;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Rows from SQLite, with values converted to the types asked for: SQLite knows a column's
    /// declared type only for plain columns, so computed ones come back as long, double, text or
    /// blob. GUIDs are stored as 16-byte blobs (Mono.Data.Sqlite's default for Guid parameters).
    /// </summary>
    public sealed class SqlCeDataReader : DbDataReader
    {
        private readonly SqliteDataReader inner;
        private readonly Type[] types;

        internal SqlCeDataReader(SqliteDataReader inner, Type[] types)
        {
            this.inner = inner;
            this.types = types;
        }

        public override int Depth => inner.Depth;
        public override int FieldCount => inner.FieldCount;
        public override bool HasRows => inner.HasRows;
        public override bool IsClosed => inner.IsClosed;
        public override int RecordsAffected => inner.RecordsAffected;
        public override object this[int ordinal] => GetValue(ordinal);
        public override object this[string name] => GetValue(GetOrdinal(name));

        public override bool Read()
        {
            try
            {
                return inner.Read();
            }
            catch (Exception ex)
            {
                throw SqlCeException.From(ex);
            }
        }

        public override bool NextResult()
        {
            try
            {
                return inner.NextResult();
            }
            catch (Exception ex)
            {
                throw SqlCeException.From(ex);
            }
        }

        public override void Close()
        {
            inner.Close();
        }

        public override string GetName(int ordinal) => inner.GetName(ordinal);
        public override int GetOrdinal(string name) => inner.GetOrdinal(name);
        public override string GetDataTypeName(int ordinal) => inner.GetDataTypeName(ordinal);
        public override DataTable GetSchemaTable() => inner.GetSchemaTable();
        public override IEnumerator GetEnumerator() => new DbEnumerator(this);

        public override Type GetFieldType(int ordinal) => TypeOf(ordinal) ?? inner.GetFieldType(ordinal);

        public override bool IsDBNull(int ordinal) => inner.IsDBNull(ordinal);

        public override object GetValue(int ordinal)
        {
            object value = inner.GetValue(ordinal);
            Type type = TypeOf(ordinal);
            return type == null ? value : Convert(value, type);
        }

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < count; i++)
                values[i] = GetValue(i);
            return count;
        }

        public override bool GetBoolean(int ordinal) => Get<bool>(ordinal);
        public override byte GetByte(int ordinal) => Get<byte>(ordinal);
        public override char GetChar(int ordinal) => Get<char>(ordinal);
        public override DateTime GetDateTime(int ordinal) => Get<DateTime>(ordinal);
        public override decimal GetDecimal(int ordinal) => Get<decimal>(ordinal);
        public override double GetDouble(int ordinal) => Get<double>(ordinal);
        public override float GetFloat(int ordinal) => Get<float>(ordinal);
        public override Guid GetGuid(int ordinal) => Get<Guid>(ordinal);
        public override short GetInt16(int ordinal) => Get<short>(ordinal);
        public override int GetInt32(int ordinal) => Get<int>(ordinal);
        public override long GetInt64(int ordinal) => Get<long>(ordinal);
        public override string GetString(int ordinal) => Get<string>(ordinal);

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            return inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            return inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        private Type TypeOf(int ordinal) => types != null && ordinal < types.Length ? types[ordinal] : null;

        /// <summary>
        /// Get&lt;T&gt; converts whatever SQLite holds to T through Convert below. So GetInt32 on a
        /// value stored as long, or GetString on a number, succeeds here, while SQL CE's reader
        /// throws InvalidCastException when the column is not of the asked type.
        /// </summary>
        private T Get<T>(int ordinal)
        {
            return (T)Convert(inner.GetValue(ordinal), typeof(T));
        }

        internal static object Convert(object value, Type type)
        {
            if (value == null || value is DBNull || type.IsInstanceOfType(value))
                return value;
            if (type == typeof(Guid))
                return value is byte[] bytes ? new Guid(bytes) : new Guid(value.ToString());
            if (type == typeof(DateTime))
                return DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture);
            if (type == typeof(bool) && value is string text)
                return SqliteConvert.ToBoolean(text);
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
