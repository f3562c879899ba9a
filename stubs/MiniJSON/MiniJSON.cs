// Stand-in for MiniJSON (the Prime31 flavour of the community JSON script) and its MiniJsonExtensions:
// JSON text to and from Hashtable (objects), ArrayList (arrays), string, double (numbers), bool and null.
// The reading and writing are handed on to System.Text.Json.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class MiniJSON {
	// null when the text is not JSON
	public static object jsonDecode(string json) {
		if (string.IsNullOrEmpty(json)) return null;
		try {
			using (JsonDocument document = JsonDocument.Parse(json)) {
				return toObject(document.RootElement);
			}
		} catch (JsonException) {
			return null;
		}
	}

	static object toObject(JsonElement element) {
		switch (element.ValueKind) {
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty property in element.EnumerateObject()) table[property.Name] = toObject(property.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in element.EnumerateArray()) list.Add(toObject(item));
				return list;
			case JsonValueKind.String: return element.GetString();
			case JsonValueKind.Number: return element.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}

	public static string jsonEncode(object json) {
		MemoryStream stream = new MemoryStream();
		using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) {
			write(writer, json);
		}
		return Encoding.UTF8.GetString(stream.ToArray());
	}

	static void write(Utf8JsonWriter writer, object value) {
		if (value == null) {
			writer.WriteNullValue();
			return;
		}
		switch (Type.GetTypeCode(value.GetType())) {
			case TypeCode.Boolean: writer.WriteBooleanValue((bool)value); return;
			case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
			case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
				writer.WriteNumberValue(Convert.ToInt64(value)); return;   // enums too, as their number
			case TypeCode.Single: writer.WriteNumberValue((float)value); return;
			case TypeCode.Double: case TypeCode.Decimal: writer.WriteNumberValue(Convert.ToDouble(value)); return;
		}
		if (value is IDictionary) {
			writer.WriteStartObject();
			foreach (DictionaryEntry entry in (IDictionary)value) {
				writer.WritePropertyName(entry.Key.ToString());
				write(writer, entry.Value);
			}
			writer.WriteEndObject();
		} else if (value is IEnumerable && !(value is string)) {
			writer.WriteStartArray();
			foreach (object item in (IEnumerable)value) write(writer, item);
			writer.WriteEndArray();
		} else {
			writer.WriteStringValue(value.ToString());
		}
	}
}

public static class MiniJsonExtensions {
	public static string toJson(this Hashtable obj) {
		return MiniJSON.jsonEncode(obj);
	}
}
