using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Render.Scenes;
using Render.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Render.Components.GameObjects
{
    /// <summary>
    /// Steps the sprites of "frames" (urls) every "interval" milliseconds while it plays; it plays
    /// from creation until paused or stopped.
    /// </summary>
    public class GeAnimation : GeSprite
    {
        private bool playing = true;
        private int frame;

        public GeAnimation(GeScene scene, JObject config) : base(scene, config)
        {
            Step();
        }

        public override void Invoke(string action, string[] args = null)
        {
            switch (action)
            {
                case "play":
                case "resume":
                    playing = true;
                    break;
                case "pause":
                    playing = false;
                    break;
                case "stop":
                    playing = false;
                    frame = 0;
                    break;
            }
        }

        private async void Step()
        {
            JArray frames = JSON.JArrayGet(config, "frames");
            // Runs on the main thread until the GameObject is destroyed.
            while (gameObject != null && frames.Count > 0)
            {
                gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>((string)frames[frame % frames.Count]);
                await Task.Delay(Math.Max(JSON.IntGet(config, "interval"), 16));
                if (playing) frame++;
            }
        }
    }
}
