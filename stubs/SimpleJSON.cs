// Stand-in for SimpleJSON: the nodes that the level file's save and load use, handed on to
// System.Text.Json.
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public class JSONNode
	{
		internal JsonNode node;
		internal JSONNode(JsonNode node) { this.node = node; }

		public JSONNode this[string key]
		{
			get { return new JSONNode(node[key]); }
			set { node[key] = value.node?.DeepClone(); }
		}
		public JSONNode this[int index] { get { return new JSONNode(node.AsArray()[index]); } }
		public int Count { get { return node is JsonArray a ? a.Count : node is JsonObject o ? o.Count : 0; } }
		/// <summary>
		/// Only string nodes give a Value here and a number node throws, whereas SimpleJSON turns
		/// any value into its text.
		/// </summary>
		public string Value { get { return node == null ? "" : node.GetValue<string>(); } }
		public int AsInt { get { return node == null ? 0 : node.GetValue<int>(); } }
		public bool AsBool { get { return node != null && node.GetValue<bool>(); } }
		public void Add(JSONNode item) { node.AsArray().Add(item.node); }
		public override string ToString() { return node == null ? "" : node.ToJsonString(); }

		public static implicit operator JSONNode(string s) { return new JSONNode(JsonValue.Create(s)); }
		public static implicit operator JSONNode(int i) { return new JSONNode(JsonValue.Create(i)); }
		public static implicit operator JSONNode(bool b) { return new JSONNode(JsonValue.Create(b)); }
	}

	public class JSONObject : JSONNode { public JSONObject() : base(new JsonObject()) {} }
	public class JSONArray : JSONNode { public JSONArray() : base(new JsonArray()) {} }

	public static class JSON
	{
		public static JSONNode Parse(string text) { return new JSONNode(JsonNode.Parse(text)); }
	}
}
