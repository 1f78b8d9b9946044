// Stand-in for the Parse SDK's ParseQuery<T>: an immutable query answered from the local store with real filtering, ordering, skip and limit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Parse
{
    public class ParseQuery<T> where T : ParseObject
    {
        // Each constraint is prepared when the query runs (a matched sub-query is run once), then tests objects.
        internal readonly List<Func<Func<ParseObject, bool>>> where;
        internal readonly List<KeyValuePair<string, bool>> order;   // key, descending
        internal readonly List<string> includes;
        internal readonly int skip;
        internal readonly int? limit;

        public string ClassName { get; private set; }

        /// <summary>Parse answers at most 100 objects when no limit is given.</summary>
        public const int DefaultLimit = 100;

        public ParseQuery(string className)
        {
            ClassName = className;
            where = new List<Func<Func<ParseObject, bool>>>();
            order = new List<KeyValuePair<string, bool>>();
            includes = new List<string>();
        }

        ParseQuery(ParseQuery<T> src, Func<Func<ParseObject, bool>> constraint = null, List<KeyValuePair<string, bool>> order = null,
                   string include = null, int? skip = null, int? limit = null, bool setLimit = false)
        {
            ClassName = src.ClassName;
            where = new List<Func<Func<ParseObject, bool>>>(src.where);
            if (constraint != null) where.Add(constraint);
            this.order = order ?? new List<KeyValuePair<string, bool>>(src.order);
            includes = new List<string>(src.includes);
            if (include != null) includes.Add(include);
            this.skip = skip ?? src.skip;
            this.limit = setLimit ? limit : src.limit;
        }

        ParseQuery<T> With(Func<ParseObject, bool> test) { return new ParseQuery<T>(this, () => test); }

        internal static bool TryField(ParseObject o, string key, out object value)
        {
            switch (key)
            {
                case "objectId": value = o.ObjectId; return true;
                case "createdAt": value = o.CreatedAt; return o.CreatedAt != null;
                case "updatedAt": value = o.UpdatedAt; return o.UpdatedAt != null;
                default: return o.data.TryGetValue(key, out value);
            }
        }

        static IEnumerable<object> Values(object stored)
        {
            if (stored is IList l) { foreach (var x in l) yield return x; }
            else yield return stored;
        }

        // ---- constraints ----
        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            var want = ParseCodec.Normalize(value);
            return With(o =>
            {
                if (!TryField(o, key, out var v) || v == null) return want == null;
                if (v is IList && !(want is IList)) return Values(v).Any(x => ParseCodec.Equal(x, want));
                return ParseCodec.Equal(v, want);
            });
        }

        public ParseQuery<T> WhereNotEqualTo(string key, object value)
        {
            var eq = WhereEqualTo(key, value).where.Last()();
            return With(o => !eq(o));
        }

        ParseQuery<T> Compared(string key, object value, Func<int, bool> ok)
        {
            var bound = ParseCodec.Normalize(value);
            return With(o => TryField(o, key, out var v) && Values(v).Any(x => { var c = ParseCodec.Compare(x, bound); return c != null && ok(c.Value); }));
        }
        public ParseQuery<T> WhereLessThan(string key, object value) { return Compared(key, value, c => c < 0); }
        public ParseQuery<T> WhereLessThanOrEqualTo(string key, object value) { return Compared(key, value, c => c <= 0); }
        public ParseQuery<T> WhereGreaterThan(string key, object value) { return Compared(key, value, c => c > 0); }
        public ParseQuery<T> WhereGreaterThanOrEqualTo(string key, object value) { return Compared(key, value, c => c >= 0); }

        public ParseQuery<T> WhereMatches(string key, Regex regex)
        {
            return With(o => TryField(o, key, out var v) && v is string s && regex.IsMatch(s));
        }
        public ParseQuery<T> WhereMatches(string key, string pattern, string modifiers = null)
        {
            var opts = RegexOptions.None;
            if (modifiers != null)
            {
                if (modifiers.Contains("i")) opts |= RegexOptions.IgnoreCase;
                if (modifiers.Contains("m")) opts |= RegexOptions.Multiline;
            }
            return WhereMatches(key, new Regex(pattern, opts | RegexOptions.CultureInvariant));
        }
        public ParseQuery<T> WhereContains(string key, string substring)
        {
            return With(o => TryField(o, key, out var v) && v is string s && s.IndexOf(substring ?? string.Empty, StringComparison.Ordinal) >= 0);
        }
        public ParseQuery<T> WhereStartsWith(string key, string prefix)
        {
            return With(o => TryField(o, key, out var v) && v is string s && s.StartsWith(prefix ?? string.Empty, StringComparison.Ordinal));
        }
        public ParseQuery<T> WhereEndsWith(string key, string suffix)
        {
            return With(o => TryField(o, key, out var v) && v is string s && s.EndsWith(suffix ?? string.Empty, StringComparison.Ordinal));
        }

        public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
        {
            var set = values.Select(x => ParseCodec.Normalize(x)).ToList();
            return With(o => TryField(o, key, out var v) && Values(v).Any(x => set.Any(w => ParseCodec.Equal(x, w))));
        }
        public ParseQuery<T> WhereNotContainedIn<TIn>(string key, IEnumerable<TIn> values)
        {
            var set = values.Select(x => ParseCodec.Normalize(x)).ToList();
            return With(o => !TryField(o, key, out var v) || !Values(v).Any(x => set.Any(w => ParseCodec.Equal(x, w))));
        }
        public ParseQuery<T> WhereContainsAll<TIn>(string key, IEnumerable<TIn> values)
        {
            var set = values.Select(x => ParseCodec.Normalize(x)).ToList();
            return With(o => TryField(o, key, out var v) && v is IList && set.All(w => Values(v).Any(x => ParseCodec.Equal(x, w))));
        }
        public ParseQuery<T> WhereExists(string key) { return With(o => TryField(o, key, out var v) && v != null); }
        public ParseQuery<T> WhereDoesNotExist(string key) { return With(o => !TryField(o, key, out var v) || v == null); }

        Func<Func<ParseObject, bool>> InQuery<TOther>(string key, ParseQuery<TOther> query, bool inside) where TOther : ParseObject
        {
            return () =>
            {
                var ids = new HashSet<string>(query.Run(query.limit != null, 0, null).Select(r => r.ObjectId));
                return o =>
                {
                    bool hit = TryField(o, key, out var v) && Values(v).Any(x => x is ParseObject p && p.ClassName == query.ClassName && ids.Contains(p.ObjectId));
                    return hit == inside;
                };
            };
        }
        public ParseQuery<T> WhereMatchesQuery<TOther>(string key, ParseQuery<TOther> query) where TOther : ParseObject
        {
            return new ParseQuery<T>(this, InQuery(key, query, true));
        }
        public ParseQuery<T> WhereDoesNotMatchQuery<TOther>(string key, ParseQuery<TOther> query) where TOther : ParseObject
        {
            return new ParseQuery<T>(this, InQuery(key, query, false));
        }

        public static ParseQuery<T> Or(IEnumerable<ParseQuery<T>> queries)
        {
            var list = queries.ToList();
            if (list.Count == 0) throw new ArgumentException("Can't take an or of an empty list of queries");
            var first = list[0];
            return new ParseQuery<T>(new ParseQuery<T>(first.ClassName), () =>
            {
                var prepared = list.Select(q => q.where.Select(f => f()).ToList()).ToList();
                return o => prepared.Any(tests => tests.All(t => t(o)));
            });
        }

        // ---- order, paging ----
        public ParseQuery<T> OrderBy(string key) { return new ParseQuery<T>(this, order: new List<KeyValuePair<string, bool>> { new KeyValuePair<string, bool>(key, false) }); }
        public ParseQuery<T> OrderByDescending(string key) { return new ParseQuery<T>(this, order: new List<KeyValuePair<string, bool>> { new KeyValuePair<string, bool>(key, true) }); }
        public ParseQuery<T> ThenBy(string key) { return Then(key, false); }
        public ParseQuery<T> ThenByDescending(string key) { return Then(key, true); }
        ParseQuery<T> Then(string key, bool desc)
        {
            if (order.Count == 0) throw new ArgumentException("You must call OrderBy before calling ThenBy.");
            return new ParseQuery<T>(this, order: new List<KeyValuePair<string, bool>>(order) { new KeyValuePair<string, bool>(key, desc) });
        }
        public ParseQuery<T> Skip(int count) { return new ParseQuery<T>(this, skip: count); }
        public ParseQuery<T> Limit(int count) { return new ParseQuery<T>(this, limit: count, setLimit: true); }
        public ParseQuery<T> Include(string key) { return new ParseQuery<T>(this, include: key); }
        /// <summary>
        /// Selecting keys changes nothing in this stub: the same query comes back and every field
        /// of each object is still returned, unlike the Parse SDK, where Select limits the fetched
        /// fields to the named keys.
        /// </summary>
        public ParseQuery<T> Select(string key) { return this; }
        public ParseQuery<T> Select(IEnumerable<string> keys) { return this; }

        // ---- running ----
        internal List<T> Run(bool paged, int extraSkip, int? forcedLimit)
        {
            lock (ParseStore.Sync)
            {
                string me = ParseStore.CurrentUserId();
                var tests = where.Select(f => f()).ToList();
                var hits = new List<ParseObject>();
                foreach (var p in ParseStore.Table(ClassName))
                {
                    var rec = (JObject)p.Value;
                    if (!ParseStore.CanRead(rec, me)) continue;
                    var o = ParseStore.Materialize(ClassName, rec);
                    if (tests.All(t => t(o))) hits.Add(o);
                }
                IEnumerable<ParseObject> seq = hits;
                if (order.Count > 0) seq = hits.OrderBy(o => o, Comparer<ParseObject>.Create(CompareOrder));
                if (paged)
                {
                    seq = seq.Skip(skip + extraSkip);
                    int lim = forcedLimit ?? limit ?? DefaultLimit;
                    seq = seq.Take(Math.Max(0, lim));
                }
                var result = seq.Select(o => (T)o).ToList();
                foreach (var key in includes)
                    foreach (var o in result)
                        if (o.data.TryGetValue(key, out var v) && v is ParseObject ptr && !ptr.dataAvailable)
                        {
                            var rec = ParseStore.Find(ptr.ClassName, ptr.ObjectId);
                            if (rec != null) ParseStore.Fill(ptr, rec);
                        }
                return result;
            }
        }

        int CompareOrder(ParseObject a, ParseObject b)
        {
            foreach (var k in order)
            {
                TryField(a, k.Key, out var va);
                TryField(b, k.Key, out var vb);
                int c = ParseCodec.SortCompare(va, vb);
                if (c != 0) return k.Value ? -c : c;
            }
            return 0;
        }

        internal List<T> Find() { return Run(true, 0, null); }

        internal T First(bool orDefault)
        {
            var r = Run(true, 0, 1);
            if (r.Count > 0) return r[0];
            if (orDefault) return null;
            throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No results matched the query.");
        }

        internal T Get(string objectId)
        {
            var q = new ParseQuery<T>(this, order: new List<KeyValuePair<string, bool>>(), skip: 0, setLimit: true).WhereEqualTo("objectId", objectId);
            var r = q.Run(true, 0, 1);
            if (r.Count == 0) throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found.");
            return r[0];
        }

        public Task<IEnumerable<T>> FindAsync() { return ParseTasks.Run<IEnumerable<T>>(() => Find()); }
        /// <summary>
        /// This stub ignores the cancellation token and just calls the overload without one, as
        /// does each token overload below; in the Parse SDK the token can cancel the request.
        /// </summary>
        public Task<IEnumerable<T>> FindAsync(CancellationToken cancellationToken) { return FindAsync(); }
        public Task<T> FirstAsync() { return ParseTasks.Run(() => First(false)); }
        public Task<T> FirstAsync(CancellationToken cancellationToken) { return FirstAsync(); }
        public Task<T> FirstOrDefaultAsync() { return ParseTasks.Run(() => First(true)); }
        public Task<T> FirstOrDefaultAsync(CancellationToken cancellationToken) { return FirstOrDefaultAsync(); }
        public Task<int> CountAsync() { return ParseTasks.Run(() => Run(false, 0, null).Count); }
        public Task<int> CountAsync(CancellationToken cancellationToken) { return CountAsync(); }
        public Task<T> GetAsync(string objectId) { return ParseTasks.Run(() => Get(objectId)); }
        public Task<T> GetAsync(string objectId, CancellationToken cancellationToken) { return GetAsync(objectId); }
    }
}
