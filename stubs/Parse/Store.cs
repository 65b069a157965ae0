// Replacement for the Parse backend: the data is kept in a JSON file (setting PARSE_DATA, default
// parse-data.json), {"Class": [ {"objectId": ..., fields...}, ... ], "_CurrentUser": {device: id}},
// read at each query and updated object by object at each save, so that games on one machine share it.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;

namespace Parse {
	internal static class Store {
		internal static string Path { get { return Environment.GetEnvironmentVariable("PARSE_DATA") ?? "parse-data.json"; } }

		internal static JsonObject Read() {
			return With(data => data);
		}

		// Reads, changes and writes the file under an exclusive lock, so two games don't mix their writes.
		internal static T With<T>(Func<JsonObject, T> change, bool write = false) {
			for (int attempt = 0; ; attempt++) {
				try {
					using (FileStream fs = new FileStream(Path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None)) {
						string text = new StreamReader(fs).ReadToEnd();
						JsonObject data = text.Trim().Length == 0 ? new JsonObject() : JsonNode.Parse(text).AsObject();
						T result = change(data);
						if (write) {
							fs.SetLength(0);
							StreamWriter w = new StreamWriter(fs);
							w.Write(data.ToJsonString(new System.Text.Json.JsonSerializerOptions { WriteIndented = true }));
							w.Flush();
						}
						return result;
					}
				} catch (IOException) when (attempt < 50) {
					Thread.Sleep(20);
				}
			}
		}

		internal static JsonArray Class(JsonObject data, string className) {
			if (!(data[className] is JsonArray list)) {
				data[className] = list = new JsonArray();
			}
			return list;
		}

		// The row of that objectId in a class, or null.
		internal static JsonObject Row(JsonArray list, string id) {
			return id == null ? null : list.OfType<JsonObject>().FirstOrDefault(r => (string)r["objectId"] == id);
		}

		internal static string NewId() { return Guid.NewGuid().ToString("N").Substring(0, 10); }
	}
}
