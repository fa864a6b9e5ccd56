// Part of the SQL Server stand-in (see Tds.cs): translates the T-SQL the site sends for SQLite,
// applies SQL Server's implicit conversions by the declared column types, and runs it in SQLite.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Mono.Data.Sqlite;

class SqlError : Exception
{
    public int Number;
    public SqlError(int number, string msg) : base(msg) { Number = number; }
}

class Col
{
    public string Name;
    public char Kind; // i int, b bit, f float, m money, d decimal, t datetime, s nvarchar(4000), x nvarchar(max)
    public int Size;
}

class Result
{
    public List<Col> Cols;
    public List<object[]> Rows;
    public int Count = -1;
    public ushort Verb;
}

class Tok
{
    public char K; // w word, q quoted name, s string, n number, p @param, v @@var, o operator, r raw SQL
    public string S;
    public Tok(char k, string s) { K = k; S = s; }
    public string L { get { return S.ToLowerInvariant(); } }
    public bool Is(string w) { return (K == 'w' || K == 'o') && string.Equals(S, w, StringComparison.OrdinalIgnoreCase); }
}

class Sql
{
    const string Now = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')";
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly string[] DateFormats = {
        "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.FFFFFFF",
        "yyyy-M-d H:mm:ss", "yyyy-M-d H:mm", "yyyy-M-d", "yyyy/M/d H:mm:ss", "yyyy/M/d H:mm", "yyyy/M/d",
        "M/d/yyyy H:mm:ss", "M/d/yyyy h:mm:ss tt", "M/d/yyyy H:mm", "M/d/yyyy", "yyyyMMdd" };
    SqliteConnection db;
    Dictionary<string, Dictionary<string, string>> tables = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

    public Sql(string file)
    {
        db = new SqliteConnection("Data Source=" + file);
        db.Open();
        LoadCatalog();
    }

    public void Close() { db.Close(); }

    void LoadCatalog()
    {
        tables.Clear();
        List<string> names = new List<string>();
        using (SqliteCommand c = new SqliteCommand("select name from sqlite_master where type='table'", db))
        using (SqliteDataReader r = c.ExecuteReader())
            while (r.Read()) names.Add(r.GetString(0));
        foreach (string n in names)
        {
            Dictionary<string, string> cols = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            using (SqliteCommand c = new SqliteCommand("pragma table_info(\"" + n + "\")", db))
            using (SqliteDataReader r = c.ExecuteReader())
                while (r.Read()) cols[r.GetString(1)] = r.GetString(2);
            tables[n] = cols;
        }
    }

    // Runs a batch; returns the results of the statements done before any error (err).
    public List<Result> Execute(string text, Dictionary<string, object> pars, Session session, out Exception err)
    {
        List<Result> results = new List<Result>();
        err = null;
        lock (this)
        {
            try
            {
                // Any error ends the batch here and the statements after it do not run, whereas
                // SQL Server goes on after statement-level errors such as a unique-key violation.
                foreach (List<Tok> st in Split(Lex(text)))
                {
                    Result r = Run(st, pars, session);
                    if (r != null) results.Add(r);
                }
            }
            catch (SqliteException e) { err = Translate(e.Message); }
            catch (Exception e) { err = e; }
        }
        return results;
    }

    // SQLite's messages as SQL Server's error numbers (and words, where they name an object)
    static SqlError Translate(string m)
    {
        m = m.Replace("SQLite error", "").Replace("\r", " ").Replace("\n", " ").Trim();
        int c = m.IndexOf(": ");
        string name = c >= 0 ? m.Substring(c + 2) : "";
        if (m.StartsWith("no such table")) return new SqlError(208, "Invalid object name '" + name + "'.");
        if (m.StartsWith("no such column")) return new SqlError(207, "Invalid column name '" + name + "'.");
        if (m.Contains("syntax error") || m.Contains("incomplete input")) return new SqlError(102, "Incorrect syntax: " + m);
        if (m.Contains("UNIQUE")) return new SqlError(2627, "Violation of UNIQUE KEY constraint: " + m);
        if (m.Contains("NOT NULL")) return new SqlError(515, "Cannot insert the value NULL: " + m);
        return new SqlError(50000, m);
    }

