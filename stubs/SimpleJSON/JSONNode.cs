// Stand-in for SimpleJSON's JSONNode: a read-only node over System.Text.Json's parser.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        // default(JsonElement) (kind Undefined) stands for a missing node.
        readonly JsonElement element;

        JSONNode(JsonElement element)
        {
            this.element = element;
        }

        public static JSONNode Parse(string aJSON)
        {
            var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            using (JsonDocument doc = JsonDocument.Parse(aJSON, options))
            {
                return new JSONNode(doc.RootElement.Clone());
            }
        }

        // A missing key, or a key on a non-object, gives an empty node whose Value is "".
        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement child;
                if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(aKey, out child))
                {
                    return new JSONNode(child);
                }
                return new JSONNode(default(JsonElement));
            }
        }

        // A string's text, a number's or bool's raw text; "" for anything else.
        public string Value
        {
            get
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.String:
                        return element.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                        return element.GetRawText();
                    default:
                        return "";
                }
            }
        }

        public override string ToString()
        {
            return element.ValueKind == JsonValueKind.Undefined ? "" : element.GetRawText();
        }
    }
}
