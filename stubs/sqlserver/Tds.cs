// A stand-in for SQL Server for this site, NOT SQL Server. It speaks the part of TDS 7.x that
// System.Data.SqlClient uses here (pre-login without encryption, login, SQL batches, sp_executesql),
// translates the site's T-SQL for SQLite (Sql.cs) and keeps the data in one SQLite file (Mono.Data.Sqlite).
// Usage: mono sqlserver.exe [--port 1433] [--db FILE] [--schema DIR]
// When FILE is missing it is made from DIR/schema.sql and DIR/seed.sql (batches split on lines holding only GO).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

class TdsServer
{
    static void Main(string[] args)
    {
        int port = 1433;
        string db = "data/site.db", schema = "db";
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--db") db = args[i + 1];
            else if (args[i] == "--schema") schema = args[i + 1];
        }
        bool fresh = !File.Exists(db);
        string dir = Path.GetDirectoryName(Path.GetFullPath(db));
        Directory.CreateDirectory(dir);
        Sql sql = new Sql(db);
        if (fresh)
        {
            foreach (string f in new string[] { "schema.sql", "seed.sql" })
            {
                string path = Path.Combine(schema, f);
                if (!File.Exists(path)) continue;
                StringBuilder batch = new StringBuilder();
                foreach (string line in File.ReadAllLines(path))
                {
                    if (line.Trim().ToLower() == "go") { Load(sql, db, f, batch.ToString()); batch.Length = 0; }
                    else batch.AppendLine(line);
                }
                Load(sql, db, f, batch.ToString());
            }
        }
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("sqlserver stand-in: 127.0.0.1:" + port + ", data in " + db);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            Thread t = new Thread(() => new TdsSession(client, sql).Run());
            t.IsBackground = true;
            t.Start();
        }
    }

    static void Load(Sql sql, string db, string file, string batch)
    {
        if (batch.Trim() == "") return;
        Exception err;
        sql.Execute(batch, null, new Session(), out err);
        if (err == null) return;
        Console.Error.WriteLine("sqlserver stand-in: " + file + " failed: " + err.Message + "\n" + batch);
        sql.Close();
        File.Delete(db);
        Environment.Exit(1);
    }
}

class Session
{
    public object LastId;
}

class TdsSession
{
    TcpClient client;
    NetworkStream ns;
    Sql sql;
    int packetSize = 4096;
    Session session = new Session();
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    public TdsSession(TcpClient c, Sql s) { client = c; sql = s; }

    public void Run()
    {
        try
        {
            ns = client.GetStream();
            byte type, status;
            byte[] msg;
            while ((msg = ReadMessage(out type, out status)) != null)
            {
                if (type == 0x12) PreLogin();
                else if (type == 0x10) Login(msg);
                else if (type == 0x01) Batch(msg);
                else if (type == 0x03) Rpc(msg);
                else if (type == 0x06) { Buf b = new Buf(); Done(b, 0xFD, 0x20, 0, 0); Send(b); }
                else { Buf b = new Buf(); Error(b, 50000, "Unsupported TDS message type " + type); Done(b, 0xFD, 2, 0, 0); Send(b); }
            }
        }
        catch (IOException) { }
        catch (SocketException) { }
        catch (Exception e) { Console.Error.WriteLine("sqlserver stand-in: " + e); }
        finally { client.Close(); }
    }

    byte[] ReadMessage(out byte type, out byte status)
    {
        MemoryStream m = new MemoryStream();
        byte[] h = new byte[8];
        type = 0; status = 0;
        while (true)
        {
            if (!ReadFull(h, 8)) return null;
            type = h[0]; status = h[1];
            int len = (h[2] << 8) | h[3];
            byte[] body = new byte[len - 8];
            if (!ReadFull(body, body.Length)) return null;
            m.Write(body, 0, body.Length);
            if ((status & 1) != 0) return m.ToArray();
        }
    }

    bool ReadFull(byte[] b, int n)
    {
        int got = 0;
        while (got < n)
        {
            int r = ns.Read(b, got, n - got);
            if (r <= 0) return false;
            got += r;
        }
        return true;
    }

