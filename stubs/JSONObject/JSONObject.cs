// Stand-in for the JSONObject library: parses JSON for real by handing it to System.Text.Json.
using System.Text.Json;

public class JSONObject
{
    private readonly JsonElement element;

    public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        using (JsonDocument document = JsonDocument.Parse(str))
        {
            element = document.RootElement.Clone();
        }
    }

    private JSONObject(JsonElement element)
    {
        this.element = element;
    }

    /// <summary>The field of that name, or null when it is missing.</summary>
    public JSONObject this[string key]
    {
        get
        {
            return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out JsonElement value)
                ? new JSONObject(value) : null;
        }
    }

    public JSONObject this[int index] { get { return new JSONObject(element[index]); } }

    public int Count { get { return element.ValueKind == JsonValueKind.Array ? element.GetArrayLength() : 0; } }

    public bool b { get { return element.ValueKind == JsonValueKind.True; } }

    public string str { get { return element.ValueKind == JsonValueKind.String ? element.GetString() : null; } }

    public float f { get { return element.ValueKind == JsonValueKind.Number ? element.GetSingle() : 0f; } }

    /// <summary>False for a missing field.</summary>
    public static implicit operator bool(JSONObject o)
    {
        return o != null;
    }
}
