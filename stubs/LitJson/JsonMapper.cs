// Stand-in for the LitJson library (LitJson.JsonMapper): only the member the game calls,
// handing on to Newtonsoft.Json. Like LitJson it maps public fields and properties, and a
// field the JSON holds replaces the one the constructor made.
using Newtonsoft.Json;

namespace LitJson
{
    public static class JsonMapper
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }
    }
}
