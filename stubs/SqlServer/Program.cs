// Stand-in for SQL Server: a TDS server on 127.0.0.1 over SQLite, one SQLite file per database.
// It speaks the part of TDS that System.Data.SqlClient uses (prelogin, login, SQL batch, RPC sp_executesql,
// results, errors); the given SQL runs as SQLite runs it. Usage: SqlServer <port> <data folder> [init.sql ...]
// (the init files run when a database is new).
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;
using SQLitePCL;

// Each accepted client gets a background thread that reads whole messages, lets one handler write
// tokens into the shared output buffer and sends that buffer as the reply. Unlike SQL Server, it
// runs one batch at a time per connection with no encryption, no credential check and a fixed
// server identity.
var port = int.Parse(args[0]);
var folder = Directory.CreateDirectory(args[1]).FullName;
var initFiles = args.Skip(2).Select(Path.GetFullPath).ToArray();
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"listening on 127.0.0.1:{port}");
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() => new TdsConnection(client.GetStream(), folder, initFiles).Run()) { IsBackground = true }.Start();
}

class TdsConnection(Stream stream, string folder, string[] initFiles)
{
    static readonly object NewDatabaseLock = new();
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    SqliteConnection db;
    readonly MemoryStream output = new();

    public void Run()
    {
        try
        {
            while (ReadMessage(out var type, out var data))
            {
                switch (type)
                {
                    case 0x12: Prelogin(); break;
                    case 0x10: Login(data); break;
                    case 0x01: Execute(Encoding.Unicode.GetString(data, HeadersLength(data), data.Length - HeadersLength(data)), null, false); break;
                    case 0x03: Rpc(data); break;
                    // Any other message type, such as an attention (cancel) message, gets a plain
                    // DONE without the attention flag that SQL Server sets when it acknowledges a
                    // cancel.
                    default: Done(0xFD, 0, 0); break;
                }
                Send(0x04);
            }
        }
        catch (IOException) { }
        finally { db?.Dispose(); stream.Dispose(); }
    }

