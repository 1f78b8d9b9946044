// Stand-in for the Parse server's database (the game's server is not rebuilt): objects, users and sessions kept as JSON files on this machine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Parse
{
    /// <summary>
    /// The local Parse store. Layout under <see cref="Folder"/>:
    /// <c>classes/&lt;ClassName&gt;.json</c> — one JSON object per class, objectId → record in Parse's REST form
    /// (<c>objectId</c>, <c>createdAt</c>/<c>updatedAt</c> as ISO-8601 UTC strings, <c>ACL</c>, fields; dates as
    /// <c>{"__type":"Date","iso":…}</c>, pointers as <c>{"__type":"Pointer","className":…,"objectId":…}</c>);
    /// users live in <c>_User.json</c> with a salted PBKDF2 hash in <c>_hashed_password</c>, sessions in <c>_Session.json</c>;
    /// <c>currentUser.json</c> is the device's logged-in session (kept across restarts, as the SDK keeps it);
    /// <c>ids.json</c> the counter behind the generated object ids (repeatable from run to run).
    /// A test may seed a class by writing its file; the server's own rows (<see cref="ServerRows"/>) stand until then.
    /// </summary>
    public static class ParseStore
    {
        static string folder;

        /// <summary>The store's folder: "parse-server" in the player data folder (persistentDataPath, beside the
        /// saved games' "cloud"), so each data folder has its own server; a test may set another.</summary>
        public static string Folder
        {
            get { return folder ?? Path.Combine(Path.GetFullPath(UnityEngine.Application.persistentDataPath), "parse-server"); }
            set { folder = value; }
        }

        internal static readonly object Sync = new object();

        static string ClassPath(string cls) { return Path.Combine(Folder, "classes", cls + ".json"); }
        internal static string SessionPath { get { return Path.Combine(Folder, "currentUser.json"); } }

        internal static JObject ReadJson(string path)
        {
            if (!File.Exists(path)) return new JObject();
            using (var r = new JsonTextReader(new StreamReader(path)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
                return JObject.Load(r);
        }

        internal static void WriteJson(string path, JObject o)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string tmp = path + ".tmp";
            File.WriteAllText(tmp, o.ToString(Formatting.Indented));
            File.Move(tmp, path, true);
        }

        internal static JObject Table(string cls)
        {
            string path = ClassPath(cls);
            if (!File.Exists(path) && ServerRows.TryGetValue(cls, out var rows)) return (JObject)rows.DeepClone();
            return ReadJson(path);
        }

        /// <summary>Rows the game's server holds from the start (a class file written in the folder replaces them):
        /// the settings row GameSet/kgj3KbS9Ry that the title reads (ParseGameSetting), public to read.</summary>
        static readonly Dictionary<string, JObject> ServerRows = new Dictionary<string, JObject>
        {
            ["GameSet"] = new JObject
            {
                ["kgj3KbS9Ry"] = new JObject
                {
                    ["objectId"] = "kgj3KbS9Ry", ["createdAt"] = "2017-01-01T00:00:00.000Z", ["updatedAt"] = "2017-01-01T00:00:00.000Z",
                    ["ACL"] = new JObject { ["*"] = new JObject { ["read"] = true } },
                    ["Set1"] = 0, ["Set2"] = 0, ["Set3"] = 0,
                },
            },
        };
        internal static void WriteTable(string cls, JObject table) { WriteJson(ClassPath(cls), table); }

        // ---- object ids: 10 base-62 characters from a counter, so runs are repeatable ----
        const string Alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
        /// <summary>
        /// Each id comes from the next value of the counter in ids.json, so the same run gives the
        /// same ids, unlike Parse Server, which draws each new object id at random.
        /// </summary>
        internal static string NewObjectId(JObject table)
        {
            string path = Path.Combine(Folder, "ids.json");
            var meta = ReadJson(path);
            ulong n = (ulong)(meta.Value<long?>("next") ?? 1);
            string id;
            do
            {
                ulong z = (n++) * 0x9E3779B97F4A7C15UL;                   // SplitMix64
                z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9UL;
                z = (z ^ (z >> 27)) * 0x94D049BB133111EBUL;
                z ^= z >> 31;
                var c = new char[10];
                for (int i = 0; i < 10; i++) { c[i] = Alphabet[(int)(z % 62)]; z /= 62; }
                id = new string(c);
            } while (table.ContainsKey(id));
            meta["next"] = (long)n;
            WriteJson(path, meta);
            return id;
        }

        // ---- ACL ----
        static bool Allowed(JObject rec, string userId, string perm)
        {
            if (!(rec["ACL"] is JObject acl)) return true;
            if (acl["*"]?[perm]?.Value<bool>() == true) return true;
            return userId != null && acl[userId]?[perm]?.Value<bool>() == true;
        }
        internal static bool CanRead(JObject rec, string userId) { return Allowed(rec, userId, "read"); }
        internal static bool CanWrite(JObject rec, string userId) { return Allowed(rec, userId, "write"); }

        internal static string CurrentUserId() { var u = ParseUser.CurrentUser; return u == null ? null : u.ObjectId; }

        // ---- records ↔ objects ----
        internal static bool IsFieldKey(string key)
        {
            return key != "objectId" && key != "createdAt" && key != "updatedAt" && key != "ACL" && !key.StartsWith("_");
        }

        internal static ParseObject NewInstance(string cls) { return cls == "_User" ? new ParseUser() : new ParseObject(cls); }

        internal static ParseObject Materialize(string cls, JObject rec)
        {
            var o = NewInstance(cls);
            Fill(o, rec);
            return o;
        }

        internal static void Fill(ParseObject o, JObject rec)
        {
            o.ObjectId = (string)rec["objectId"];
            o.CreatedAt = ParseCodec.ParseIso((string)rec["createdAt"]);
            o.UpdatedAt = ParseCodec.ParseIso((string)rec["updatedAt"]);
            o.data.Clear();
            foreach (var p in rec)
                if (IsFieldKey(p.Key)) o.data[p.Key] = ParseCodec.Decode(p.Value);
            o.acl = rec["ACL"] is JObject a ? ParseACL.FromJson(a) : null;
            o.dataAvailable = true;
        }

        /// <summary>Reads a stored object as the current user sees it; null when missing or not readable.</summary>
        internal static JObject Find(string cls, string objectId)
        {
            if (objectId == null) return null;
            var rec = Table(cls)[objectId] as JObject;
            return rec != null && CanRead(rec, CurrentUserId()) ? rec : null;
        }

        // ---- save / delete ----
        internal static void Save(ParseObject obj, bool signingUp = false)
        {
            lock (Sync)
            {
                foreach (var op in obj.ops) SaveChildren(op.Value);
                string cls = obj.ClassName, me = CurrentUserId();
                var table = Table(cls);
                JObject old = null;
                string id = obj.ObjectId;
                if (id == null)
                {
                    if (cls == "_User" && !signingUp)
                        throw new ParseException(ParseException.ErrorCode.MustCreateUserThroughSignup, "Users must be signed up with SignUpAsync.");
                    id = NewObjectId(table);
                }
                else
                {
                    old = table[id] as JObject;
                    if (old == null || !CanRead(old, me)) throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found.");
                    if (cls == "_User" && id != me)
                        throw new ParseException(ParseException.ErrorCode.SessionMissing, "Cannot modify user " + id + ": not logged in as that user.");
                    if (!CanWrite(old, me)) throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found.");
                }

                // Apply the pending operations to the stored values, as the server does (increments add to what is stored).
                var fields = new Dictionary<string, object>();
                if (old != null) foreach (var p in old) if (IsFieldKey(p.Key)) fields[p.Key] = ParseCodec.Decode(p.Value);
                string password = null;
                foreach (var op in obj.ops)
                {
                    if (cls == "_User" && op.Key == "password") { password = op.Value as string; continue; }
                    ParseObject.Apply(fields, op);
                }

                JObject aclJson = obj.aclDirty ? obj.acl?.ToJson() : old?["ACL"] as JObject;
                if (cls == "_User") CheckUser(table, id, fields, password, signingUp, ref aclJson);

                string now = ParseCodec.Iso(DateTime.UtcNow);
                var rec = new JObject { ["objectId"] = id, ["createdAt"] = (string)old?["createdAt"] ?? now, ["updatedAt"] = now };
                if (aclJson != null) rec["ACL"] = aclJson.DeepClone();
                if (old != null) foreach (var p in old) if (p.Key.StartsWith("_")) rec[p.Key] = p.Value.DeepClone();
                if (password != null) rec["_hashed_password"] = HashPassword(password);
                foreach (var f in fields) rec[f.Key] = ParseCodec.Encode(f.Value);
                table[id] = rec;
                WriteTable(cls, table);

                obj.ObjectId = id;
                obj.CreatedAt = ParseCodec.ParseIso((string)rec["createdAt"]);
                obj.UpdatedAt = ParseCodec.ParseIso(now);
                foreach (var op in obj.ops)
                {
                    if (cls == "_User" && op.Key == "password") continue;
                    if (fields.TryGetValue(op.Key, out var v)) obj.data[op.Key] = v; else obj.data.Remove(op.Key);
                }
                obj.ops.Clear();
                obj.aclDirty = false;
                if (aclJson != null && obj.acl == null) obj.acl = ParseACL.FromJson(aclJson);
            }
        }

        static void SaveChildren(object v)
        {
            if (v is ParseObject p) { if (p.ObjectId == null) Save(p); }
            else if (v is IDictionary d) { foreach (var x in d.Values) SaveChildren(x); }
            else if (v is IEnumerable e && !(v is string)) { foreach (var x in e) SaveChildren(x); }
        }

        static void CheckUser(JObject table, string id, Dictionary<string, object> fields, string password, bool signingUp, ref JObject acl)
        {
            fields.TryGetValue("username", out var un);
            string name = un as string;
            if (string.IsNullOrEmpty(name)) throw new ParseException(ParseException.ErrorCode.UsernameMissing, "Cannot sign up user with an empty name.");
            if (signingUp && string.IsNullOrEmpty(password)) throw new ParseException(ParseException.ErrorCode.PasswordMissing, "Cannot sign up user with an empty password.");
            if (password != null && password.Length == 0) throw new ParseException(ParseException.ErrorCode.PasswordMissing, "Password cannot be empty.");
            fields.TryGetValue("email", out var em);
            string email = em as string;
            foreach (var p in table)
            {
                if (p.Key == id) continue;
                if ((string)p.Value["username"] == name) throw new ParseException(ParseException.ErrorCode.UsernameTaken, "Account already exists for this username.");
                if (!string.IsNullOrEmpty(email) && string.Equals((string)p.Value["email"], email, StringComparison.OrdinalIgnoreCase))
                    throw new ParseException(ParseException.ErrorCode.EmailTaken, "Account already exists for this email address.");
            }
            if (acl == null && signingUp)   // a new user is readable by all, writable by itself
                acl = new JObject { ["*"] = new JObject { ["read"] = true }, [id] = new JObject { ["read"] = true, ["write"] = true } };
        }

        internal static void Delete(ParseObject obj)
        {
            lock (Sync)
            {
                if (obj.ObjectId == null) return;
                string me = CurrentUserId();
                var table = Table(obj.ClassName);
                var rec = table[obj.ObjectId] as JObject;
                if (rec == null || !CanRead(rec, me) || !CanWrite(rec, me) || (obj.ClassName == "_User" && obj.ObjectId != me))
                    throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found.");
                table.Remove(obj.ObjectId);
                WriteTable(obj.ClassName, table);
            }
        }

        // ---- passwords and sessions ----
        static string HashPassword(string password)
        {
            // Parse Server keeps a bcrypt hash in _hashed_password; this stub writes its own
            // "pbkdf2_sha256$iterations$salt$hash" form, which only CheckPassword below reads.
            byte[] salt = RandomNumberGenerator.GetBytes(16);
            byte[] hash = Rfc2898DeriveBytes.Pbkdf2(password, salt, 10000, HashAlgorithmName.SHA256, 32);
            return "pbkdf2_sha256$10000$" + Convert.ToBase64String(salt) + "$" + Convert.ToBase64String(hash);
        }

        internal static bool CheckPassword(string password, string stored)
        {
            if (password == null || stored == null) return false;
            var parts = stored.Split('$');
            if (parts.Length != 4 || parts[0] != "pbkdf2_sha256") return false;
            byte[] salt = Convert.FromBase64String(parts[2]), hash = Convert.FromBase64String(parts[3]);
            byte[] test = Rfc2898DeriveBytes.Pbkdf2(password, salt, int.Parse(parts[1], CultureInfo.InvariantCulture), HashAlgorithmName.SHA256, hash.Length);
            return CryptographicOperations.FixedTimeEquals(hash, test);
        }

        internal static string CreateSession(string userId, string action)
        {
            string token = "r:" + Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
            var table = Table("_Session");
            string id = NewObjectId(table), now = ParseCodec.Iso(DateTime.UtcNow);
            table[id] = new JObject
            {
                ["objectId"] = id, ["createdAt"] = now, ["updatedAt"] = now,
                ["ACL"] = new JObject { [userId] = new JObject { ["read"] = true, ["write"] = true } },
                ["sessionToken"] = token,
                ["user"] = new JObject { ["__type"] = "Pointer", ["className"] = "_User", ["objectId"] = userId },
                ["createdWith"] = new JObject { ["action"] = action },
            };
            WriteTable("_Session", table);
            WriteJson(SessionPath, new JObject { ["objectId"] = userId, ["sessionToken"] = token });
            return token;
        }

        internal static void EndSession(string token)
        {
            var table = Table("_Session");
            string key = null;
            foreach (var p in table) if ((string)p.Value["sessionToken"] == token) key = p.Key;
            if (key != null) { table.Remove(key); WriteTable("_Session", table); }
            if (File.Exists(SessionPath)) File.Delete(SessionPath);
        }

        /// <summary>The user of the session saved on this device, or null (no session, or it was revoked).</summary>
        internal static ParseUser LoadCurrentUser()
        {
            var s = ReadJson(SessionPath);
            string token = (string)s["sessionToken"];
            if (token == null) return null;
            string userId = null;
            // The Parse SDK restores the saved current user from the device without asking the
            // server. Here the saved token must still match a row in _Session, or the user comes
            // back null.
            foreach (var p in Table("_Session"))
                if ((string)p.Value["sessionToken"] == token) userId = (string)p.Value["user"]?["objectId"];
            var rec = userId == null ? null : Table("_User")[userId] as JObject;
            if (rec == null) return null;
            var u = (ParseUser)Materialize("_User", rec);
            u.sessionToken = token;
            return u;
        }
    }

    /// <summary>Parse's JSON encoding of values, and the SDK's value conversions for Get&lt;T&gt;.</summary>
    internal static class ParseCodec
    {
        internal static string Iso(DateTime t)
        {
            if (t.Kind != DateTimeKind.Utc) t = t.ToUniversalTime();
            return t.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
        }

        internal static DateTime? ParseIso(string s)
        {
            if (s == null) return null;
            return DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        internal static JToken Encode(object v)
        {
            switch (v)
            {
                case null: return JValue.CreateNull();
                case string s: return new JValue(s);
                case bool b: return new JValue(b);
                case DateTime dt: return new JObject { ["__type"] = "Date", ["iso"] = Iso(dt) };
                case ParseACL acl: return acl.ToJson();
                case ParseObject p:
                    if (p.ObjectId == null) throw new InvalidOperationException("A pointer to an unsaved ParseObject cannot be encoded.");
                    return new JObject { ["__type"] = "Pointer", ["className"] = p.ClassName, ["objectId"] = p.ObjectId };
                case float f: return new JValue(double.Parse(f.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
                case double _: case decimal _: return new JValue(Convert.ToDouble(v, CultureInfo.InvariantCulture));
                case sbyte _: case byte _: case short _: case ushort _: case int _: case uint _: case long _: case ulong _:
                    return new JValue(Convert.ToInt64(v, CultureInfo.InvariantCulture));
                case JToken t: return t.DeepClone();
                case IDictionary d:
                    var o = new JObject();
                    foreach (DictionaryEntry e in d) o[Convert.ToString(e.Key, CultureInfo.InvariantCulture)] = Encode(e.Value);
                    return o;
                case IEnumerable list:
                    var a = new JArray();
                    foreach (var e in list) a.Add(Encode(e));
                    return a;
                default: throw new ArgumentException("Invalid type for value: " + v.GetType());
            }
        }

        internal static object Decode(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Object:
                    var o = (JObject)t;
                    string type = (string)o["__type"];
                    if (type == "Date") return ParseIso((string)o["iso"]);
                    if (type == "Pointer" || type == "Object")
                        return ParseObject.CreateWithoutData((string)o["className"], (string)o["objectId"]);
                    var d = new Dictionary<string, object>();
                    foreach (var e in o) d[e.Key] = Decode(e.Value);
                    return d;
                case JTokenType.Array:
                    var l = new List<object>();
                    foreach (var e in (JArray)t) l.Add(Decode(e));
                    return l;
                case JTokenType.Integer:
                    var n = ((JValue)t).Value;
                    return n is System.Numerics.BigInteger ? (object)(double)(System.Numerics.BigInteger)n : Convert.ToInt64(n);
                case JTokenType.Float: return (double)t;
                case JTokenType.String: return (string)t;
                case JTokenType.Boolean: return (bool)t;
                case JTokenType.Date: return ((DateTime)t).ToUniversalTime();
                default: return null;
            }
        }

        /// <summary>A value as it comes back from the server (ints as long, floats as double, dates in UTC to the ms).</summary>
        internal static object Normalize(object v)
        {
            if (v is ParseObject) return v;
            if (v is IEnumerable e && !(v is string) && !(v is IDictionary))
            {
                var l = new List<object>();
                foreach (var x in e) l.Add(Normalize(x));
                return l;
            }
            return Decode(Encode(v));
        }

        internal static bool IsNumber(object v)
        {
            return v is sbyte || v is byte || v is short || v is ushort || v is int || v is uint || v is long || v is ulong
                || v is float || v is double || v is decimal;
        }
        internal static bool IsIntegral(object v) { return IsNumber(v) && !(v is float || v is double || v is decimal); }

        internal static T ConvertTo<T>(object v) { return (T)ConvertTo(v, typeof(T)); }

        internal static object ConvertTo(object v, Type t)
        {
            if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(v)) return v;
            var u = Nullable.GetUnderlyingType(t) ?? t;
            if (u.IsInstanceOfType(v)) return v;
            if ((u.IsPrimitive || u == typeof(decimal)) && v is IConvertible && !(v is string))
                return Convert.ChangeType(v, u, CultureInfo.InvariantCulture);
            if (u.IsEnum && IsIntegral(v)) return Enum.ToObject(u, v);
            if (u.IsArray && v is IEnumerable ae && !(v is string))
            {
                var items = new List<object>();
                foreach (var x in ae) items.Add(ConvertTo(x, u.GetElementType()));
                var arr = Array.CreateInstance(u.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (u.IsGenericType)
            {
                var def = u.GetGenericTypeDefinition();
                var args = u.GetGenericArguments();
                if (args.Length == 1 && v is IEnumerable le && !(v is string) && !(v is IDictionary)
                    && (def == typeof(List<>) || def == typeof(IList<>) || def == typeof(ICollection<>) || def == typeof(IEnumerable<>) || def == typeof(IReadOnlyList<>)))
                {
                    var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(args[0]));
                    foreach (var x in le) list.Add(ConvertTo(x, args[0]));
                    return list;
                }
                if (args.Length == 2 && args[0] == typeof(string) && v is IDictionary dv
                    && (def == typeof(Dictionary<,>) || def == typeof(IDictionary<,>) || def == typeof(IReadOnlyDictionary<,>)))
                {
                    var dict = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(args));
                    foreach (DictionaryEntry e in dv) dict[Convert.ToString(e.Key, CultureInfo.InvariantCulture)] = ConvertTo(e.Value, args[1]);
                    return dict;
                }
            }
            throw new InvalidCastException("Unable to cast " + v.GetType() + " to " + t + ".");
        }

        // ---- comparisons used by queries ----
        internal static bool Equal(object a, object b)
        {
            if (a == null || b == null) return a == null && b == null;
            if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a, CultureInfo.InvariantCulture) == Convert.ToDouble(b, CultureInfo.InvariantCulture);
            if (a is ParseObject pa && b is ParseObject pb) return pa.ObjectId != null && pa.ClassName == pb.ClassName && pa.ObjectId == pb.ObjectId;
            if (a is DateTime da && b is DateTime db) return da == db;
            if (a is IList la && b is IList lb)
            {
                if (la.Count != lb.Count) return false;
                for (int i = 0; i < la.Count; i++) if (!Equal(la[i], lb[i])) return false;
                return true;
            }
            return a.Equals(b);
        }

        // Ordering across types as MongoDB sorts them: missing/null, numbers, strings, objects, arrays, booleans, dates.
        static int Rank(object v)
        {
            if (v == null) return 0;
            if (IsNumber(v)) return 1;
            if (v is string) return 2;
            if (v is IDictionary || v is ParseObject) return 3;
            if (v is IList) return 4;
            if (v is bool) return 5;
            if (v is DateTime) return 6;
            return 7;
        }

        internal static int SortCompare(object a, object b)
        {
            int ra = Rank(a), rb = Rank(b);
            if (ra != rb) return ra.CompareTo(rb);
            return Compare(a, b) ?? 0;
        }

        /// <summary>Compares two values of one kind (numbers, strings, dates, booleans); null when they cannot be compared.</summary>
        internal static int? Compare(object a, object b)
        {
            if (a == null || b == null) return a == null && b == null ? 0 : (int?)null;
            if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
            if (a is string sa && b is string sb) return string.CompareOrdinal(sa, sb);
            if (a is DateTime da && b is DateTime db) return da.CompareTo(db);
            if (a is bool ba && b is bool bb) return ba.CompareTo(bb);
            if (a is ParseObject pa && b is ParseObject pb) return string.CompareOrdinal(pa.ObjectId, pb.ObjectId);
            return null;
        }
    }

    /// <summary>The SDK's tasks complete when the server answers; here the store answers at once, so each task
    /// is returned already completed (or faulted with the ParseException), and runs are repeatable.
    /// A script's own <c>.ContinueWith(...)</c> on such a task runs on the current scheduler: in the Player, the
    /// engine's main thread at the next frame.</summary>
    internal static class ParseTasks
    {
        internal static Task Run(Action a)
        {
            try { a(); return Task.CompletedTask; }
            catch (Exception e) { return Task.FromException(e); }
        }

        internal static Task<T> Run<T>(Func<T> f)
        {
            try { return Task.FromResult(f()); }
            catch (Exception e) { return Task.FromException<T>(e); }
        }
    }
}
