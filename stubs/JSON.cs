// Replacement for the JSON.JSON encoder and decoder the scripts call, handing on to
// System.Text.Json. Objects decode to Hashtable, arrays to ArrayList, numbers to double.
using System.Collections;
using System.Text.Json;

namespace JSON {
	public class JSON {
		// null for text that is not JSON.
		public static object JsonDecode(string json) {
			try {
				using (JsonDocument document = JsonDocument.Parse(json)) return Convert(document.RootElement);
			} catch (JsonException) {
				return null;
			}
		}

		public static string JsonEncode(object value) { return JsonSerializer.Serialize(value); }

		static object Convert(JsonElement element) {
			switch (element.ValueKind) {
				case JsonValueKind.Object:
					Hashtable table = new Hashtable();
					foreach (JsonProperty p in element.EnumerateObject()) table[p.Name] = Convert(p.Value);
					return table;
				case JsonValueKind.Array:
					ArrayList list = new ArrayList();
					foreach (JsonElement e in element.EnumerateArray()) list.Add(Convert(e));
					return list;
				case JsonValueKind.Number: return element.GetDouble();
				case JsonValueKind.String: return element.GetString();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
