// Stand-in for the Parse SDK (the game's server is not rebuilt): ParseObject, ParseUser, ParseACL, ParseException, ParseClient, over the local store in ParseStore.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Parse
{
    /// <summary>
    /// Imitates the Parse SDK's client types over a local store. Each change to an object is
    /// applied to its local values and also queued as an operation, and SaveAsync hands the object
    /// to ParseStore.Save. Fetch reloads the stored values and replays the queued operations,
    /// except the password, on top of them. Users add sign-up, log-in, session-token and log-out
    /// calls, each run through ParseTasks.Run under the lock on ParseStore.Sync, and each of these
    /// ends in SetCurrent so that CurrentUser's cache key matches the session file. ACLs keep only
    /// granted ids, with "*" for public access, and convert to and from JSON objects of read and
    /// write flags.
    /// </summary>
    public class ParseException : Exception
    {
        public enum ErrorCode
        {
            OtherCause = -1, InternalServerError = 1, ConnectionFailed = 100, ObjectNotFound = 101, InvalidQuery = 102,
            InvalidClassName = 103, MissingObjectId = 104, InvalidKeyName = 105, InvalidPointer = 106, InvalidJSON = 107,
            CommandUnavailable = 108, NotInitialized = 109, IncorrectType = 111, InvalidChannelName = 112, PushMisconfigured = 115,
            ObjectTooLarge = 116, OperationForbidden = 119, CacheMiss = 120, InvalidNestedKey = 121, InvalidFileName = 122,
            InvalidACL = 123, Timeout = 124, InvalidEmailAddress = 125, DuplicateValue = 137, InvalidRoleName = 139,
            ExceededQuota = 140, ScriptFailed = 141, ValidationFailed = 142, FileDeleteFailed = 153, RequestLimitExceeded = 155,
            InvalidEventName = 160, UsernameMissing = 200, PasswordMissing = 201, UsernameTaken = 202, EmailTaken = 203,
            EmailMissing = 204, EmailNotFound = 205, SessionMissing = 206, MustCreateUserThroughSignup = 207,
            AccountAlreadyLinked = 208, InvalidSessionToken = 209, LinkedIdMissing = 250, InvalidLinkedSession = 251,
            UnsupportedService = 252,
        }

        public ErrorCode Code { get; private set; }

        public ParseException(ErrorCode code, string message, Exception cause = null) : base(message, cause) { Code = code; }
    }

    public static class ParseClient
    {
        public static string ApplicationId { get; private set; }
        public static string WindowsKey { get; private set; }
        /// <summary>Records the keys; there is no server to reach, the store is local (see ParseStore.Folder).</summary>
        public static void Initialize(string applicationId, string dotnetKey) { ApplicationId = applicationId; WindowsKey = dotnetKey; }
    }

    /// <summary>The SDK's component on the scene object that initializes Parse.</summary>
    public class ParseInitializeBehaviour : UnityEngine.MonoBehaviour
    {
        public string applicationID;
        public string dotnetKey;
        public virtual void Awake()
        {
            ParseClient.Initialize(applicationID, dotnetKey);
            DontDestroyOnLoad(gameObject);
        }
    }

    public class ParseACL
    {
        readonly Dictionary<string, bool> read = new Dictionary<string, bool>(), write = new Dictionary<string, bool>();

        public ParseACL() { }
        public ParseACL(ParseUser owner)
        {
            if (owner == null || owner.ObjectId == null) throw new ArgumentException("An ACL owner must be a saved user.");
            SetReadAccess(owner, true);
            SetWriteAccess(owner, true);
        }

        static bool Get(Dictionary<string, bool> d, string id) { return d.TryGetValue(id, out var b) && b; }
        static void Set(Dictionary<string, bool> d, string id, bool allowed) { if (allowed) d[id] = true; else d.Remove(id); }

        public bool PublicReadAccess { get { return Get(read, "*"); } set { Set(read, "*", value); } }
        public bool PublicWriteAccess { get { return Get(write, "*"); } set { Set(write, "*", value); } }
        public void SetReadAccess(string userId, bool allowed) { Set(read, userId, allowed); }
        public void SetReadAccess(ParseUser user, bool allowed) { SetReadAccess(user.ObjectId, allowed); }
        public void SetWriteAccess(string userId, bool allowed) { Set(write, userId, allowed); }
        public void SetWriteAccess(ParseUser user, bool allowed) { SetWriteAccess(user.ObjectId, allowed); }
        public bool GetReadAccess(string userId) { return Get(read, userId); }
        public bool GetReadAccess(ParseUser user) { return GetReadAccess(user.ObjectId); }
        public bool GetWriteAccess(string userId) { return Get(write, userId); }
        public bool GetWriteAccess(ParseUser user) { return GetWriteAccess(user.ObjectId); }

        internal JObject ToJson()
        {
            var o = new JObject();
            var ids = new List<string>(read.Keys);
            foreach (var k in write.Keys) if (!ids.Contains(k)) ids.Add(k);
            foreach (var id in ids)
            {
                var e = new JObject();
                if (Get(read, id)) e["read"] = true;
                if (Get(write, id)) e["write"] = true;
                o[id] = e;
            }
            return o;
        }

        internal static ParseACL FromJson(JObject o)
        {
            var acl = new ParseACL();
            foreach (var p in o)
            {
                if (p.Value["read"]?.Value<bool>() == true) acl.read[p.Key] = true;
                if (p.Value["write"]?.Value<bool>() == true) acl.write[p.Key] = true;
            }
            return acl;
        }
    }

    /// <summary>A Parse object: local values plus the operations not yet saved; SaveAsync applies them to the stored
    /// object (an increment adds to what is stored), DeleteAsync removes it, FetchAsync reloads it.</summary>
    public class ParseObject : IEnumerable<KeyValuePair<string, object>>
    {
        internal enum OpKind { Set, Delete, Increment, Add, AddUnique, Remove }
        internal struct Op { public string Key; public OpKind Kind; public object Value; }

        internal readonly Dictionary<string, object> data = new Dictionary<string, object>();
        internal readonly List<Op> ops = new List<Op>();
        internal bool dataAvailable = true;
        internal ParseACL acl;
        internal bool aclDirty;

        public ParseObject(string className)
        {
            if (string.IsNullOrEmpty(className)) throw new ArgumentException("You must specify a Parse class name when creating a new ParseObject.");
            ClassName = className;
        }

        public string ClassName { get; private set; }
        public string ObjectId { get; set; }
        public DateTime? CreatedAt { get; internal set; }
        public DateTime? UpdatedAt { get; internal set; }
        public bool IsDataAvailable { get { return dataAvailable; } }
        public bool IsDirty { get { return ObjectId == null || ops.Count > 0 || aclDirty; } }
        public ICollection<string> Keys { get { return new List<string>(data.Keys); } }
        public ParseACL ACL { get { return acl; } set { acl = value; aclDirty = true; } }

        public static ParseObject Create(string className) { return ParseStore.NewInstance(className); }
        public static ParseObject CreateWithoutData(string className, string objectId)
        {
            var o = ParseStore.NewInstance(className);
            o.ObjectId = objectId;
            o.dataAvailable = false;
            return o;
        }
        public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className); }

        public virtual object this[string key]
        {
            get
            {
                if (data.TryGetValue(key, out var v)) return v;
                if (!dataAvailable) throw new InvalidOperationException("ParseObject has no data for this key. Call FetchIfNeededAsync() to get the data.");
                throw new KeyNotFoundException("The given key '" + key + "' was not present in the ParseObject.");
            }
            set { Perform(key, OpKind.Set, value); }
        }

        public T Get<T>(string key) { return ParseCodec.ConvertTo<T>(this[key]); }

        public bool TryGetValue<T>(string key, out T result)
        {
            result = default(T);
            if (!data.TryGetValue(key, out var v)) return false;
            try { result = ParseCodec.ConvertTo<T>(v); return true; }
            catch (InvalidCastException) { return false; }
            catch (FormatException) { return false; }
        }

        public bool ContainsKey(string key) { return data.ContainsKey(key); }
        public bool HasSameId(ParseObject other) { return other != null && ClassName == other.ClassName && ObjectId == other.ObjectId; }

        public void Add(string key, object value)
        {
            if (data.ContainsKey(key)) throw new ArgumentException("Key already exists", key);
            this[key] = value;
        }
        public void Remove(string key) { Perform(key, OpKind.Delete, null); }
        public void Increment(string key) { Increment(key, 1L); }
        public void Increment(string key, long amount) { Perform(key, OpKind.Increment, amount); }
        public void Increment(string key, double amount) { Perform(key, OpKind.Increment, amount); }
        public void AddToList(string key, object value) { AddRangeToList(key, new[] { value }); }
        public void AddRangeToList<T>(string key, IEnumerable<T> values) { Perform(key, OpKind.Add, ToObjects(values)); }
        public void AddUniqueToList(string key, object value) { AddRangeUniqueToList(key, new[] { value }); }
        public void AddRangeUniqueToList<T>(string key, IEnumerable<T> values) { Perform(key, OpKind.AddUnique, ToObjects(values)); }
        public void RemoveAllFromList<T>(string key, IEnumerable<T> values) { Perform(key, OpKind.Remove, ToObjects(values)); }

        static List<object> ToObjects<T>(IEnumerable<T> values) { var l = new List<object>(); foreach (var v in values) l.Add(v); return l; }

        internal void Perform(string key, OpKind kind, object value)
        {
            if (key == null) throw new ArgumentNullException("key");
            if (key == "objectId" || key == "createdAt" || key == "updatedAt" || key == "ACL")
                throw new ArgumentException("The key '" + key + "' is reserved; use the property instead.");
            var op = new Op { Key = key, Kind = kind, Value = value };
            Apply(data, op);   // the local estimate
            ops.Add(op);
        }

        /// <summary>Applies one operation to a set of values (locally, and on the stored object at save).</summary>
        internal static void Apply(Dictionary<string, object> d, Op op)
        {
            d.TryGetValue(op.Key, out var old);
            switch (op.Kind)
            {
                case OpKind.Set: d[op.Key] = op.Value; break;
                case OpKind.Delete: d.Remove(op.Key); break;
                case OpKind.Increment:
                    if (old != null && !ParseCodec.IsNumber(old)) throw new InvalidOperationException("Cannot increment a non-number value of '" + op.Key + "'.");
                    if ((old == null || ParseCodec.IsIntegral(old)) && ParseCodec.IsIntegral(op.Value))
                        d[op.Key] = (old == null ? 0L : Convert.ToInt64(old, CultureInfo.InvariantCulture)) + Convert.ToInt64(op.Value, CultureInfo.InvariantCulture);
                    else
                        d[op.Key] = (old == null ? 0.0 : Convert.ToDouble(old, CultureInfo.InvariantCulture)) + Convert.ToDouble(op.Value, CultureInfo.InvariantCulture);
                    break;
                default:
                    var list = new List<object>();
                    if (old is IEnumerable e && !(old is string) && !(old is IDictionary)) foreach (var x in e) list.Add(x);
                    else if (old != null) throw new InvalidOperationException("'" + op.Key + "' is not a list.");
                    foreach (var v in (List<object>)op.Value)
                    {
                        if (op.Kind == OpKind.Add) list.Add(v);
                        else if (op.Kind == OpKind.AddUnique) { if (!list.Exists(x => ParseCodec.Equal(ParseCodec.Normalize(x), ParseCodec.Normalize(v)))) list.Add(v); }
                        else list.RemoveAll(x => ParseCodec.Equal(ParseCodec.Normalize(x), ParseCodec.Normalize(v)));
                    }
                    d[op.Key] = list;
                    break;
            }
        }

        public Task SaveAsync() { return ParseTasks.Run(() => ParseStore.Save(this)); }
        /// <summary>
        /// The token is ignored here and in the file's other CancellationToken overloads, unlike
        /// the Parse SDK, where cancelling the token cancels the request; the call runs exactly as
        /// the overload without a token.
        /// </summary>
        public Task SaveAsync(CancellationToken cancellationToken) { return SaveAsync(); }
        public Task DeleteAsync() { return ParseTasks.Run(() => ParseStore.Delete(this)); }
        public Task DeleteAsync(CancellationToken cancellationToken) { return DeleteAsync(); }

        public Task<ParseObject> FetchAsync() { return ParseTasks.Run(() => { Fetch(); return this; }); }
        public Task<ParseObject> FetchIfNeededAsync() { return ParseTasks.Run(() => { if (!dataAvailable) Fetch(); return this; }); }

        internal void Fetch()
        {
            lock (ParseStore.Sync)
            {
                if (ObjectId == null) throw new InvalidOperationException("Cannot refresh an object that hasn't been saved to the server.");
                var rec = ParseStore.Find(ClassName, ObjectId);
                if (rec == null) throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found.");
                ParseStore.Fill(this, rec);
                foreach (var op in ops) if (op.Key != "password") Apply(data, op);   // unsaved changes stay on top
            }
        }

        public static Task SaveAllAsync<T>(IEnumerable<T> objects) where T : ParseObject
        {
            return ParseTasks.Run(() => { foreach (var o in objects) ParseStore.Save(o); });
        }
        public static Task DeleteAllAsync<T>(IEnumerable<T> objects) where T : ParseObject
        {
            return ParseTasks.Run(() => { foreach (var o in objects) ParseStore.Delete(o); });
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() { return data.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>A Parse user: unique user name (and e-mail if set), a password kept only as a salted hash,
    /// log-in checked against it; the logged-in session is kept in the store folder across restarts.</summary>
    public class ParseUser : ParseObject
    {
        internal string sessionToken;
        static ParseUser current;
        static string currentFolder;

        public ParseUser() : base("_User") { }

        public string Username
        {
            get { return data.TryGetValue("username", out var v) ? v as string : null; }
            set { this["username"] = value; }
        }
        public string Email
        {
            get { return data.TryGetValue("email", out var v) ? v as string : null; }
            set { this["email"] = value; }
        }
        /// <summary>Write-only, as in the SDK: sent at sign-up or save, stored only as a salted hash.</summary>
        public string Password { set { Perform("password", OpKind.Set, value); data.Remove("password"); } }
        public string SessionToken { get { return sessionToken; } }
        public bool IsAuthenticated
        {
            get { var c = CurrentUser; return sessionToken != null && c != null && c.ObjectId == ObjectId; }
        }

        public static ParseQuery<ParseUser> Query { get { return new ParseQuery<ParseUser>("_User"); } }

        /// <summary>The logged-in user of this device (this data folder), restored from the saved session.</summary>
        public static ParseUser CurrentUser
        {
            get
            {
                lock (ParseStore.Sync)
                {
                    string key = SessionKey();
                    if (currentFolder != key) { current = ParseStore.LoadCurrentUser(); currentFolder = key; }
                    return current;
                }
            }
        }

        // The cached user stands while the store folder and its saved session file are unchanged.
        static string SessionKey()
        {
            return ParseStore.Folder + "|" + System.IO.File.GetLastWriteTimeUtc(ParseStore.SessionPath).Ticks;
        }

        static void SetCurrent(ParseUser u) { current = u; currentFolder = SessionKey(); }

        public Task SignUpAsync()
        {
            return ParseTasks.Run(() =>
            {
                lock (ParseStore.Sync)
                {
                    if (ObjectId != null) throw new ParseException(ParseException.ErrorCode.OtherCause, "Cannot sign up a user that has already signed up.");
                    ParseStore.Save(this, true);
                    sessionToken = ParseStore.CreateSession(ObjectId, "signup");
                    SetCurrent(this);
                }
            });
        }
        public Task SignUpAsync(CancellationToken cancellationToken) { return SignUpAsync(); }

        public static Task<ParseUser> LogInAsync(string username, string password)
        {
            return ParseTasks.Run(() =>
            {
                if (string.IsNullOrEmpty(username)) throw new ParseException(ParseException.ErrorCode.UsernameMissing, "username/email is required.");
                if (string.IsNullOrEmpty(password)) throw new ParseException(ParseException.ErrorCode.PasswordMissing, "password is required.");
                lock (ParseStore.Sync)
                {
                    JObject found = null;
                    foreach (var p in ParseStore.Table("_User"))
                        if ((string)p.Value["username"] == username) found = (JObject)p.Value;
                    if (found == null || !ParseStore.CheckPassword(password, (string)found["_hashed_password"]))
                        throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Invalid username/password.");
                    var user = (ParseUser)ParseStore.Materialize("_User", found);
                    user.sessionToken = ParseStore.CreateSession(user.ObjectId, "login");
                    SetCurrent(user);
                    return user;
                }
            });
        }
        public static Task<ParseUser> LogInAsync(string username, string password, CancellationToken cancellationToken) { return LogInAsync(username, password); }

        public static Task<ParseUser> BecomeAsync(string sessionToken)
        {
            return ParseTasks.Run(() =>
            {
                lock (ParseStore.Sync)
                {
                    string userId = null;
                    foreach (var p in ParseStore.Table("_Session"))
                        if ((string)p.Value["sessionToken"] == sessionToken) userId = (string)p.Value["user"]?["objectId"];
                    var rec = userId == null ? null : ParseStore.Table("_User")[userId] as JObject;
                    if (rec == null) throw new ParseException(ParseException.ErrorCode.InvalidSessionToken, "Invalid session token.");
                    var user = (ParseUser)ParseStore.Materialize("_User", rec);
                    user.sessionToken = sessionToken;
                    ParseStore.WriteJson(ParseStore.SessionPath, new JObject { ["objectId"] = userId, ["sessionToken"] = sessionToken });
                    SetCurrent(user);
                    return user;
                }
            });
        }

        public static Task LogOutAsync()
        {
            return ParseTasks.Run(() =>
            {
                lock (ParseStore.Sync)
                {
                    var u = CurrentUser;
                    if (u != null && u.sessionToken != null) ParseStore.EndSession(u.sessionToken);
                    else if (System.IO.File.Exists(ParseStore.SessionPath)) System.IO.File.Delete(ParseStore.SessionPath);
                    if (u != null) u.sessionToken = null;
                    SetCurrent(null);
                }
            });
        }
        public static Task LogOutAsync(CancellationToken cancellationToken) { return LogOutAsync(); }
        public static void LogOut() { LogOutAsync(); }
    }
}
