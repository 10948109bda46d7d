// Stand-in for SimpleJSON's JSONNode: a read-only node; System.Text.Json does the parsing.
using System.Text.Json;

namespace SimpleJSON;

public class JSONNode
{
    // default(JsonElement), of kind Undefined, stands for a missing node.
    readonly JsonElement element;

    JSONNode(JsonElement element) { this.element = element; }

    public static JSONNode Parse(string aJSON)
    {
        using var doc = JsonDocument.Parse(aJSON, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
        return new JSONNode(doc.RootElement.Clone());
    }

    // A missing key, or a key on a node that is not an object, gives an empty node.
    public JSONNode this[string aKey] =>
        new(element.ValueKind == JsonValueKind.Object && element.TryGetProperty(aKey, out var child) ? child : default);

    // A string's text, a number's or bool's raw text, else "".
    public string Value => element.ValueKind switch
    {
        JsonValueKind.String => element.GetString(),
        JsonValueKind.Number or JsonValueKind.True or JsonValueKind.False => element.GetRawText(),
        _ => ""
    };

    public override string ToString() => element.ValueKind == JsonValueKind.Undefined ? "" : element.GetRawText();
}