    void Send(Buf b) { Send(b, 0x04); }

    void Send(Buf b, byte type)
    {
        byte[] data = b.ToArray();
        int max = packetSize - 8, pos = 0;
        byte id = 1;
        do
        {
            int n = Math.Min(max, data.Length - pos);
            byte[] p = new byte[n + 8];
            p[0] = type; p[1] = (byte)(pos + n >= data.Length ? 1 : 0);
            p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8); p[6] = id++;
            Array.Copy(data, pos, p, 8, n);
            ns.Write(p, 0, p.Length);
            pos += n;
        } while (pos < data.Length);
    }

    void PreLogin()
    {
        // options: VERSION, ENCRYPTION (NOT_SUP), INSTOPT, THREADID, MARS, terminator
        byte[][] opts = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
        byte[] ids = { 0, 1, 2, 3, 4 };
        Buf b = new Buf();
        int off = opts.Length * 5 + 1;
        for (int i = 0; i < opts.Length; i++)
        {
            b.B(ids[i]); b.B((byte)(off >> 8)); b.B((byte)off); b.B(0); b.B((byte)opts[i].Length);
            off += opts[i].Length;
        }
        b.B(0xFF);
        foreach (byte[] o in opts) b.Bytes(o);
        Send(b);
    }

    /// <summary>
    /// Login reads only the requested packet size, the database name and the feature-extension
    /// flag, so the user name and password are never checked and any credentials log in, unlike SQL
    /// Server, which refuses a bad login with error 18456.
    /// </summary>
    void Login(byte[] m)
    {
        int size = BitConverter.ToInt32(m, 8);
        bool featureExt = (m[27] & 0x10) != 0;
        int dbOff = BitConverter.ToUInt16(m, 68), dbLen = BitConverter.ToUInt16(m, 70);
        string database = dbLen > 0 ? Encoding.Unicode.GetString(m, dbOff, dbLen * 2) : "site";
        Buf b = new Buf();
        EnvChange(b, 1, database, "master");
        Buf e = new Buf();
        e.B(7); e.B(5); e.Bytes(Collation); e.B(0);
        b.B(0xE3); b.U16(e.Length); b.Bytes(e.ToArray());
        Buf a = new Buf();
        a.B(1); a.B(0x74); a.B(0); a.B(0); a.B(4); a.BStr("Microsoft SQL Server"); a.B(15); a.B(0); a.B(0x07); a.B(0xD0);
        b.B(0xAD); b.U16(a.Length); b.Bytes(a.ToArray());
        if (size >= 512 && size <= 32767) packetSize = size;
        EnvChange(b, 4, packetSize.ToString(), packetSize.ToString());
        if (featureExt) { b.B(0xAE); b.B(0xFF); }
        Done(b, 0xFD, 0, 0, 0);
        Send(b);
    }

    static void EnvChange(Buf b, byte type, string nv, string old)
    {
        Buf e = new Buf();
        e.B(type); e.BStr(nv); e.BStr(old);
        b.B(0xE3); b.U16(e.Length); b.Bytes(e.ToArray());
    }

    static int SkipHeaders(byte[] m)
    {
        return BitConverter.ToInt32(m, 0);
    }

    void Batch(byte[] m)
    {
        int p = SkipHeaders(m);
        string text = Encoding.Unicode.GetString(m, p, m.Length - p);
        Respond(text, null, false);
    }

    void Rpc(byte[] m)
    {
        int p = SkipHeaders(m);
        int nameLen = BitConverter.ToUInt16(m, p); p += 2;
        string proc;
        if (nameLen == 0xFFFF) { proc = BitConverter.ToUInt16(m, p) == 10 ? "sp_executesql" : "proc" + BitConverter.ToUInt16(m, p); p += 2; }
        else { proc = Encoding.Unicode.GetString(m, p, nameLen * 2); p += nameLen * 2; }
        p += 2;
        List<object> values = new List<object>();
        Dictionary<string, object> pars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        while (p < m.Length && m[p] != 0x80 && m[p] != 0xFF)
        {
            int nl = m[p++];
            string name = Encoding.Unicode.GetString(m, p, nl * 2); p += nl * 2;
            p++; // status flags
            object v = ReadValue(m, ref p);
            values.Add(v);
            if (values.Count > 2) pars[name] = v;
        }
        // Only sp_executesql with at least one argument runs here; any other procedure name gets
        // error 2812, which SQL Server gives only when no procedure of that name exists.
        if (proc.ToLower().Replace("[", "").Replace("]", "").Replace("dbo.", "").Replace("sys.", "") != "sp_executesql" || values.Count == 0)
        {
            Buf b = new Buf();
            Error(b, 2812, "Could not find stored procedure '" + proc + "'.");
            Done(b, 0xFE, 2, 0, 0);
            Send(b);
            return;
        }
        Respond(values[0] as string ?? "", pars, true);
    }

    static object ReadValue(byte[] m, ref int p)
    {
        byte t = m[p++];
        int len;
        switch (t)
        {
            case 0x1F: return null;
            case 0x30: return (long)m[p++];
            case 0x32: return m[p++] != 0;
            case 0x34: p += 2; return (long)BitConverter.ToInt16(m, p - 2);
            case 0x38: p += 4; return (long)BitConverter.ToInt32(m, p - 4);
            case 0x7F: p += 8; return BitConverter.ToInt64(m, p - 8);
            case 0x3E: p += 8; return BitConverter.ToDouble(m, p - 8);
            case 0x3B: p += 4; return (double)BitConverter.ToSingle(m, p - 4);
            case 0x3D: p += 8; return DateTimeOf(m, p - 8);
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
                p++; len = m[p++];
                if (len == 0) return null;
                p += len;
                return Fixed(t, m, p - len, len);
            case 0x6A: case 0x6C:
                {
                    p++; p++; byte scale = m[p++];
                    len = m[p++];
                    if (len == 0) return null;
                    bool neg = m[p] == 0;
                    int lo = BitConverter.ToInt32(m, p + 1), mid = len > 5 ? BitConverter.ToInt32(m, p + 5) : 0, hi = len > 9 ? BitConverter.ToInt32(m, p + 9) : 0;
                    p += len;
                    return new decimal(lo, mid, hi, neg, scale);
                }
            case 0x2A:
                {
                    byte scale = m[p++];
                    len = m[p++];
                    if (len == 0) return null;
                    long ticks = 0;
                    for (int i = len - 4; i >= 0; i--) ticks = (ticks << 8) | m[p + i];
                    for (int i = scale; i < 7; i++) ticks *= 10;
                    int days = m[p + len - 3] | (m[p + len - 2] << 8) | (m[p + len - 1] << 16);
                    p += len;
                    return new DateTime(1, 1, 1).AddDays(days).AddTicks(ticks);
                }
            case 0x28:
                {
                    len = m[p++];
                    if (len == 0) return null;
                    int days = m[p] | (m[p + 1] << 8) | (m[p + 2] << 16);
                    p += len;
                    return new DateTime(1, 1, 1).AddDays(days);
                }
            case 0xE7: case 0xA7: case 0xEF: case 0xAF: case 0xA5: case 0xAD:
                {
                    int max = BitConverter.ToUInt16(m, p); p += 2;
                    bool text = t != 0xA5 && t != 0xAD;
                    if (text) p += 5;
                    byte[] data;
                    if (max == 0xFFFF)
                    {
                        ulong total = BitConverter.ToUInt64(m, p); p += 8;
                        if (total == ulong.MaxValue) return null;
                        MemoryStream ms = new MemoryStream();
                        while (true)
                        {
                            int cl = BitConverter.ToInt32(m, p); p += 4;
                            if (cl == 0) break;
                            ms.Write(m, p, cl); p += cl;
                        }
                        data = ms.ToArray();
                    }
                    else
                    {
                        len = BitConverter.ToUInt16(m, p); p += 2;
                        if (len == 0xFFFF) return null;
                        data = new byte[len];
                        Array.Copy(m, p, data, 0, len); p += len;
                    }
                    if (!text) return data;
                    return t == 0xE7 || t == 0xEF ? Encoding.Unicode.GetString(data) : Encoding.GetEncoding(1252).GetString(data);
                }
            case 0x63: case 0x23:
                {
                    p += 4 + 5;
                    int tp = m[p++];
                    if (tp == 0) return null;
                    p += tp + 8;
                    len = BitConverter.ToInt32(m, p); p += 4;
                    string s = t == 0x63 ? Encoding.Unicode.GetString(m, p, len) : Encoding.GetEncoding(1252).GetString(m, p, len);
                    p += len;
                    return s;
                }
        }
        throw new Exception("Unsupported parameter type 0x" + t.ToString("X2"));
    }

    static object Fixed(byte t, byte[] m, int p, int len)
    {
        switch (t)
        {
            case 0x26: return len == 1 ? m[p] : len == 2 ? BitConverter.ToInt16(m, p) : len == 4 ? BitConverter.ToInt32(m, p) : BitConverter.ToInt64(m, p);
            case 0x68: return m[p] != 0;
            case 0x6D: return len == 4 ? (double)BitConverter.ToSingle(m, p) : BitConverter.ToDouble(m, p);
            case 0x6E: return len == 4 ? BitConverter.ToInt32(m, p) / 10000m : (((long)BitConverter.ToInt32(m, p) << 32) | BitConverter.ToUInt32(m, p + 4)) / 10000m;
            case 0x6F:
                if (len == 4) return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(m, p)).AddMinutes(BitConverter.ToUInt16(m, p + 2));
                return DateTimeOf(m, p);
            default: byte[] g = new byte[16]; Array.Copy(m, p, g, 0, 16); return new Guid(g).ToString();
        }
    }

    static DateTime DateTimeOf(byte[] m, int p)
    {
        return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(m, p)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(m, p + 4) * 10 / 3.0));
    }

    void Respond(string text, Dictionary<string, object> pars, bool rpc)
    {
        Exception err;
        List<Result> results = sql.Execute(text, pars, session, out err);
        Buf b = new Buf();
        for (int i = 0; i < results.Count; i++)
        {
            Result r = results[i];
            bool more = err != null || rpc || i < results.Count - 1;
            ushort status = (ushort)((more ? 1 : 0) | (r.Count >= 0 || r.Cols != null ? 0x10 : 0));
            if (r.Cols != null) { WriteResult(b, r); Done(b, rpc ? (byte)0xFF : (byte)0xFD, status, 0xC1, r.Rows.Count); }
            else Done(b, rpc ? (byte)0xFF : (byte)0xFD, status, r.Verb, Math.Max(r.Count, 0));
        }
        if (err != null)
        {
            SqlError se = err as SqlError;
            Error(b, se != null ? se.Number : 50000, err.Message);
        }
        if (rpc) { b.B(0x79); b.I32(err != null ? -6 : 0); Done(b, 0xFE, (ushort)(err != null ? 2 : 0), 0, 0); }
        else if (err != null || results.Count == 0) Done(b, 0xFD, (ushort)(err != null ? 2 : 0), 0, 0);
        Send(b);
    }

    static void Done(Buf b, byte token, ushort status, ushort cmd, long count)
    {
        b.B(token); b.U16(status); b.U16(cmd); b.I64(count);
    }

    static void Error(Buf b, int number, string msg)
    {
        Buf e = new Buf();
        e.I32(number); e.B(1); e.B(16); e.U16(msg.Length); e.Str(msg); e.BStr("sqlserver-stand-in"); e.BStr(""); e.I32(1);
        b.B(0xAA); b.U16(e.Length); b.Bytes(e.ToArray());
    }

    /// <summary>
    /// Column metadata comes from the SQLite result rather than declared columns, so text is always
    /// described as nvarchar(4000) or nvarchar(max) and decimals always with precision 38, which
    /// SQL Server would instead give from each column's declared type.
    /// </summary>
    void WriteResult(Buf b, Result r)
    {
        b.B(0x81); b.U16(r.Cols.Count);
        foreach (Col c in r.Cols)
        {
            b.I32(0); b.U16(1);
            switch (c.Kind)
            {
                case 'i': b.B(0x26); b.B((byte)c.Size); break;
                case 'b': b.B(0x68); b.B(1); break;
                case 'f': b.B(0x6D); b.B((byte)c.Size); break;
                case 'm': b.B(0x6E); b.B(8); break;
                case 'd': b.B(0x6A); b.B(17); b.B(38); b.B((byte)c.Size); break;
                case 't': b.B(0x6F); b.B(8); break;
                case 's': b.B(0xE7); b.U16(8000); b.Bytes(Collation); break;
                default: b.B(0xE7); b.U16(0xFFFF); b.Bytes(Collation); break;
            }
            b.BStr(c.Name);
        }
        foreach (object[] row in r.Rows)
        {
            b.B(0xD1);
            for (int i = 0; i < row.Length; i++) WriteValue(b, r.Cols[i], row[i]);
        }
    }

    static void WriteValue(Buf b, Col c, object v)
    {
        if (v == null)
        {
            if (c.Kind == 's') b.U16(0xFFFF);
            else if (c.Kind == 'x') b.I64(-1);
            else b.B(0);
            return;
        }
        switch (c.Kind)
        {
            case 'i':
                {
                    long l = (long)v;
                    b.B((byte)c.Size);
                    for (int i = 0; i < c.Size; i++) b.B((byte)(l >> (8 * i)));
                    break;
                }
            case 'b': b.B(1); b.B((bool)v ? (byte)1 : (byte)0); break;
            case 'f':
                b.B((byte)c.Size);
                if (c.Size == 4) b.Bytes(BitConverter.GetBytes((float)(double)v)); else b.Bytes(BitConverter.GetBytes((double)v));
                break;
            case 'm':
                {
                    long l = (long)Math.Round((decimal)v * 10000);
                    b.B(8); b.I32((int)(l >> 32)); b.I32((int)l);
                    break;
                }
            case 'd':
                {
                    decimal d = (decimal)v;
                    for (int i = 0; i < c.Size; i++) d *= 10;
                    int[] bits = decimal.GetBits(decimal.Truncate(Math.Abs(d)));
                    b.B(17); b.B(d < 0 ? (byte)0 : (byte)1); b.I32(bits[0]); b.I32(bits[1]); b.I32(bits[2]); b.I32(0);
                    break;
                }
            case 't':
                {
                    DateTime t = (DateTime)v;
                    b.B(8); b.I32((t.Date - new DateTime(1900, 1, 1)).Days);
                    b.I32((int)Math.Round(t.TimeOfDay.TotalMilliseconds * 0.3));
                    break;
                }
            case 's':
                {
                    string s = (string)v;
                    b.U16(s.Length * 2); b.Str(s);
                    break;
                }
            default:
                {
                    string s = (string)v;
                    b.I64(s.Length * 2);
                    if (s.Length > 0) { b.I32(s.Length * 2); b.Str(s); }
                    b.I32(0);
                    break;
                }
        }
    }
}

class Buf
{
    MemoryStream m = new MemoryStream();
    public int Length { get { return (int)m.Length; } }
    public byte[] ToArray() { return m.ToArray(); }
    public void B(byte v) { m.WriteByte(v); }
    public void Bytes(byte[] v) { m.Write(v, 0, v.Length); }
    public void U16(int v) { B((byte)v); B((byte)(v >> 8)); }
    public void I32(int v) { Bytes(BitConverter.GetBytes(v)); }
    public void I64(long v) { Bytes(BitConverter.GetBytes(v)); }
    public void Str(string s) { Bytes(Encoding.Unicode.GetBytes(s)); }
    public void BStr(string s) { B((byte)s.Length); Str(s); }
}
