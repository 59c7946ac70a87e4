using Newtonsoft.Json.Linq;
using Render.Models;
using Render.Utils;

namespace Render.Scenes
{
    public struct GeSceneConfig
    {
        public bool SkipDBJob;

        public GeSceneConfig(JObject jsonConfig)
        {
            // Reads the scene-level skipDbJob flag from the scene's JSON config into SkipDBJob.
            this.SkipDBJob = JSON.BoolGet(jsonConfig, "skipDbJob");
        }
    }
}
