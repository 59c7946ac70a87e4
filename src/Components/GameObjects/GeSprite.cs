using Newtonsoft.Json.Linq;
using Render.Scenes;
using UnityEngine.UI;

namespace Render.Components.GameObjects
{
    /// <summary>
    /// An image ("img"): the sprite named by url.
    /// </summary>
    public class GeSprite : Component
    {
        public GeSprite(GeScene scene, JObject config) : base(scene, config)
        {
            gameObject.AddComponent<Image>();
        }
    }
}