    // ---- lexing and splitting ----
    static List<Tok> Lex(string s)
    {
        List<Tok> t = new List<Tok>();
        int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i];
            char d = i + 1 < n ? s[i + 1] : '\0';
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && d == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if (c == '/' && d == '*') { int e = s.IndexOf("*/", i + 2); i = e < 0 ? n : e + 2; continue; }
            if ((c == 'N' || c == 'n') && d == '\'') { i++; c = '\''; }
            if (c == '\'')
            {
                StringBuilder sb = new StringBuilder();
                i++;
                while (true)
                {
                    if (i >= n) throw new SqlError(105, "Unclosed quotation mark after the character string '" + sb + "'.");
                    if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } i++; break; }
                    sb.Append(s[i++]);
                }
                t.Add(new Tok('s', sb.ToString()));
                continue;
            }
            if (c == '[' || c == '"')
            {
                int e = s.IndexOf(c == '[' ? ']' : '"', i + 1);
                if (e < 0) throw new SqlError(102, "Incorrect syntax near '" + s.Substring(i) + "'.");
                t.Add(new Tok('q', s.Substring(i + 1, e - i - 1)));
                i = e + 1;
                continue;
            }
            if (c == '@' || IsWord(c))
            {
                int b = i;
                if (c == '@') { i++; if (d == '@') i++; }
                while (i < n && (IsWord(s[i]) || char.IsDigit(s[i]))) i++;
                string w = s.Substring(b, i - b);
                t.Add(new Tok(w.StartsWith("@@") ? 'v' : w.StartsWith("@") ? 'p' : 'w', w));
                continue;
            }
            if (char.IsDigit(c) || (c == '.' && char.IsDigit(d)))
            {
                int b = i;
                while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                if (i < n && (s[i] == 'e' || s[i] == 'E')) { i++; if (i < n && (s[i] == '+' || s[i] == '-')) i++; while (i < n && char.IsDigit(s[i])) i++; }
                t.Add(new Tok('n', s.Substring(b, i - b)));
                continue;
            }
            string two = s.Substring(i, Math.Min(2, n - i));
            if (two == "<>" || two == "!=" || two == "<=" || two == ">=" || two == "!<" || two == "!>") { t.Add(new Tok('o', two)); i += 2; continue; }
            t.Add(new Tok('o', c.ToString()));
            i++;
        }
        return t;
    }

    static bool IsWord(char c) { return char.IsLetter(c) || c == '_' || c == '#' || c == '$'; }

    static readonly string[] Starters = { "insert", "update", "delete", "create", "drop", "alter", "use", "set", "select", "truncate" };

    // Splits on ';' and, as SQL Server allows, where a new statement starts without one.
    static List<List<Tok>> Split(List<Tok> toks)
    {
        List<List<Tok>> list = new List<List<Tok>>();
        List<Tok> cur = new List<Tok>();
        int depth = 0;
        foreach (Tok t in toks)
        {
            if (t.Is("(")) depth++;
            if (t.Is(")")) depth--;
            if (t.Is(";") && depth == 0) { if (cur.Count > 0) list.Add(cur); cur = new List<Tok>(); continue; }
            if (depth == 0 && cur.Count > 0 && t.K == 'w' && Array.IndexOf(Starters, t.L) >= 0 && Starts(cur, t.L))
            {
                list.Add(cur);
                cur = new List<Tok>();
            }
            cur.Add(t);
        }
        if (cur.Count > 0) list.Add(cur);
        return list;
    }

    static bool Starts(List<Tok> cur, string w)
    {
        string first = cur[0].L, prev = cur[cur.Count - 1].L;
        if (prev == "union" || prev == "all" || prev == "exists") return false;
        if (w == "select") return first == "update" || first == "delete" || first == "set" || (first == "insert" && cur.Exists(x => x.Is("values")));
        if (w == "set") return first != "update";
        if (w == "delete" || w == "update") return prev != "on" && !(first == "create" || first == "alter");
        return true;
    }

    // ---- one statement ----
    Result Run(List<Tok> t, Dictionary<string, object> pars, Session session)
    {
        Normalize(t, session);
        string first = t[0].L;
        // SET options, USE and GO are accepted and ignored, so SET NOCOUNT ON or a switch to
        // another database has no effect, unlike on SQL Server.
        if (first == "set" || first == "use" || first == "go") return null;
        if (first == "create" && t.Count > 2 && t[1].Is("table")) { Exec(CreateTable(t), null); LoadCatalog(); return new Result(); }
        if (first == "drop" || first == "create" || first == "alter")
        {
            t.RemoveAll(x => x.Is("clustered") || x.Is("nonclustered"));
            Exec(Emit(t), null);
            LoadCatalog();
            return new Result();
        }
        if (first == "insert" && !t[1].Is("into")) t.Insert(1, new Tok('w', "into"));
        if (first == "delete" && !t[1].Is("from")) t.Insert(1, new Tok('w', "from"));
        Dictionary<string, object> bind = Coerce(t, pars);
        Top(t);
        string sql = Emit(t);
        if (first == "select") return Query(sql, bind);
        Result r = new Result();
        r.Count = Exec(sql, bind);
        r.Verb = (ushort)(first == "insert" ? 0xC3 : first == "delete" ? 0xC4 : first == "update" ? 0xC5 : 0xC1);
        if (first == "insert")
            using (SqliteCommand c = new SqliteCommand("select last_insert_rowid()", db)) session.LastId = c.ExecuteScalar();
        return r;
    }

    void Normalize(List<Tok> t, Session session)
    {
        for (int i = 0; i < t.Count; i++)
        {
            Tok k = t[i];
            bool call = i + 1 < t.Count && t[i + 1].Is("(");
            bool empty = call && i + 2 < t.Count && t[i + 2].Is(")");
            // @@rowcount becomes SQLite's changes(), which counts only rows changed by the last
            // insert, update or delete, whereas SQL Server's @@ROWCOUNT also counts rows a select
            // returned. len becomes length, which counts trailing spaces that SQL Server's LEN
            // leaves out. scope_identity() and @@identity both give the session's last inserted
            // rowid, with no difference of scope.
            if ((k.K == 'w' || k.K == 'q') && k.L == "dbo" && i + 1 < t.Count && t[i + 1].Is(".")) { t.RemoveRange(i, 2); i--; }
            else if (k.K == 'v' && k.L == "@@identity") t[i] = LastId(session);
            else if (k.K == 'v' && k.L == "@@rowcount") t[i] = new Tok('r', "changes()");
            else if (k.K != 'w') continue;
            else if (k.L == "scope_identity" && empty) { t.RemoveRange(i, 3); t.Insert(i, LastId(session)); }
            else if (k.L == "getdate" && empty) { t.RemoveRange(i, 3); t.Insert(i, new Tok('r', Now)); }
            else if (k.L == "isnull" && call) k.S = "ifnull";
            else if (k.L == "len" && call) k.S = "length";
        }
    }

    static Tok LastId(Session s) { return s.LastId == null ? new Tok('r', "null") : new Tok('n', s.LastId.ToString()); }

    // top N / top (N) -> limit N at the end of that select
    static void Top(List<Tok> t)
    {
        for (int i = 0; i < t.Count; i++)
        {
            if (!t[i].Is("top") || i == 0) continue;
            int s = i - 1;
            if (t[s].Is("distinct") || t[s].Is("all")) s--;
            if (s < 0 || !t[s].Is("select")) continue;
            Tok n;
            if (t[i + 1].Is("(")) { n = t[i + 2]; t.RemoveRange(i, 4); }
            else { n = t[i + 1]; t.RemoveRange(i, 2); }
            int depth = 0, e = i;
            for (; e < t.Count; e++)
            {
                if (t[e].Is("(")) depth++;
                else if (t[e].Is(")")) { if (depth == 0) break; depth--; }
            }
            t.Insert(e, new Tok('w', "limit"));
            t.Insert(e + 1, n);
        }
    }

    static string Emit(List<Tok> t)
    {
        StringBuilder sb = new StringBuilder();
        foreach (Tok k in t)
        {
            if (sb.Length > 0) sb.Append(' ');
            if (k.K == 's') sb.Append('\'').Append(k.S.Replace("'", "''")).Append('\'');
            else if (k.K == 'q') sb.Append('"').Append(k.S).Append('"');
            else sb.Append(k.S);
        }
        return sb.ToString();
    }

    // ---- DDL ----
    static string CreateTable(List<Tok> t)
    {
        int open = t.FindIndex(x => x.Is("("));
        StringBuilder sb = new StringBuilder("create table " + Emit(t.GetRange(2, open - 2)) + " (");
        List<List<Tok>> items = new List<List<Tok>>();
        List<Tok> cur = new List<Tok>();
        int depth = 0, i = open + 1;
        for (; i < t.Count; i++)
        {
            if (t[i].Is("(")) depth++;
            if (t[i].Is(")")) { if (depth == 0) break; depth--; }
            if (t[i].Is(",") && depth == 0) { items.Add(cur); cur = new List<Tok>(); continue; }
            cur.Add(t[i]);
        }
        items.Add(cur);
        string identity = null;
        List<string> outs = new List<string>();
        foreach (List<Tok> it in items)
        {
            Clean(it);
            if (it.Count == 0) continue;
            if (it[0].Is("constraint") || it[0].Is("primary") || it[0].Is("unique") || it[0].Is("foreign") || it[0].Is("check"))
            {
                if (it[0].Is("constraint")) it.RemoveRange(0, 2);
                int p = it.FindIndex(x => x.Is("("));
                it.RemoveAll(x => x.Is("asc"));
                if (identity != null && it[0].Is("primary") && it.Count == p + 3 && it[p + 1].S.Equals(identity, StringComparison.OrdinalIgnoreCase)) continue;
                outs.Add(Emit(it));
                continue;
            }
            int k = 2;
            string type = it[1].L;
            if (k < it.Count && it[k].Is("(")) { int c = it.FindIndex(k, x => x.Is(")")); type += Emit(it.GetRange(k, c - k + 1)).Replace(" ", ""); k = c + 1; }
            type = type.Replace("(max)", "");
            if (type == "nvarchar" || type == "varchar") type = "ntext";
            if (type == "varbinary" || type == "image") type = "blob";
            List<Tok> rest = it.GetRange(k, it.Count - k);
            int id = rest.FindIndex(x => x.Is("identity"));
            if (id >= 0)
            {
                identity = it[0].S;
                // The seed and step of identity(seed, step) are dropped: SQLite's autoincrement
                // numbers from 1 upward by one, unlike SQL Server, which follows the declared
                // values.
                outs.Add(Emit(it.GetRange(0, 1)) + " integer primary key autoincrement");
                continue;
            }
            // A length such as nvarchar(50) is kept in the declaration but never enforced, so a
            // longer value is stored whole, where SQL Server refuses it with a truncation error.
            bool text = type.Contains("char") || type.Contains("text");
            outs.Add(Emit(it.GetRange(0, 1)) + " " + type + (text ? " collate nocase " : " ") + Emit(rest));
        }
        return sb.Append(string.Join(", ", outs.ToArray())).Append(")").ToString();
    }

    // drops what SQLite does not know: clustered, collate X, constraint names, with (...), on [PRIMARY]
    static void Clean(List<Tok> it)
    {
        for (int i = 0; i < it.Count; i++)
        {
            if (it[i].Is("clustered") || it[i].Is("nonclustered") || it[i].Is("rowguidcol")) { it.RemoveAt(i--); continue; }
            if ((it[i].Is("collate") || it[i].Is("on") || it[i].Is("textimage_on")) && i + 1 < it.Count && !it[i + 1].Is("delete") && !it[i + 1].Is("update")) { it.RemoveRange(i--, 2); continue; }
            if (it[i].Is("constraint") && i > 0) { it.RemoveRange(i--, 2); continue; }
            if (it[i].Is("with") && i + 1 < it.Count && it[i + 1].Is("("))
            {
                int e = it.FindIndex(i, x => x.Is(")"));
                it.RemoveRange(i, e - i + 1);
                i--;
            }
        }
    }

    // ---- implicit conversions ----
    static int KindOf(string decl)
    {
        string d = decl.ToLowerInvariant();
        int p = d.IndexOf('(');
        if (p >= 0) d = d.Substring(0, p);
        d = d.Trim();
        switch (d)
        {
            case "int": case "integer": case "bigint": case "smallint": case "tinyint": return 1;
            case "bit": return 2;
            case "float": case "real": case "money": case "smallmoney": case "decimal": case "numeric": return 3;
            case "datetime": case "smalldatetime": case "date": case "datetime2": return 4;
        }
        return d.Contains("char") || d.Contains("text") ? 5 : 0;
    }

    string ColType(List<string> tabs, Tok t)
    {
        if (t.K != 'w' && t.K != 'q') return null;
        foreach (string tab in tabs)
        {
            string d;
            if (tables[tab].TryGetValue(t.S, out d)) return d;
        }
        return null;
    }

    static bool IsValue(Tok t) { return t.K == 'p' || t.K == 's' || t.K == 'n'; }

    static readonly string[] Cmp = { "=", "<>", "!=", "<", ">", "<=", ">=" };

    Dictionary<string, object> Coerce(List<Tok> t, Dictionary<string, object> pars)
    {
        List<string> tabs = new List<string>();
        foreach (Tok k in t) if ((k.K == 'w' || k.K == 'q') && tables.ContainsKey(k.S) && !tabs.Contains(k.S)) tabs.Add(k.S);
        Dictionary<string, string> ptype = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        List<KeyValuePair<int, string>> at = new List<KeyValuePair<int, string>>();
        for (int i = 1; i + 1 < t.Count; i++)
        {
            if (t[i].K != 'o' || Array.IndexOf(Cmp, t[i].S) < 0) continue;
            string d = ColType(tabs, t[i - 1]);
            if (d != null && IsValue(t[i + 1])) at.Add(new KeyValuePair<int, string>(i + 1, d));
            d = ColType(tabs, t[i + 1]);
            if (d != null && IsValue(t[i - 1]) && (i < 2 || !t[i - 2].Is("."))) at.Add(new KeyValuePair<int, string>(i - 1, d));
        }
        if (t[0].Is("insert"))
        {
            int c = t.FindIndex(x => x.Is("(")), v = t.FindIndex(x => x.Is("values"));
            if (c > 0 && v > c && tables.ContainsKey(t[c - 1].S))
            {
                List<Tok> cols = t.GetRange(c + 1, v - c - 2).FindAll(x => !x.Is(","));
                int n = 0, depth = 0, start = v + 2;
                for (int i = v + 2; i < t.Count && n < cols.Count; i++)
                {
                    if (t[i].Is("(")) depth++;
                    bool end = depth == 0 && (t[i].Is(",") || t[i].Is(")"));
                    if (t[i].Is(")") && depth > 0) depth--;
                    if (!end) continue;
                    string d = ColType(new List<string> { t[c - 1].S }, cols[n++]);
                    if (i == start + 1 && d != null && IsValue(t[start])) at.Add(new KeyValuePair<int, string>(start, d));
                    start = i + 1;
                    if (t[i].Is(")")) break;
                }
            }
        }
        foreach (KeyValuePair<int, string> a in at)
        {
            Tok k = t[a.Key];
            if (k.K == 'p') { if (!ptype.ContainsKey(k.S)) ptype[k.S] = a.Value; continue; }
            if (k.K != 's') continue;
            object v = Convert(k.S, a.Value);
            t[a.Key] = v is string ? new Tok('s', (string)v) : new Tok('n', System.Convert.ToString(v, Inv));
        }
        Dictionary<string, object> bind = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        foreach (Tok k in t)
        {
            if (k.K != 'p' || bind.ContainsKey(k.S)) continue;
            object v;
            if (pars == null || !pars.TryGetValue(k.S, out v)) throw new SqlError(137, "Must declare the scalar variable \"" + k.S + "\".");
            string d;
            bind[k.S] = ptype.TryGetValue(k.S, out d) ? Convert(v, d) : Convert(v, "");
        }
        return bind;
    }

    static object Convert(object v, string decl)
    {
        if (v == null) return null;
        // Decimal parameters are turned into doubles, so a money or decimal value can lose digits
        // that SQL Server would keep exactly.
        if (v is decimal) v = (double)(decimal)v;
        string s = v as string;
        int kind = KindOf(decl);
        if (v is DateTime) return kind == 1 || kind == 2 || kind == 3 ? v : ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.fff", Inv);
        if (v is bool) return (bool)v ? 1L : 0L;
        if (s == null || kind == 0 || kind == 5) return v;
        string x = s.Trim();
        long l;
        double f;
        DateTime dt;
        switch (kind)
        {
            case 1:
                if (x == "") return 0L;
                if (long.TryParse(x, NumberStyles.AllowLeadingSign, Inv, out l)) return l;
                break;
            case 2:
                if (x == "") return 0L;
                if (x.ToLower() == "true") return 1L;
                if (x.ToLower() == "false") return 0L;
                if (long.TryParse(x, NumberStyles.AllowLeadingSign, Inv, out l)) return l != 0 ? 1L : 0L;
                break;
            case 3:
                if (x == "") return 0.0;
                if (double.TryParse(x, NumberStyles.Float, Inv, out f)) return f;
                break;
            case 4:
                if (x == "") return "1900-01-01 00:00:00.000";
                if (ParseDate(x, out dt)) return dt.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv);
                throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
        }
        throw new SqlError(245, "Conversion failed when converting the nvarchar value '" + s + "' to data type " + (decl.ToLower() == "integer" ? "int" : decl) + ".");
    }

    static bool ParseDate(string s, out DateTime dt)
    {
        return DateTime.TryParseExact(s, DateFormats, Inv, DateTimeStyles.AllowWhiteSpaces, out dt)
            || DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces, out dt);
    }

    // ---- running ----
    SqliteCommand Command(string sql, Dictionary<string, object> bind)
    {
        SqliteCommand c = new SqliteCommand(sql, db);
        if (bind != null) foreach (KeyValuePair<string, object> p in bind) c.Parameters.Add(new SqliteParameter(p.Key, p.Value ?? DBNull.Value));
        return c;
    }

    int Exec(string sql, Dictionary<string, object> bind)
    {
        using (SqliteCommand c = Command(sql, bind)) return c.ExecuteNonQuery();
    }

    Result Query(string sql, Dictionary<string, object> bind)
    {
        Result res = new Result();
        res.Cols = new List<Col>();
        res.Rows = new List<object[]>();
        string[] decl;
        using (SqliteCommand c = Command(sql, bind))
        using (SqliteDataReader r = c.ExecuteReader())
        {
            int n = r.FieldCount;
            decl = new string[n];
            for (int i = 0; i < n; i++)
            {
                decl[i] = r.GetDataTypeName(i) ?? "";
                string name = r.GetName(i);
                res.Cols.Add(new Col { Name = name.Contains("(") || name.Contains(" ") ? "" : name });
            }
            while (r.Read())
            {
                object[] row = new object[n];
                for (int i = 0; i < n; i++)
                {
                    object v;
                    try { v = r.GetValue(i); } catch (FormatException) { v = r.GetString(i); }
                    row[i] = v is DBNull ? null : v;
                }
                res.Rows.Add(row);
            }
        }
        for (int i = 0; i < res.Cols.Count; i++) Type(res.Cols[i], decl[i], res.Rows, i);
        return res;
    }

    // types a column from its declared type, or from its values when it has none
    static void Type(Col c, string decl, List<object[]> rows, int i)
    {
        string d = decl.ToLowerInvariant();
        int p = d.IndexOf('(');
        string args = p >= 0 ? d.Substring(p + 1).TrimEnd(')') : "";
        if (p >= 0) d = d.Substring(0, p);
        switch (d.Trim())
        {
            case "int": case "integer": c.Kind = 'i'; c.Size = 4; break;
            case "bigint": c.Kind = 'i'; c.Size = 8; break;
            case "smallint": c.Kind = 'i'; c.Size = 2; break;
            case "tinyint": c.Kind = 'i'; c.Size = 1; break;
            case "bit": c.Kind = 'b'; break;
            case "float": case "double": c.Kind = 'f'; c.Size = 8; break;
            case "real": c.Kind = 'f'; c.Size = 4; break;
            case "money": case "smallmoney": c.Kind = 'm'; break;
            case "decimal": case "numeric": c.Kind = 'd'; c.Size = args.Contains(",") ? int.Parse(args.Split(',')[1].Trim()) : 0; break;
            case "datetime": case "smalldatetime": case "date": case "datetime2": c.Kind = 't'; break;
            case "ntext": case "text": c.Kind = 'x'; break;
            default:
                if (d.Contains("char")) { c.Kind = 's'; break; }
                c.Kind = 'i'; c.Size = 4;
                foreach (object[] r in rows)
                {
                    object v = r[i];
                    if (v is double) { c.Kind = 'f'; c.Size = 8; break; }
                    if (v is string || v is DateTime || v is byte[]) { c.Kind = 's'; break; }
                    if (v != null && (System.Convert.ToInt64(v) > int.MaxValue || System.Convert.ToInt64(v) < int.MinValue)) c.Size = 8;
                }
                break;
        }
        foreach (object[] r in rows)
        {
            r[i] = Value(c, r[i]);
            if (c.Kind == 's' && r[i] != null && ((string)r[i]).Length > 4000) c.Kind = 'x';
        }
    }

    static object Value(Col c, object v)
    {
        if (v == null) return null;
        string s = v as string;
        double f;
        DateTime dt;
        switch (c.Kind)
        {
            case 'i': case 'b':
                long l;
                if (s != null) { if (!long.TryParse(s.Trim(), NumberStyles.AllowLeadingSign, Inv, out l)) l = double.TryParse(s, NumberStyles.Float, Inv, out f) ? (long)f : 0; }
                else l = v is bool ? ((bool)v ? 1 : 0) : System.Convert.ToInt64(v);
                if (c.Kind == 'b') return l != 0;
                return l;
            case 'f':
                if (s != null) return double.TryParse(s.Trim(), NumberStyles.Float, Inv, out f) ? f : 0.0;
                return System.Convert.ToDouble(v);
            case 'm': case 'd':
                decimal m;
                if (s != null) return decimal.TryParse(s.Trim(), NumberStyles.Float, Inv, out m) ? m : 0m;
                return System.Convert.ToDecimal(v);
            case 't':
                if (v is DateTime) return v;
                if (s != null && ParseDate(s, out dt)) return dt;
                return s == "" ? (object)new DateTime(1900, 1, 1) : null;
            default:
                if (v is DateTime) return ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.fff", Inv);
                if (v is double) return ((double)v).ToString("R", Inv);
                if (v is byte[]) return Encoding.UTF8.GetString((byte[])v);
                return System.Convert.ToString(v, Inv);
        }
    }
}
