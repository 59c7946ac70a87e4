/*
 * A text element whose Text component Component.Render fills from the config's resolved "text".
 */
using Newtonsoft.Json.Linq;
using Render.Scenes;
using UnityEngine.UI;

namespace Render.Components.GameObjects
{
    public class GeText : Component
    {
        public GeText(GeScene scene, JObject config) : base(scene, config)
        {
            gameObject.AddComponent<Text>();
        }
    }
}
