using System.Linq;
using Newtonsoft.Json.Linq;

namespace Render.Utils
{
    /// <summary>
    /// Dotted-path access to JSON; a null token reads as missing.
    /// </summary>
    public static class JSON
    {
        /// <summary>
        /// Example: Get({a: {b: 1}}, "a.b") gives 1; "" gives the token itself; missing gives null.
        /// </summary>
        public static JToken Get(JToken token, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return token;
            }

            foreach (string key in path.Split('.'))
            {
                token = (token as JObject)?[key];
            }

            return token;
        }

        /// <summary>
        /// Sets the value at path, creating the objects missing on the way.
        /// </summary>
        public static void Set(JToken token, string path, JToken value)
        {
            string[] keys = path.Split('.');
            JObject target = (JObject)token;
            foreach (string key in keys.Take(keys.Length - 1))
            {
                if (!(target[key] is JObject next))
                {
                    target[key] = next = new JObject();
                }

                target = next;
            }

            target[keys[keys.Length - 1]] = value;
        }

        public static bool BoolGet(JToken token, string path)
        {
            JToken value = Get(token, path);
            return value != null && value.Type != JTokenType.Null && value.Value<bool>();
        }

        public static int IntGet(JToken token, string path)
        {
            return (int)FloatGet(token, path);
        }

        /// <summary>
        /// Numbers and numeric strings ("50%" gives 50); anything else gives 0.
        /// </summary>
        public static float FloatGet(JToken token, string path)
        {
            JToken value = Get(token, path);
            if (value == null)
            {
                return 0f;
            }

            return value.Type == JTokenType.Integer || value.Type == JTokenType.Float ? value.Value<float>() : Number.FromString(value.ToString());
        }

        public static JObject JObjectGet(JToken token, string path)
        {
            return Get(token, path) as JObject ?? new JObject();
        }

        public static JArray JArrayGet(JToken token, string path)
        {
            return Get(token, path) as JArray ?? new JArray();
        }

        /// <summary>
        /// Deep merge of source into target, arrays replaced; returns target.
        /// </summary>
        public static JObject Merge(JObject target, JToken source)
        {
            if (source is JObject)
            {
                target.Merge(source, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            }

            return target;
        }

        /// <summary>
        /// The first item whose fields equal every field of query, else null.
        /// </summary>
        public static JToken Find(JArray array, JObject query)
        {
            return array?.FirstOrDefault(item => query.Properties().All(p => JToken.DeepEquals(item[p.Name], p.Value)));
        }
    }
}
