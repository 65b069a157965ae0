// Replacement for the Parse SDK's ParseObject, ParseQuery, ParseUser, ParseFacebookUtils and
// ParseException, over the data file of Store.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Parse {

	public class ParseObject {
		internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
		readonly HashSet<string> dirty = new HashSet<string>();
		static readonly string[] hidden = { "objectId", "authData" };
		public string ClassName { get; private set; }
		public string ObjectId { get; internal set; }

		internal ParseObject(string className) { ClassName = className; }

		internal static T FromJson<T>(JsonObject json, Func<T> create) where T : ParseObject {
			T obj = create();
			obj.ObjectId = (string)json["objectId"];
			foreach (var pair in json.Where(p => !hidden.Contains(p.Key))) {
				obj.values[pair.Key] = FromNode(pair.Value);
			}
			return obj;
		}

		static object FromNode(JsonNode node) {
			if (node is JsonObject o) {
				return o.ToDictionary(p => p.Key, p => p.Value == null ? null : FromNode(p.Value) as string ?? p.Value.ToJsonString());
			}
			if (node is JsonValue v) {
				JsonElement e = v.GetValue<JsonElement>();
				switch (e.ValueKind) {
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: long l; return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				}
			}
			return node == null ? null : node.ToJsonString();
		}

		static JsonNode ToNode(object value) {
			if (value is IDictionary<string, string> d) {
				JsonObject o = new JsonObject();
				foreach (var pair in d) {
					o[pair.Key] = pair.Value;
				}
				return o;
			}
			return JsonSerializer.SerializeToNode(value);
		}

		public object this[string key] {
			get { return values[key]; }
			set { values[key] = value; dirty.Add(key); }
		}

		public bool IsKeyDirty(string key) { return dirty.Contains(key); }

		// Throws KeyNotFoundException for a missing key, as the SDK does.
		public T Get<T>(string key) {
			object value = values[key];
			Type t = typeof(T);
			if (t == typeof(int)) return (T)(object)Convert.ToInt32(value);
			if (t == typeof(bool)) return (T)(object)Convert.ToBoolean(value);
			if (t == typeof(string)) return (T)(object)(value as string ?? Convert.ToString(value));
			if (t == typeof(IDictionary<string, string>)) return (T)(object)new Dictionary<string, string>((IDictionary<string, string>)value);
			return (T)value;
		}

		// Writes the keys set since the last save into this object's row; a new object gets a row.
		public Task SaveAsync() {
			Store.With(data => {
				JsonArray list = Store.Class(data, ClassName);
				JsonObject row = Store.Row(list, ObjectId);
				if (row == null) {
					ObjectId = ObjectId ?? Store.NewId();
					row = new JsonObject { ["objectId"] = ObjectId };
					list.Add(row);
					dirty.UnionWith(values.Keys);
				}
				foreach (string key in dirty) {
					row[key] = ToNode(values[key]);
				}
				return 0;
			}, true);
			dirty.Clear();
			// The save is written before the task is returned, so callers get a task that has
			// already finished, unlike the SDK, whose save completes later over the network.
			return Task.CompletedTask;
		}

		public static ParseQuery<ParseObject> GetQuery(string className) {
			return new ParseQuery<ParseObject>(className, json => FromJson(json, () => new ParseObject(className)));
		}
	}

	public class ParseQuery<T> where T : ParseObject {
		readonly string className;
		readonly Func<JsonObject, T> create;
		readonly List<KeyValuePair<string, object>> constraints = new List<KeyValuePair<string, object>>();

		internal ParseQuery(string className, Func<JsonObject, T> create) {
			this.className = className;
			this.create = create;
		}

		public ParseQuery<T> WhereEqualTo(string key, object value) {
			ParseQuery<T> q = new ParseQuery<T>(className, create);
			q.constraints.AddRange(constraints);
			q.constraints.Add(new KeyValuePair<string, object>(key, value));
			return q;
		}

		// Faults with a ParseException when nothing matches.
		public Task<T> FirstAsync() {
			JsonObject row = Store.Class(Store.Read(), className).OfType<JsonObject>().FirstOrDefault(r => constraints.All(c => r[c.Key] != null
				&& JsonNode.DeepEquals(r[c.Key], JsonSerializer.SerializeToNode(c.Value))));
			// The task is decided on the spot from one read of the data file, while the SDK's
			// query finishes after a network round trip.
			return row == null
				? Task.FromException<T>(new ParseException(ParseException.ErrorCode.ObjectNotFound, "no results found for query"))
				: Task.FromResult(create(row));
		}
	}

	// The current user is kept per DEVICE_ID in the data file, so it survives a restart.
	public class ParseUser : ParseObject {
		static string cachedFor;
		static ParseUser current;

		internal ParseUser() : base("_User") {}

		static string Device { get { return UnityEngine.SystemInfo.deviceUniqueIdentifier; } }

		public static ParseUser CurrentUser {
			get {
				string key = Store.Path + "\n" + Device;
				if (cachedFor != key) {
					cachedFor = key;
					JsonObject data = Store.Read();
					string id = (string)(data["_CurrentUser"] as JsonObject)?[Device];
					JsonObject row = Store.Row(Store.Class(data, "_User"), id);
					current = row == null ? null : FromJson(row, () => new ParseUser());
				}
				return current;
			}
		}

		internal static void SetCurrent(ParseUser user) {
			Store.With(data => {
				if (!(data["_CurrentUser"] is JsonObject devices)) {
					data["_CurrentUser"] = devices = new JsonObject();
				}
				devices[Device] = user == null ? null : user.ObjectId;
				return 0;
			}, true);
			cachedFor = Store.Path + "\n" + Device;
			current = user;
		}

		public static void LogOut() { SetCurrent(null); }
	}

	public static class ParseFacebookUtils {
		// Signs in the user linked to that Facebook id, created at its first login.
		public static Task<ParseUser> LogInAsync(string facebookId, string accessToken, DateTime expiration) {
			JsonObject auth = new JsonObject { ["id"] = facebookId, ["access_token"] = accessToken, ["expiration_date"] = expiration.ToString("o") };
			ParseUser user = Store.With(data => {
				JsonArray users = Store.Class(data, "_User");
				JsonObject row = users.OfType<JsonObject>().FirstOrDefault(r => (string)r["authData"]?["facebook"]?["id"] == facebookId);
				if (row == null) {
					row = new JsonObject { ["objectId"] = Store.NewId() };
					users.Add(row);
				}
				row["authData"] = new JsonObject { ["facebook"] = auth };
				return ParseObject.FromJson(row, () => new ParseUser());
			}, true);
			ParseUser.SetCurrent(user);
			// The access token is only stored, and the task is returned already finished. The SDK
			// signs in through the Parse server.
			return Task.FromResult(user);
		}
	}

	public class ParseException : Exception {
		/// <summary>
		/// Only two of the SDK's many error codes are defined.
		/// </summary>
		public enum ErrorCode { OtherCause = -1, ObjectNotFound = 101 }
		public ErrorCode Code { get; private set; }
		public ParseException(ErrorCode code, string message) : base(message) { Code = code; }
	}
}
