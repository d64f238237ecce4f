// Stand-in for SQL Server, which cannot run on these machines. It is not SQL Server: it speaks
// SQL Server's wire protocol (TDS 7.4) on 127.0.0.1 to the unchanged System.Data.SqlClient and
// hands each statement to SQLite (Microsoft.Data.Sqlite), translating only the T-SQL that the
// project's own SQL and Entity Framework's SQL use (see Dialect.cs). Any login is accepted;
// there is no encryption, no stored procedure and no second database.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public class TdsServer : IDisposable
    {
        private const int PacketSize = 4096;
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly DateTime SqlEpoch = new DateTime(1900, 1, 1);

        private readonly TcpListener listener;
        private readonly string connectionString;

        /// <summary>
        /// Builds a fresh SQLite database file from the T-SQL schema script and starts listening.
        /// </summary>
        public TdsServer(int port, string schemaFile)
        {
            // Each start deletes the file left by the last run on this port, so data lasts only
            // while this process runs, where SQL Server keeps its databases across restarts.
            string file = Path.Combine(Path.GetTempPath(), "northwind-standin-" + port + ".db");
            foreach (string old in new[] { file, file + "-journal" })
                if (File.Exists(old)) File.Delete(old);
            connectionString = "Data Source=" + file + ";Pooling=False";

            using (SqliteConnection db = Open())
            {
                foreach (string statement in Dialect.Translate(Dialect.Schema(File.ReadAllText(schemaFile))))
                    using (SqliteCommand cmd = new SqliteCommand(statement, db))
                        cmd.ExecuteNonQuery();
            }

            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Stop();
        }

        private SqliteConnection Open()
        {
            SqliteConnection db = new SqliteConnection(connectionString);
            db.Open();
            // A connection blocked by another's write lock waits up to ten seconds and then fails
            // with a SQLite busy error, where SQL Server by default waits for a lock without
            // limit.
            using (SqliteCommand cmd = new SqliteCommand("PRAGMA busy_timeout = 10000", db))
                cmd.ExecuteNonQuery();
            return db;
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }      // listener stopped
            catch (ObjectDisposedException) { }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (SqliteConnection db = Open())
            {
                Session session = new Session(client.GetStream(), db);
                try
                {
                    while (session.Next()) { }
                }
                catch (IOException) { }
                catch (SocketException) { }
            }
        }

        /// <summary>
        /// One client connection: reads request messages and writes the token stream of each reply.
        /// </summary>
        private class Session
        {
            private readonly Stream stream;
            private readonly SqliteConnection db;
            private readonly Tokens reply = new Tokens();
            private long transaction;
            private byte packetId;

            public Session(Stream stream, SqliteConnection db)
            {
                this.stream = stream;
                this.db = db;
            }

            /// <summary>Serves one request; false when the client has gone.</summary>
            public bool Next()
            {
                byte type;
                byte[] data = ReadMessage(out type);
                if (data == null) return false;
                reply.Clear();
                try
                {
                    switch (type)
                    {
                        case 18: PreLogin(); break;
                        case 16: Login(data); break;
                        case 1: Batch(data); break;
                        case 3: Rpc(data); break;
                        case 14: TransactionManager(data); break;
                        // Nothing is cancelled: a connection's requests are served one at a time,
                        // so any earlier request has already been answered, where SQL Server stops
                        // the running batch.
                        case 6: reply.Done(0xFD, 0x20, 0, 0); break; // attention: acknowledge
                        default: throw new NotSupportedException("TDS message type " + type + " is not served by the SQL Server stand-in");
                    }
                }
                catch (Exception ex) when (ex is SqliteException || ex is NotSupportedException)
                {
                    reply.Clear();
                    reply.Error(ex.Message);
                    reply.Done(0xFD, 0x02, 0, 0);
                }
                WriteMessage(reply.ToArray());
                return true;
            }

            private byte[] ReadMessage(out byte type)
            {
                type = 0;
                MemoryStream message = new MemoryStream();
                byte[] header = new byte[8];
                while (true)
                {
                    if (!ReadExactly(header)) return null;
                    type = header[0];
                    byte[] body = new byte[((header[2] << 8) | header[3]) - 8];
                    if (!ReadExactly(body)) return null;
                    message.Write(body, 0, body.Length);
                    if ((header[1] & 0x01) != 0) return message.ToArray();
                }
            }

            private bool ReadExactly(byte[] buffer)
            {
                int read = 0;
                while (read < buffer.Length)
                {
                    int n = stream.Read(buffer, read, buffer.Length - read);
                    if (n == 0) return false;
                    read += n;
                }
                return true;
            }

            private void WriteMessage(byte[] data)
            {
                int offset = 0;
                do
                {
                    int size = Math.Min(PacketSize - 8, data.Length - offset);
                    bool last = offset + size == data.Length;
                    byte[] packet = new byte[size + 8];
                    packet[0] = 4;
                    packet[1] = (byte)(last ? 1 : 0);
                    packet[2] = (byte)((size + 8) >> 8);
                    packet[3] = (byte)(size + 8);
                    packet[6] = ++packetId;
                    Buffer.BlockCopy(data, offset, packet, 8, size);
                    stream.Write(packet, 0, packet.Length);
                    offset += size;
                } while (offset < data.Length);
                stream.Flush();
            }

            private void PreLogin()
            {
                // Options VERSION, ENCRYPTION (2: not supported), INSTOPT, THREADID (empty), MARS.
                byte[][] values = { new byte[] { 10, 50, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
                int offset = values.Length * 5 + 1;
                for (int i = 0; i < values.Length; i++)
                {
                    reply.Byte((byte)i);
                    reply.UInt16BigEndian(offset);
                    reply.UInt16BigEndian(values[i].Length);
                    offset += values[i].Length;
                }
                reply.Byte(0xFF);
                foreach (byte[] value in values) reply.Bytes(value);
            }

            private void Login(byte[] data)
            {
                int databaseOffset = BitConverter.ToUInt16(data, 68), databaseLength = BitConverter.ToUInt16(data, 70);
                string database = databaseLength == 0 ? "master" : Encoding.Unicode.GetString(data, databaseOffset, databaseLength * 2);

                reply.EnvChange(1, Tokens.BVarChar(database), Tokens.BVarChar("master"));
                reply.EnvChange(7, Tokens.BVarByte(Collation), Tokens.BVarByte(new byte[0]));
                // The packet size asked for in the login is ignored and 4096 is reported as both
                // new and old value, where SQL Server agrees to the size the client asks for.
                reply.EnvChange(4, Tokens.BVarChar(PacketSize.ToString()), Tokens.BVarChar(PacketSize.ToString()));

                Tokens ack = new Tokens();
                ack.Byte(1);                                    // interface: SQL
                ack.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 }); // TDS 7.4
                ack.Bytes(Tokens.BVarChar("Microsoft SQL Server"));
                ack.Bytes(new byte[] { 10, 50, 0x06, 0x40 });   // 10.50.1600: EF writes SQL Server 2008 SQL
                reply.Byte(0xAD);
                reply.UInt16(ack.Length);
                reply.Bytes(ack.ToArray());
                reply.Done(0xFD, 0, 0, 0);
            }

            private static int SkipAllHeaders(byte[] data)
            {
                // The leading headers block is skipped by its own length. So the transaction
                // descriptor in it is never read, and statements run in this connection's SQLite
                // transaction whatever transaction the client names.
                return BitConverter.ToInt32(data, 0);
            }

            private void Batch(byte[] data)
            {
                int start = SkipAllHeaders(data);
                string sql = Encoding.Unicode.GetString(data, start, data.Length - start);
                Execute(sql, new Dictionary<string, object>(), false);
            }

            private void Rpc(byte[] data)
            {
                Reader r = new Reader(data, SkipAllHeaders(data));
                int nameLength = r.UInt16();
                bool executeSql = nameLength == 0xFFFF ? r.UInt16() == 10
                    : string.Equals(r.Chars(nameLength), "sp_executesql", StringComparison.OrdinalIgnoreCase);
                if (!executeSql)
                {
                    reply.Error("Stored procedures are not served by the SQL Server stand-in");
                    reply.Done(0xFE, 0x02, 0, 0);
                    return;
                }
                r.UInt16(); // option flags

                string sql = null;
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                for (int index = 0; !r.AtEnd; index++)
                {
                    string name = r.Chars(r.Byte());
                    // Status flags are ignored, so output parameters are never sent back, where
                    // SQL Server returns their values after the call.
                    r.Byte(); // status flags
                    object value = r.Value();
                    // Index 1, sp_executesql's declaration list, is skipped, so values keep the
                    // type they were sent as rather than being converted to the declared types as
                    // SQL Server does.
                    if (index == 0) sql = (string)value;
                    else if (index > 1) parameters[name] = value;
                }
                if (Execute(sql, parameters, true))
                {
                    reply.Byte(0x79);
                    reply.Int32(0);
                    reply.Done(0xFE, 0, 0, 0);
                }
            }

            private void TransactionManager(byte[] data)
            {
                int request = BitConverter.ToUInt16(data, SkipAllHeaders(data));
                if (request == 5) // begin
                {
                    // The request's isolation level and name are not read, and BEGIN IMMEDIATE
                    // locks the whole SQLite database for writing, so other clients' writes wait
                    // until commit or rollback. SQL Server locks only what statements touch and
                    // allows nested transactions, which SQLite rejects.
                    Run("BEGIN IMMEDIATE");
                    reply.EnvChange(8, Tokens.BVarByte(BitConverter.GetBytes(++transaction)), Tokens.BVarByte(new byte[0]));
                }
                else if (request == 7 || request == 8) // commit, rollback
                {
                    Run(request == 7 ? "COMMIT" : "ROLLBACK");
                    reply.EnvChange((byte)(request == 7 ? 9 : 10), Tokens.BVarByte(new byte[0]), Tokens.BVarByte(BitConverter.GetBytes(transaction)));
                }
                else throw new NotSupportedException("Transaction request " + request + " is not served by the SQL Server stand-in");
                reply.Done(0xFD, 0, 0, 0);
            }

            private void Run(string sql)
            {
                using (SqliteCommand cmd = new SqliteCommand(sql, db))
                    cmd.ExecuteNonQuery();
            }

            /// <summary>
            /// Runs each statement of the batch and writes its results and row count; an error ends
            /// the batch with an ERROR token. Returns false after an error.
            /// </summary>
            private bool Execute(string sql, Dictionary<string, object> parameters, bool inProc)
            {
                byte done = inProc ? (byte)0xFF : (byte)0xFD;
                try
                {
                    List<string> statements = Dialect.Translate(sql);
                    for (int s = 0; s < statements.Count; s++)
                    {
                        ushort more = (ushort)(s < statements.Count - 1 || inProc ? 0x01 : 0x00);
                        using (SqliteCommand cmd = new SqliteCommand(statements[s], db))
                        {
                            foreach (KeyValuePair<string, object> p in parameters)
                                cmd.Parameters.AddWithValue(p.Key, ToSqlite(p.Value));
                            using (SqliteDataReader reader = cmd.ExecuteReader())
                            {
                                if (reader.FieldCount > 0)
                                {
                                    int rows = WriteResult(reader);
                                    reply.Done(done, (ushort)(more | 0x10), 0xC1, rows);
                                }
                                else if (reader.RecordsAffected >= 0)
                                    reply.Done(done, (ushort)(more | 0x10), 0xC5, reader.RecordsAffected);
                                else
                                    reply.Done(done, more, 0, 0);
                            }
                        }
                    }
                    if (statements.Count == 0 && !inProc) reply.Done(done, 0, 0, 0);
                    return true;
                }
                catch (SqliteException ex)
                {
                    reply.Error(ex.Message);
                    reply.Done(inProc ? (byte)0xFE : (byte)0xFD, 0x02, 0, 0);
                    return false;
                }
            }

            /// <summary>
            /// Decimals are bound as doubles, losing digits beyond a double's precision that SQL
            /// Server keeps, and DateTime becomes text to the millisecond, dropping the finer ticks
            /// a datetime2 keeps.
            /// </summary>
            private static object ToSqlite(object value)
            {
                switch (value)
                {
                    case null: return DBNull.Value;
                    case bool b: return b ? 1L : 0L;
                    case DateTime d: return d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
                    case decimal m: return (double)m;
                    default: return value;
                }
            }

            /// <summary>Writes COLMETADATA and ROW tokens; returns the number of rows.</summary>
            private int WriteResult(SqliteDataReader reader)
            {
                int count = reader.FieldCount;
                List<object[]> rows = new List<object[]>();
                while (reader.Read())
                {
                    object[] row = new object[count];
                    reader.GetValues(row);
                    rows.Add(row);
                }

                Column[] columns = new Column[count];
                reply.Byte(0x81);
                reply.UInt16(count);
                for (int i = 0; i < count; i++)
                {
                    columns[i] = Column.For(reader.GetDataTypeName(i), rows, i);
                    reply.Int32(0);      // user type
                    reply.UInt16(0x0001); // nullable
                    columns[i].WriteTypeInfo(reply);
                    reply.Bytes(Tokens.BVarChar(reader.GetName(i)));
                }
                foreach (object[] row in rows)
                {
                    reply.Byte(0xD1);
                    for (int i = 0; i < count; i++)
                        columns[i].WriteValue(reply, row[i]);
                }
                return rows.Count;
            }
        }

        /// <summary>
        /// The SQL Server type a result column is sent as: from its declared type in the schema,
        /// or, for an expression (SQLite then names the value's storage class), from its values.
        /// </summary>
        private class Column
        {
            private byte type;
            private byte size;

            public static Column For(string declared, List<object[]> rows, int ordinal)
            {
                string name = declared.ToLowerInvariant();
                if (declared == "INTEGER" || declared == "REAL" || declared == "TEXT" || declared == "BLOB")
                {
                    object sample = null;
                    bool wide = false;
                    foreach (object[] row in rows)
                    {
                        if (row[ordinal] is DBNull) continue;
                        sample = sample ?? row[ordinal];
                        wide |= row[ordinal] is long l && (l < int.MinValue || l > int.MaxValue);
                    }
                    // An expression column's type is guessed from its first non-null value, and a
                    // column whose values are all null goes out as nvarchar, where SQL Server
                    // types it from the expression itself.
                    name = sample is long ? (wide ? "bigint" : "int") : sample is double ? "float" : sample is byte[] ? "image" : "nvarchar";
                }

                if (name == "tinyint") return new Column { type = 0x26, size = 1 };
                if (name == "smallint") return new Column { type = 0x26, size = 2 };
                if (name == "bigint") return new Column { type = 0x26, size = 8 };
                if (name == "int") return new Column { type = 0x26, size = 4 };
                if (name == "bit") return new Column { type = 0x68, size = 1 };
                if (name == "float4") return new Column { type = 0x6D, size = 4 };
                if (name == "float") return new Column { type = 0x6D, size = 8 };
                // Decimal and numeric go out as money with four decimal places, where SQL Server
                // sends their declared precision and scale: 1.23456 is sent as 12346
                // ten-thousandths and read back as 1.2346.
                if (name.Contains("money") || name == "decimal" || name == "numeric") return new Column { type = 0x6E, size = 8 };
                // Any type whose name contains date, such as date or datetime2, is sent as
                // datetime, with the time of day in 1/300-second steps, where SQL Server keeps
                // each type.
                if (name.Contains("date")) return new Column { type = 0x6F, size = 8 };
                if (name == "image" || name.Contains("binary")) return new Column { type = 0xA5 };
                // Everything else, such as nchar(5), goes out as nvarchar(max). SQLite does not
                // pad, so a value shorter than a fixed-length column comes back without the
                // trailing spaces SQL Server adds.
                return new Column { type = 0xE7 };
            }

            public void WriteTypeInfo(Tokens t)
            {
                t.Byte(type);
                if (type == 0xE7 || type == 0xA5)
                {
                    t.UInt16(0xFFFF); // (max): values go as PLP chunks
                    if (type == 0xE7) t.Bytes(Collation);
                }
                else t.Byte(size);
            }

            public void WriteValue(Tokens t, object value)
            {
                if (type == 0xE7 || type == 0xA5)
                {
                    if (value is DBNull) { t.Int64(-1); return; }
                    byte[] bytes = value as byte[] ?? Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                    t.Int64(bytes.Length);
                    if (bytes.Length > 0)
                    {
                        t.Int32(bytes.Length);
                        t.Bytes(bytes);
                    }
                    t.Int32(0);
                    return;
                }
                if (value is DBNull) { t.Byte(0); return; }
                t.Byte(size);
                switch (type)
                {
                    case 0x26:
                        long number = Convert.ToInt64(value, CultureInfo.InvariantCulture);
                        for (int i = 0; i < size; i++) t.Byte((byte)(number >> (8 * i)));
                        break;
                    case 0x68:
                        t.Byte((byte)(Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0 ? 1 : 0));
                        break;
                    case 0x6D:
                        double real = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                        t.Bytes(size == 4 ? BitConverter.GetBytes((float)real) : BitConverter.GetBytes(real));
                        break;
                    case 0x6E:
                        long money = (long)Math.Round(Convert.ToDecimal(value, CultureInfo.InvariantCulture) * 10000m);
                        t.Int32((int)(money >> 32));
                        t.Int32((int)money);
                        break;
                    case 0x6F:
                        DateTime date = DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                        t.Int32((date.Date - SqlEpoch).Days);
                        t.Int32((int)Math.Round((date - date.Date).TotalMilliseconds * 0.3));
                        break;
                }
            }
        }

        /// <summary>Reads the typed parameter values of an RPC request.</summary>
        private class Reader
        {
            private readonly byte[] data;
            private int pos;

            public Reader(byte[] data, int pos)
            {
                this.data = data;
                this.pos = pos;
            }

            public bool AtEnd { get { return pos >= data.Length; } }
            public byte Byte() { return data[pos++]; }
            public int UInt16() { pos += 2; return BitConverter.ToUInt16(data, pos - 2); }
            public byte[] Bytes(int n) { byte[] b = new byte[n]; Buffer.BlockCopy(data, pos, b, 0, n); pos += n; return b; }
            public string Chars(int n) { return Encoding.Unicode.GetString(Bytes(n * 2)); }
            private long Int(int n) { long v = 0; for (int i = 0; i < n; i++) v |= (long)data[pos++] << (8 * i); return v; }

            /// <summary>Reads TYPE_INFO and the value that follows it.</summary>
            public object Value()
            {
                byte type = Byte();
                switch (type)
                {
                    case 0x26: // INTN
                    case 0x68: // BITN
                    case 0x6D: // FLTN
                    case 0x6E: // MONEYN
                    case 0x6F: // DATETIMN
                        {
                            Byte();
                            int n = Byte();
                            if (n == 0) return null;
                            if (type == 0x26) return n == 8 ? Int(8) : n == 4 ? (int)Int(4) : n == 2 ? (short)Int(2) : (object)(byte)Int(1);
                            if (type == 0x68) return Byte() != 0;
                            if (type == 0x6D) return n == 4 ? BitConverter.ToSingle(Bytes(4), 0) : BitConverter.ToDouble(Bytes(8), 0);
                            if (type == 0x6E) return n == 4 ? (int)Int(4) / 10000m : ((long)(int)Int(4) << 32 | (uint)Int(4)) / 10000m;
                            if (n == 4) return SqlEpoch.AddDays(Int(2)).AddMinutes(Int(2));
                            return SqlEpoch.AddDays((int)Int(4)).AddMilliseconds(Math.Round((uint)Int(4) / 0.3));
                        }
                    case 0x6A: // DECIMALN
                    case 0x6C: // NUMERICN
                        {
                            Byte();
                            Byte();
                            int scale = Byte();
                            int n = Byte();
                            if (n == 0) return null;
                            bool positive = Byte() == 1;
                            decimal magnitude = (decimal)new BigInteger(Bytes(n - 1), isUnsigned: true);
                            decimal value = magnitude / (decimal)Math.Pow(10, scale);
                            return positive ? value : -value;
                        }
                    case 0x2A: // DATETIME2N
                        {
                            int scale = Byte();
                            int n = Byte();
                            if (n == 0) return null;
                            long time = Int(n - 3);
                            return new DateTime(1, 1, 1).AddDays(Int(3)).AddTicks(time * (long)Math.Pow(10, 7 - scale));
                        }
                    case 0xE7: // NVARCHAR
                    case 0xA5: // BIGVARBINARY
                        {
                            bool text = type == 0xE7;
                            int max = UInt16();
                            if (text) Bytes(5);
                            byte[] bytes;
                            if (max == 0xFFFF)
                            {
                                if (Int(8) == -1) return null;
                                MemoryStream plp = new MemoryStream();
                                for (int chunk = (int)Int(4); chunk > 0; chunk = (int)Int(4))
                                    plp.Write(Bytes(chunk), 0, chunk);
                                bytes = plp.ToArray();
                            }
                            else
                            {
                                int n = UInt16();
                                if (n == 0xFFFF) return null;
                                bytes = Bytes(n);
                            }
                            return text ? Encoding.Unicode.GetString(bytes) : (object)bytes;
                        }
                    case 0x63: // NTEXT: SqlClient sends a long statement text so
                        {
                            Int(4);
                            Bytes(5);
                            int n = (int)Int(4);
                            return n == -1 ? null : Encoding.Unicode.GetString(Bytes(n));
                        }
                    default:
                        throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not served by the SQL Server stand-in");
                }
            }
        }

        /// <summary>A token stream being written (little-endian).</summary>
        private class Tokens
        {
            private readonly MemoryStream buffer = new MemoryStream();

            public int Length { get { return (int)buffer.Length; } }
            public byte[] ToArray() { return buffer.ToArray(); }
            public void Clear() { buffer.SetLength(0); }
            public void Byte(byte b) { buffer.WriteByte(b); }
            public void Bytes(byte[] b) { buffer.Write(b, 0, b.Length); }
            public void UInt16(int v) { Bytes(BitConverter.GetBytes((ushort)v)); }
            public void UInt16BigEndian(int v) { Byte((byte)(v >> 8)); Byte((byte)v); }
            public void Int32(int v) { Bytes(BitConverter.GetBytes(v)); }
            public void Int64(long v) { Bytes(BitConverter.GetBytes(v)); }

            public static byte[] BVarChar(string s)
            {
                byte[] chars = Encoding.Unicode.GetBytes(s);
                byte[] b = new byte[chars.Length + 1];
                b[0] = (byte)s.Length;
                Buffer.BlockCopy(chars, 0, b, 1, chars.Length);
                return b;
            }

            public static byte[] BVarByte(byte[] value)
            {
                byte[] b = new byte[value.Length + 1];
                b[0] = (byte)value.Length;
                Buffer.BlockCopy(value, 0, b, 1, value.Length);
                return b;
            }

            public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
            {
                Byte(0xE3);
                UInt16(1 + newValue.Length + oldValue.Length);
                Byte(type);
                Bytes(newValue);
                Bytes(oldValue);
            }

            public void Done(byte token, ushort status, ushort command, long rows)
            {
                Byte(token);
                UInt16(status);
                UInt16(command);
                Int64(rows);
            }

            public void Error(string message)
            {
                Tokens e = new Tokens();
                // Every error goes out as number 50000 with SQLite's message, where SQL Server
                // gives each error its own number. So a test of SqlException.Number for a given
                // error, such as a duplicate key, never matches.
                e.Int32(50000);          // number
                e.Byte(1);               // state
                e.Byte(16);              // class
                e.UInt16(message.Length);
                e.Bytes(Encoding.Unicode.GetBytes(message));
                e.Bytes(BVarChar("standin"));
                e.Bytes(BVarChar(""));
                e.Int32(1);              // line
                Byte(0xAA);
                UInt16(e.Length);
                Bytes(e.ToArray());
            }
        }
    }
}