    // Packets: 8-byte header (type, status, big-endian length, ...); only the status bit 0x01 ends a message.
    bool ReadMessage(out byte type, out byte[] data)
    {
        var message = new MemoryStream();
        var header = new byte[8];
        type = 0;
        while (true)
        {
            if (!ReadExactly(header)) { data = null; return false; }
            type = header[0];
            var body = new byte[BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2)) - 8];
            if (!ReadExactly(body)) { data = null; return false; }
            message.Write(body);
            if ((header[1] & 0x01) != 0) { data = message.ToArray(); return true; }
        }
    }

    bool ReadExactly(byte[] buffer)
    {
        for (int read = 0, n; read < buffer.Length; read += n)
            if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0) return false;
        return true;
    }

    void Send(byte type)
    {
        var data = output.ToArray();
        output.SetLength(0);
        for (int offset = 0, id = 1; offset < data.Length || offset == 0; id++)
        {
            // Packets are at most 4096 bytes including the header, whatever packet size the client
            // asked for at login, where SQL Server uses the negotiated size.
            var size = Math.Min(4088, data.Length - offset);
            var packet = new byte[size + 8];
            packet[0] = type;
            packet[1] = (byte)(offset + size >= data.Length ? 1 : 0);
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)packet.Length);
            packet[6] = (byte)id;
            data.AsSpan(offset, size).CopyTo(packet.AsSpan(8));
            stream.Write(packet);
            offset += size;
            if (size == 0) break;
        }
    }

    static int HeadersLength(byte[] data) => BinaryPrimitives.ReadInt32LittleEndian(data);

    void Prelogin()
    {
        // VERSION, ENCRYPTION (2: not supported), INSTOPT, THREADID, MARS, then their data.
        byte[][] values = { new byte[] { 16, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
        var offset = values.Length * 5 + 1;
        for (var i = 0; i < values.Length; i++)
        {
            output.WriteByte((byte)i);
            U16BE(offset);
            U16BE(values[i].Length);
            offset += values[i].Length;
        }
        output.WriteByte(0xFF);
        foreach (var value in values) output.Write(value);
    }

    void Login(byte[] data)
    {
        // Only the database name is read from the login record, so the user name and password are
        // ignored and any login succeeds; SQL Server rejects bad credentials. A database whose
        // file is missing is created and gets the init files, where SQL Server would fail the
        // login.
        var name = Encoding.Unicode.GetString(data, U16(data, 68), U16(data, 70) * 2);
        var file = Path.Combine(folder, (name.Length == 0 ? "master" : name) + ".db");
        lock (NewDatabaseLock)
        {
            var isNew = !File.Exists(file);
            db = new SqliteConnection("Data Source=" + file);
            db.Open();
            raw.sqlite3_busy_timeout(db.Handle, 10000);
            if (isNew)
                foreach (var init in initFiles)
                {
                    Execute(File.ReadAllText(init), null, false);
                    output.SetLength(0);
                }
        }
        // The reply always claims TDS 7.4 and server version 16 whatever the client requested, and
        // carries only the collation ENVCHANGE, while SQL Server also reports the database,
        // language and packet size.
        output.WriteByte(0xAD);
        var prog = Encoding.Unicode.GetBytes("SqlServer");
        U16(1 + 4 + 1 + prog.Length + 4);
        output.WriteByte(1);
        output.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        output.WriteByte((byte)(prog.Length / 2));
        output.Write(prog);
        output.Write(new byte[] { 16, 0, 0, 0 });
        output.WriteByte(0xE3);
        U16(3 + Collation.Length);
        output.WriteByte(7);
        output.WriteByte((byte)Collation.Length);
        output.Write(Collation);
        output.WriteByte(0);
        Done(0xFD, 0, 0);
    }

    // RPC: only sp_executesql (procedure id 10): @stmt, @params, then the values by name.
    void Rpc(byte[] data)
    {
        // The procedure name or id is skipped unread, so any RPC runs its first parameter as SQL,
        // unlike SQL Server, which calls the named procedure.
        var pos = HeadersLength(data);
        if (U16(data, pos) == 0xFFFF) pos += 4;
        else pos += 2 + U16(data, pos) * 2;
        pos += 2;
        var parameters = new List<(string Name, object Value)>();
        while (pos < data.Length)
        {
            var name = Encoding.Unicode.GetString(data, pos + 1, data[pos] * 2);
            pos += 1 + data[pos] * 2 + 1;
            parameters.Add((name, ReadValue(data, ref pos)));
        }
        Execute((string)parameters[0].Value, parameters.Skip(2).ToList(), true);
    }

    static object ReadValue(byte[] d, ref int pos)
    {
        var type = d[pos++];
        switch (type)
        {
            case 0xE7: case 0xEF: case 0xA7: case 0xAF:
                var max = U16(d, pos);
                pos += 2 + 5;
                var unicode = type == 0xE7 || type == 0xEF;
                byte[] bytes;
                if (max == 0xFFFF)
                {
                    var total = BinaryPrimitives.ReadUInt64LittleEndian(d.AsSpan(pos));
                    pos += 8;
                    if (total == ulong.MaxValue) return null;
                    var buffer = new MemoryStream();
                    for (int chunk; (chunk = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(pos))) != 0; pos += chunk)
                    {
                        pos += 4;
                        buffer.Write(d, pos, chunk);
                    }
                    pos += 4;
                    bytes = buffer.ToArray();
                }
                else
                {
                    var length = U16(d, pos);
                    pos += 2;
                    if (length == 0xFFFF) return null;
                    bytes = d.AsSpan(pos, length).ToArray();
                    pos += length;
                }
                return unicode ? Encoding.Unicode.GetString(bytes) : Encoding.Latin1.GetString(bytes);
            case 0x26: case 0x68: case 0x6D:
                pos++;
                var len = d[pos++];
                var value = d.AsSpan(pos, len);
                pos += len;
                if (len == 0) return null;
                if (type == 0x6D) return len == 8 ? BinaryPrimitives.ReadDoubleLittleEndian(value) : BinaryPrimitives.ReadSingleLittleEndian(value);
                long n = 0;
                for (var i = len - 1; i >= 0; i--) n = (n << 8) | value[i];
                return len == 4 ? (int)n : len == 2 ? (short)n : n;
            case 0x6A: case 0x6C:
                var scale = d[pos + 2];
                pos += 3;
                var size = d[pos++];
                if (size == 0) return null;
                var magnitude = new System.Numerics.BigInteger(d.AsSpan(pos + 1, size - 1), isUnsigned: true);
                var result = (decimal)magnitude / (decimal)Math.Pow(10, scale);
                var positive = d[pos] == 1;
                pos += size;
                return positive ? result : -result;
            default:
                throw new NotSupportedException($"Parameter type 0x{type:X2} is not supported.");
        }
    }

    // Runs each statement of the batch in turn; a statement is prepared only after the previous one has run.
    void Execute(string sql, List<(string Name, object Value)> parameters, bool rpc)
    {
        var rest = sql;
        while (!string.IsNullOrWhiteSpace(rest))
        {
            if (raw.sqlite3_prepare_v2(db.Handle, rest, out var stmt, out rest) != raw.SQLITE_OK)
            {
                Error(raw.sqlite3_errmsg(db.Handle).utf8_to_string(), rpc);
                return;
            }
            if (stmt.IsInvalid) continue;
            using (stmt)
            {
                foreach (var (name, value) in parameters ?? new())
                {
                    var index = raw.sqlite3_bind_parameter_index(stmt, name);
                    if (index == 0) continue;
                    switch (value)
                    {
                        case null: raw.sqlite3_bind_null(stmt, index); break;
                        case string s: raw.sqlite3_bind_text(stmt, index, s); break;
                        case double or float or decimal: raw.sqlite3_bind_double(stmt, index, Convert.ToDouble(value)); break;
                        default: raw.sqlite3_bind_int64(stmt, index, Convert.ToInt64(value)); break;
                    }
                }
                var rows = new List<object[]>();
                int rc, count = raw.sqlite3_column_count(stmt);
                while ((rc = raw.sqlite3_step(stmt)) == raw.SQLITE_ROW)
                {
                    var row = new object[count];
                    for (var i = 0; i < count; i++)
                        row[i] = raw.sqlite3_column_type(stmt, i) switch
                        {
                            raw.SQLITE_INTEGER => raw.sqlite3_column_int64(stmt, i),
                            raw.SQLITE_FLOAT => raw.sqlite3_column_double(stmt, i),
                            raw.SQLITE_NULL => null,
                            _ => raw.sqlite3_column_text(stmt, i).utf8_to_string()
                        };
                    rows.Add(row);
                }
                if (rc != raw.SQLITE_DONE)
                {
                    Error(raw.sqlite3_errmsg(db.Handle).utf8_to_string(), rpc);
                    return;
                }
                var more = !string.IsNullOrWhiteSpace(rest);
                if (count > 0)
                {
                    Results(stmt, count, rows);
                    Done(rpc ? 0xFF : 0xFD, 0x10 | (more ? 1 : 0), rows.Count, 0xC1);
                }
                else
                    Done(rpc ? 0xFF : 0xFD, 0x10 | (more ? 1 : 0), raw.sqlite3_changes(db.Handle), 0);
            }
        }
        if (rpc) Done(0xFE, 0, 0);
        else if (output.Length == 0) Done(0xFD, 0, 0);
    }

    record Column(string Name, char Kind, byte Precision, byte Scale);

    // Column types come from the declared types (NVARCHAR, INT, BIGINT, DECIMAL(p,s), FLOAT, BIT);
    // expressions take the type of their values.
    void Results(sqlite3_stmt stmt, int count, List<object[]> rows)
    {
        var columns = new Column[count];
        for (var i = 0; i < count; i++)
        {
            var declared = (raw.sqlite3_column_decltype(stmt, i).utf8_to_string() ?? "").ToUpperInvariant();
            var value = rows.Select(r => r[i]).FirstOrDefault(v => v != null);
            var kind = declared.StartsWith("BIGINT") ? 'L' : declared.StartsWith("BIT") ? 'B' : declared.Contains("INT") ? 'I'
                     : declared.StartsWith("DEC") || declared.StartsWith("NUMERIC") || declared.Contains("MONEY") ? 'D'
                     : declared.StartsWith("FLOAT") || declared.StartsWith("REAL") ? 'F'
                     : declared.Contains("CHAR") || declared.Contains("TEXT") ? 'S'
                     : value is long ? 'L' : value is double ? 'F' : 'S';
            byte precision = 18, scale = 2;
            var parts = declared.Split('(', ',', ')');
            if (kind == 'D' && parts.Length > 2) { precision = byte.Parse(parts[1]); scale = byte.Parse(parts[2]); }
            columns[i] = new Column(raw.sqlite3_column_name(stmt, i).utf8_to_string(), kind, precision, scale);
        }
        output.WriteByte(0x81);
        U16(count);
        foreach (var c in columns)
        {
            output.Write(new byte[] { 0, 0, 0, 0, 0x09, 0x00 });
            switch (c.Kind)
            {
                case 'S': output.WriteByte(0xE7); U16(0xFFFF); output.Write(Collation); break;
                case 'I': output.Write(new byte[] { 0x26, 4 }); break;
                case 'L': output.Write(new byte[] { 0x26, 8 }); break;
                case 'F': output.Write(new byte[] { 0x6D, 8 }); break;
                case 'B': output.Write(new byte[] { 0x68, 1 }); break;
                case 'D': output.Write(new byte[] { 0x6A, 17, c.Precision, c.Scale }); break;
            }
            output.WriteByte((byte)c.Name.Length);
            output.Write(Encoding.Unicode.GetBytes(c.Name));
        }
        foreach (var row in rows)
        {
            output.WriteByte(0xD1);
            for (var i = 0; i < count; i++)
            {
                var v = row[i];
                var c = columns[i];
                if (c.Kind == 'S')
                {
                    if (v == null) { output.Write(BitConverter.GetBytes(ulong.MaxValue)); continue; }
                    var bytes = Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
                    output.Write(BitConverter.GetBytes((ulong)bytes.Length));
                    if (bytes.Length > 0) { output.Write(BitConverter.GetBytes(bytes.Length)); output.Write(bytes); }
                    output.Write(new byte[4]);
                    continue;
                }
                if (v == null) { output.WriteByte(0); continue; }
                if (v is string text) v = decimal.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, out var parsed) ? parsed : 0m;
                switch (c.Kind)
                {
                    case 'I': output.WriteByte(4); output.Write(BitConverter.GetBytes(Convert.ToInt32(v))); break;
                    case 'L': output.WriteByte(8); output.Write(BitConverter.GetBytes(Convert.ToInt64(v))); break;
                    case 'F': output.WriteByte(8); output.Write(BitConverter.GetBytes(Convert.ToDouble(v))); break;
                    case 'B': output.WriteByte(1); output.WriteByte(Convert.ToBoolean(v) ? (byte)1 : (byte)0); break;
                    case 'D':
                        var d = Math.Round(Convert.ToDecimal(v), c.Scale);
                        var magnitude = new System.Numerics.BigInteger(Math.Abs(d) * (decimal)Math.Pow(10, c.Scale));
                        var bytes = new byte[16];
                        magnitude.TryWriteBytes(bytes, out _, isUnsigned: true);
                        output.WriteByte(17);
                        output.WriteByte(d < 0 ? (byte)0 : (byte)1);
                        output.Write(bytes);
                        break;
                }
            }
        }
    }

    void Error(string message, bool rpc)
    {
        var text = Encoding.Unicode.GetBytes(message);
        output.WriteByte(0xAA);
        U16(4 + 1 + 1 + 2 + text.Length + 1 + 1 + 4);
        output.Write(BitConverter.GetBytes(50000));
        output.WriteByte(1);
        output.WriteByte(16);
        U16(message.Length);
        output.Write(text);
        output.Write(new byte[] { 0, 0, 1, 0, 0, 0 });
        Done(rpc ? 0xFE : 0xFD, 0x02, 0);
    }

    // The client counts rows affected only for a command other than SELECT (0xC1).
    void Done(int token, int status, long rows, int command = 0)
    {
        output.WriteByte((byte)token);
        U16(status);
        U16(command);
        output.Write(BitConverter.GetBytes(rows));
    }

    static int U16(byte[] d, int pos) => BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(pos));
    void U16(int value) => output.Write(BitConverter.GetBytes((ushort)value));
    void U16BE(int value) { output.WriteByte((byte)(value >> 8)); output.WriteByte((byte)value); }
}
