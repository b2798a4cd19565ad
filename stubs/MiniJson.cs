// Stand-in for the MiniJSON helper, which can't be had here: DictionaryFromJson hands the text on
// to Newtonsoft.Json and turns the result into the plain shapes MiniJSON gives: Dictionary<string,
// object> for objects, List<object> for arrays, bool, long (integers) or double, string and null.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class MiniJsonExtensions
{
    /// <summary>
    /// Parses json (throws on malformed text); returns null when the top level is not an object.
    /// </summary>
    public static Dictionary<string, object> DictionaryFromJson(this string json)
    {
        // Date-like strings stay strings; text after the value throws.
        JToken token = JsonConvert.DeserializeObject<JToken>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
        return ToPlain(token) as Dictionary<string, object>;
    }

    private static object ToPlain(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                Dictionary<string, object> dict = new Dictionary<string, object>();
                foreach (JProperty property in ((JObject)token).Properties())
                {
                    dict[property.Name] = ToPlain(property.Value);
                }
                return dict;
            case JTokenType.Array:
                List<object> list = new List<object>();
                foreach (JToken item in (JArray)token)
                {
                    list.Add(ToPlain(item));
                }
                return list;
            case JTokenType.Integer:
                object value = ((JValue)token).Value;
                return value is long ? value : (object)(double)token;
            case JTokenType.Float:
                return (double)token;
            case JTokenType.String:
                return (string)token;
            case JTokenType.Boolean:
                return (bool)token;
            case JTokenType.Null:
            case JTokenType.Undefined:
                return null;
            default:
                return token.ToString();
        }
    }
}
