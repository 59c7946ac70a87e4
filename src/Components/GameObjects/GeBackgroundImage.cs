using Newtonsoft.Json.Linq;
using Render.Scenes;

namespace Render.Components.GameObjects
{
    /// <summary>
    /// The scene's background ("bg"), an image that the game file orders first.
    /// </summary>
    public class GeBackgroundImage : GeSprite
    {
        public GeBackgroundImage(GeScene scene, JObject config) : base(scene, config)
        {
        }
    }
}
