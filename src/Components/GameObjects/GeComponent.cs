/*
 * Builds an element from an entry of the game's shared components: each listed element is created
 * through the scene, moved under this GameObject and rendered with it.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Render.Models;
using Render.Scenes;
using Render.Utils;

namespace Render.Components.GameObjects
{
    /// <summary>
    /// An instance of an entry of the game's "components", named by "component": that entry's
    /// elements become its children.
    /// </summary>
    public class GeComponent : Component
    {
        private readonly List<Component> children = new List<Component>();

        public GeComponent(GeScene scene, JObject config) : base(scene, config)
        {
            JToken definition = JSON.Find(JSON.JArrayGet(Game.staticGameJson, "components"), new JObject
            {
                ["id"] = config["component"]
            });
            foreach (JObject element in JSON.JArrayGet(definition, "elements"))
            {
                // Cloned because element constructors and patches write into their config, which
                // must not change the game data.
                Component child = scene.AddGameObject((JObject)element.DeepClone());
                if (child == null) continue;
                // Children stay out of the scene's Elements, so RerenderAll reaches them only
                // through this Render and effects never target them.
                child.gameObject.transform.SetParent(gameObject.transform);
                children.Add(child);
            }
        }

        public override void Render(JObject props, JObject parameters)
        {
            base.Render(props, parameters);
            children.ForEach(child => child.Render(props, parameters));
        }
    }
}
