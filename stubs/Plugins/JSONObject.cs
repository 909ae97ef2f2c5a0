// Stand-in for the JSONObject asset (Defective Studios). Parses JSON text into a tree for real
// (System.Text.Json does the parsing). Only what the game reads: the text constructor, GetField,
// list and str. Text that is not JSON gives an empty node (no fields, no list, str null), as the
// asset gives a NULL node, and is logged.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public class JSONObject
{
	/// <summary>Array elements, or the values of an object's fields in order.</summary>
	public List<JSONObject> list;

	/// <summary>The value of a string node; null for other nodes.</summary>
	public string str;

	// Field names of an object node, in the same order as list.
	private List<string> keys;

	public JSONObject (string str)
	{
		try {
			using (JsonDocument doc = JsonDocument.Parse (str ?? string.Empty)) {
				Fill (doc.RootElement);
			}
		} catch (JsonException e) {
			Debug.LogWarning ("JSONObject: improper JSON formatting: " + e.Message);
		}
	}

	private JSONObject (JsonElement element)
	{
		Fill (element);
	}

	private void Fill (JsonElement element)
	{
		switch (element.ValueKind) {
		case JsonValueKind.Object:
			list = new List<JSONObject> ();
			keys = new List<string> ();
			foreach (JsonProperty property in element.EnumerateObject ()) {
				keys.Add (property.Name);
				list.Add (new JSONObject (property.Value));
			}
			break;
		case JsonValueKind.Array:
			list = new List<JSONObject> ();
			foreach (JsonElement item in element.EnumerateArray ()) {
				list.Add (new JSONObject (item));
			}
			break;
		case JsonValueKind.String:
			str = element.GetString ();
			break;
		}
	}

	/// <summary>The value of the first field with that name, or null when absent or not an object.</summary>
	public JSONObject GetField (string name)
	{
		if (keys == null)
			return null;
		int index = keys.IndexOf (name);
		return index < 0 ? null : list [index];
	}
}
