using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Render.Models;
using Render.Scenes;
using Render.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Render.Components
{
    /// <summary>
    /// Base of the elements: keeps the element's config and owns a GameObject named by its _cid,
    /// under its scene's.
    /// </summary>
    public class Component
    {
        protected readonly GeScene scene;
        protected readonly JObject config;
        public readonly GameObject gameObject;

        public Component(GeScene scene, JObject config)
        {
            this.scene = scene;
            this.config = config;
            // The config as created, before any patch.
            config["oriConfig"] = config.DeepClone();
            gameObject = new GameObject(GetId());
            gameObject.transform.SetParent(scene.transform);
        }

        /// <summary>
        /// Every component definition gets "id", "elements" and "props"; null gives an empty array.
        /// </summary>
        public static JArray Normalized(JArray components)
        {
            return new JArray((components ?? new JArray()).Select(definition => JSON.Merge(new JObject
            {
                ["id"] = null,
                ["elements"] = new JArray(),
                ["props"] = new JObject()
            }, definition)));
        }

        /// <summary>
        /// "click": the action runs when the GameObject's Button is clicked; other events are ignored.
        /// </summary>
        public void Bind(string eventName, Action action)
        {
            if (!"click".Equals(eventName)) return;
            Button button = gameObject.GetComponent<Button>() ?? gameObject.AddComponent<Button>();
            button.onClick.AddListener(() => action());
        }

        /// <summary>
        /// Playback and volume actions; elements that do not play ignore them.
        /// </summary>
        public virtual void Invoke(string action, string[] args = null)
        {
        }

        public void PatchConfig(JObject patch)
        {
            JSON.Merge(config, patch);
        }

        /// <summary>
        /// Applies the config: active, x/y position, alpha, text with ${} resolved against props
        /// (then parameters), and the sprite named by url.
        /// </summary>
        public virtual void Render(JObject props, JObject parameters)
        {
            gameObject.SetActive(!config.ContainsKey("isActive") || JSON.BoolGet(config, "isActive"));
            gameObject.transform.localPosition = new Vector3(JSON.FloatGet(config, "x"), JSON.FloatGet(config, "y"), 0);
            CanvasGroup group = gameObject.GetComponent<CanvasGroup>() ?? gameObject.AddComponent<CanvasGroup>();
            group.alpha = JSON.Get(config, "style.alpha") == null ? 1f : JSON.FloatGet(config, "style.alpha");
            Text text = gameObject.GetComponent<Text>();
            if (text != null)
            {
                text.text = TypeString.Stringlize((string)config["text"], props, parameters).ToString();
            }

            Image image = gameObject.GetComponent<Image>();
            string url = (string)config["url"];
            if (image != null && !string.IsNullOrEmpty(url))
            {
                image.sprite = Resources.Load<Sprite>(url);
            }
        }

        public JObject GetConfig()
        {
            return config;
        }

        public string GetGeType()
        {
            return (string)config["type"];
        }

        public string GetId()
        {
            return (string)config["_cid"];
        }
    }
}
