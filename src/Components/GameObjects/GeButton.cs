using Newtonsoft.Json.Linq;
using Render.Scenes;
using UnityEngine.UI;

namespace Render.Components.GameObjects
{
    /// <summary>
    /// A button ("btn"): an image with a text, clickable once a job binds it.
    /// </summary>
    public class GeButton : GeSprite
    {
        public GeButton(GeScene scene, JObject config) : base(scene, config)
        {
            gameObject.AddComponent<Text>();
            gameObject.AddComponent<Button>();
        }
    }
}
