// Stand-in for the Parse SDK's ParseCloud and the game's cloud code: the functions the scripts call by name, computed over the local store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Parse
{
    public static class ParseCloud
    {
        /// <summary>Runs the named cloud function as the current user; an unknown name fails with ScriptFailed (141).</summary>
        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
        {
            return ParseTasks.Run(() =>
            {
                var args = new Dictionary<string, object>();
                if (parameters != null) foreach (var p in parameters) args[p.Key] = ParseCodec.Normalize(p.Value);   // as sent over JSON
                if (name == null || !CloudCode.Functions.TryGetValue(name, out var f))
                    throw new ParseException(ParseException.ErrorCode.ScriptFailed, "Invalid function: \"" + name + "\"");
                object result;
                lock (ParseStore.Sync) result = f(args);
                return ParseCodec.ConvertTo<T>(ParseCodec.Normalize(result));
            });
        }

        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters, CancellationToken cancellationToken)
        {
            return CallFunctionAsync<T>(name, parameters);
        }
    }

    /// <summary>
    /// The game's cloud code, worked out from the callers (Tool_Parse, DalrovioParseTool, GameSetting):
    /// pattern searches answer the text Tool_Parse.ConvertPatternInfo parses — per pattern the line
    /// "objectId|NoteCount|SongLength|Stars|Ratings|downloadCount", then the song name line, then the provider line.
    /// </summary>
    internal static class CloudCode
    {
        internal static readonly Dictionary<string, Func<Dictionary<string, object>, object>> Functions =
            new Dictionary<string, Func<Dictionary<string, object>, object>>
            {
                ["getServerTime"] = a => ParseCodec.Iso(DateTime.UtcNow),
                ["getServerTime2"] = a => ((long)(DateTime.UtcNow - DateTime.UnixEpoch).TotalMilliseconds).ToString(CultureInfo.InvariantCulture),
                ["SearchPattern1"] = a => Search("NotePattern", Arg(a, "songName"), null),
                ["SearchPattern2"] = a => Search("NotePattern2", Arg(a, "songName"), null),
                ["SearchPattern1_P"] = a => Search("NotePattern", null, Arg(a, "Provider")),
                ["SearchPattern2_P"] = a => Search("NotePattern2", null, Arg(a, "Provider")),
                ["SearchPattern1_SP"] = a => Search("NotePattern", Arg(a, "songName"), Arg(a, "Provider")),
                ["SearchPattern2_SP"] = a => Search("NotePattern2", Arg(a, "songName"), Arg(a, "Provider")),
                ["GetMyPattern1"] = a => Mine("NotePattern", null),
                ["GetMyPattern2"] = a => Mine("NotePattern2", null),
                ["GetMyPattern1_Search"] = a => Mine("NotePattern", Arg(a, "songName")),
                ["GetMyPattern2_Search"] = a => Mine("NotePattern2", Arg(a, "songName")),
                ["GetRewardCode"] = a => RewardCode(Arg(a, "RewardId")),
                ["setsignin"] = a => SetSignin(),
                ["markSongPattern"] = a => MarkSongPattern(a),
            };

        /// <summary>Most patterns a search answers, as a Parse query without a limit does.</summary>
        const int SearchLimit = ParseQuery<ParseObject>.DefaultLimit;
        /// <summary>Most of one's own patterns listed.</summary>
        const int MineLimit = 1000;

        static string Arg(Dictionary<string, object> a, string key)
        {
            return a.TryGetValue(key, out var v) && v != null ? Convert.ToString(v, CultureInfo.InvariantCulture) : null;
        }

        static ParseUser User(string function)
        {
            var u = ParseUser.CurrentUser;
            if (u == null) throw new ParseException(ParseException.ErrorCode.SessionMissing, function + " needs a logged-in user.");
            return u;
        }

        // Song names are stored in lower case and providers as typed; the callers send lower-cased text, so both match
        // as case-insensitive substrings.
        static ParseQuery<ParseObject> Like(ParseQuery<ParseObject> q, string key, string text)
        {
            return string.IsNullOrEmpty(text) ? q : q.WhereMatches(key, Regex.Escape(text), "i");
        }

        /// <summary>SearchPattern1/2 (songName), _P (Provider), _SP (both): most downloaded first, then newest.</summary>
        static string Search(string cls, string songName, string provider)
        {
            var q = Like(Like(ParseObject.GetQuery(cls), "songName", songName), "Provider", provider)
                .OrderByDescending("downloadCount").ThenByDescending("updatedAt").Limit(SearchLimit);
            return Format(q.Find());
        }

        /// <summary>GetMyPattern1/2 (and _Search by songName): the current user's patterns (founder), newest first.</summary>
        static string Mine(string cls, string songName)
        {
            var q = Like(ParseObject.GetQuery(cls).WhereEqualTo("founder", User("GetMyPattern")), "songName", songName)
                .OrderByDescending("updatedAt").Limit(MineLimit);
            return Format(q.Find());
        }

        static string Format(IEnumerable<ParseObject> patterns)
        {
            var sb = new StringBuilder();
            foreach (var p in patterns)
            {
                sb.Append(p.ObjectId).Append('|').Append(Num(p, "NoteCount")).Append('|').Append(Num(p, "SongLength")).Append('|')
                  .Append(Num(p, "Stars")).Append('|').Append(Num(p, "Ratings")).Append('|').Append(Num(p, "downloadCount")).Append('\n')
                  .Append(Line(p, "songName")).Append('\n')
                  .Append(Line(p, "Provider")).Append('\n');
            }
            return sb.ToString();
        }

        static string Num(ParseObject p, string key)
        {
            return p.TryGetValue<double>(key, out var d) ? d.ToString("R", CultureInfo.InvariantCulture) : "0";
        }

        static string Line(ParseObject p, string key)
        {
            return p.TryGetValue<string>(key, out var s) && s != null ? s.Replace('\r', ' ').Replace('\n', ' ') : string.Empty;
        }

        /// <summary>GetRewardCode(RewardId): the RewardCode object with that id; unknown → ObjectNotFound;
        /// already used → "used" (one line, which GameSetting reads as used); else marks it used and answers
        /// "Gem\nCrystal\nProgress1\nProgress2\nProgress3".</summary>
        static string RewardCode(string id)
        {
            if (string.IsNullOrEmpty(id)) throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No reward code given.");
            var code = ParseObject.GetQuery("RewardCode").Get(id);
            if (code.TryGetValue<bool>("Used", out var used) && used) return "used";
            code["Used"] = true;
            var user = ParseUser.CurrentUser;
            if (user != null) code["UsedBy"] = user.ObjectId;
            ParseStore.Save(code);
            return string.Join("\n", Int(code, "Gem"), Int(code, "Crystal"), Num(code, "Progress1"), Num(code, "Progress2"), Num(code, "Progress3"));
        }

        static string Int(ParseObject p, string key)
        {
            return p.TryGetValue<long>(key, out var n) ? n.ToString(CultureInfo.InvariantCulture) : "0";
        }

        /// <summary>setsignin: counts the current user's sign-in once a day ("signin", day kept in "signinDay");
        /// answers the count.</summary>
        static string SetSignin()
        {
            var user = User("setsignin");
            string today = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            if (!user.TryGetValue<string>("signinDay", out var day) || day != today)
            {
                user.Increment("signin");
                user["signinDay"] = today;
                ParseStore.Save(user);
            }
            return Int(user, "signin");
        }

        /// <summary>
        /// markSongPattern: with objectId (and chapter 1/2 or className) and mark (or rating) 0–5, records the current
        /// user's mark of that pattern (one per user, in "Marks") and sets "Ratings" to the average mark; answers it.
        /// Without an objectId (as the admin tool calls it) it marks every pattern of both chapters: "Ratings" is the
        /// average of its marks, or, for a pattern nobody marked, 5 × its downloads / the class's most downloads;
        /// answers "NotePattern:n NotePattern2:m" (patterns marked).
        /// </summary>
        static string MarkSongPattern(Dictionary<string, object> a)
        {
            string id = Arg(a, "objectId");
            if (id != null)
            {
                string cls = Arg(a, "className") ?? (Arg(a, "chapter") == "2" ? "NotePattern2" : "NotePattern");
                string markText = Arg(a, "mark") ?? Arg(a, "rating") ?? Arg(a, "Ratings");
                if (markText == null || !double.TryParse(markText, NumberStyles.Float, CultureInfo.InvariantCulture, out var mark))
                    throw new ParseException(ParseException.ErrorCode.ValidationFailed, "markSongPattern needs a mark.");
                mark = Math.Max(0, Math.Min(5, mark));
                var user = User("markSongPattern");
                var p = ParseObject.GetQuery(cls).Get(id);
                var marks = p.TryGetValue<Dictionary<string, object>>("Marks", out var m) && m != null ? m : new Dictionary<string, object>();
                marks[user.ObjectId] = mark;
                p["Marks"] = marks;
                p["Ratings"] = Average(marks);
                ParseStore.Save(p);
                return Num(p, "Ratings");
            }
            var counts = new List<string>();
            foreach (var cls in new[] { "NotePattern", "NotePattern2" })
            {
                var all = ParseObject.GetQuery(cls).Limit(int.MaxValue).Find();
                long most = all.Select(p => p.TryGetValue<long>("downloadCount", out var d) ? d : 0).DefaultIfEmpty(0).Max();
                int n = 0;
                foreach (var p in all)
                {
                    double r;
                    if (p.TryGetValue<Dictionary<string, object>>("Marks", out var marks) && marks != null && marks.Count > 0) r = Average(marks);
                    else r = most > 0 ? Math.Round(5.0 * (p.TryGetValue<long>("downloadCount", out var d) ? d : 0) / most, 1) : 0;
                    if (!p.TryGetValue<double>("Ratings", out var old) || old != r)
                    {
                        p["Ratings"] = r;
                        try { ParseStore.Save(p); n++; } catch (ParseException) { }
                    }
                }
                counts.Add(cls + ":" + n);
            }
            return string.Join(" ", counts);
        }

        static double Average(Dictionary<string, object> marks)
        {
            return marks.Count == 0 ? 0 : Math.Round(marks.Values.Average(v => Convert.ToDouble(v, CultureInfo.InvariantCulture)), 1);
        }
    }
}
