/*
 * Opens a URL from the job config after passing it through I18n.Trans with the config's t array.
 * It does nothing when the result is null or empty.
 */
using Newtonsoft.Json.Linq;
using Render.Models;
using Render.Utils;
using UnityEngine;

namespace Render.Scenes.Jobs.WebviewJob
{
    public class GeWebviewJob : GeJob
    {
        /// <summary>
        /// Holds the openURL string and the t array, which OnSetConfig reads once.
        /// </summary>
        public struct GeWebviewJobConfig
        {
            public string openURL;
            public JArray t;

            public GeWebviewJobConfig(JObject jsonConfig)
            {
                this.openURL = (string) jsonConfig.GetValue("openURL");
                this.t = JSON.JArrayGet(jsonConfig, "t");
            }
        }

        private GeWebviewJobConfig _webviewConfig;
        protected override void OnSetConfig(JObject jsonConfig)
        {
            base.OnSetConfig(jsonConfig);
            _webviewConfig = new GeWebviewJobConfig(jsonConfig);
        }

        public override void Execute(GeScene scene)
        {
 
            string url = _webviewConfig.openURL;
            // The empty check comes after translation, so it applies to the translated value.
            url = I18n.Trans("openURL", _webviewConfig.t, url);
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            Application.OpenURL(url);
        }
    }
}
