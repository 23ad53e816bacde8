// Umeng analytics stand-in: the JSON node that src/Umeng/JSON.cs parses into; System.Text.Json builds the tree.
using System.Text.Json;

namespace Umeng
{
    public class JSONNode
    {
        private readonly JsonElement value;

        private JSONNode(JsonElement value)
        {
            this.value = value;
        }

        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument doc = JsonDocument.Parse(aJSON))
            {
                return new JSONNode(doc.RootElement.Clone());
            }
        }
    }
}
