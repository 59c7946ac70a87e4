using System.Globalization;
using Newtonsoft.Json.Linq;

namespace Render.Utils
{
    public static class Number
    {
        /// <summary>
        /// Invariant culture; "50%" gives 50; what does not parse gives 0.
        /// </summary>
        public static float FromString(string str)
        {
            float.TryParse(str?.TrimEnd('%'), NumberStyles.Float, CultureInfo.InvariantCulture, out float value);
            return value;
        }

        /// <summary>
        /// A number or numeric string under key, as an int; missing gives 0.
        /// </summary>
        public static int Parse(JObject obj, string key)
        {
            return JSON.IntGet(obj, key);
        }
    }
}
