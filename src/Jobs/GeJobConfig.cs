/*
 * Parses a job's isActive flag and treats a missing key as active, so jobs run unless disabled.
 */
using Newtonsoft.Json.Linq;
using Render.Utils;

namespace Render.Scenes.Jobs
{
    public struct GeJobConfig
    {
        public bool isActive;

        public GeJobConfig(JObject jsonConfig)
        {
            this.isActive = jsonConfig.ContainsKey("isActive") ? JSON.BoolGet(jsonConfig, "isActive") : true;
        }
    }
}
