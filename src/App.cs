using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Render.Components;
using Render.Database;
using Render.Models;
using Render.Scenes;
using Render.Utils;
using UnityEngine;
using Component = Render.Components.Component;

namespace Render
{
    /// <summary>
    /// The start: loads the game file, the store and the language, shows the first scene, and
    /// switches scenes and plugins for the jobs.
    /// </summary>
    public class App : MonoBehaviour
    {
        public static App Singleton;
        // The game's "app" object.
        public static JObject options;
        // Every audio element while it exists.
        public static List<Component> audios;
        public static Game game;
        // The main scene; plugins show over it.
        public static GeScene scene;
        private static List<GeScene> plugins;

        private void Start()
        {
            Singleton = this;
            audios = new List<Component>();
            plugins = new List<GeScene>();
            game = new Game(JObject.Parse(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Save_Draft.json"))));
            options = JSON.JObjectGet(game.GetGameJson(), "app");
            I18n.SetConfig(JSON.JArrayGet(game.GetGameJson(), "i18n"));
            Db.Install(JSON.JObjectGet(game.GetGameJson(), "db"), false);
            LocalDb.Singleton.Load("sys");
            I18n.SetLocale((string)Db.Get("sys.env.language.1") ?? "");
            // The scene after seq -1 at the root: seq 0, or a folder's first scene.
            scene = Open(game.NextScene(new JObject { ["seq"] = -1 }), null, new GeSceneConfig(), false);
        }

        /// <summary>
        /// args {action "next"|"init", payload}: "next" leaves the main scene for payload.to (a
        /// folder's first scene for a folder), closing the plugins with stopAllPlugin; "init" builds
        /// the asking scene or plugin again. The payload is the new scene's config; its sounds are
        /// created and played.
        /// </summary>
        public static void NextScene(GeScene from, JObject job, JObject args)
        {
            JObject payload = JSON.JObjectGet(args, "payload");
            GeSceneConfig config = new GeSceneConfig(payload);
            GeScene leaving = from;
            GeScene next;
            if ("init".Equals((string)args["action"]))
            {
                bool isPlugin = from.model is Plugin;
                JObject data = isPlugin ? game.FindPluginByUuid(from.uuid) : game.FindSceneByUuid(from.uuid);
                next = Open(data, from.model.Job, config, isPlugin);
                if (isPlugin) plugins[plugins.IndexOf(from)] = next;
                else scene = next;
            }
            else
            {
                JObject data = game.FindSceneByUuid((string)payload["to"]);
                if (data == null) return;
                if ("folder".Equals((string)data["type"])) data = game.NextScene(data);
                if (JSON.BoolGet(payload, "stopAllPlugin"))
                {
                    plugins.ForEach(plugin => plugin.Leave());
                    plugins.Clear();
                }

                leaving = scene;
                next = scene = Open(data, job, config, false);
            }

            leaving.Leave();
            foreach (JObject sound in JSON.JArrayGet(payload, "sounds"))
            {
                next.AddGameObject((JObject)sound.DeepClone());
            }
        }

        /// <summary>
        /// action "open" shows the plugin over the main scene (built again when open); "close"
        /// removes it.
        /// </summary>
        public static void RunPluginJob(string to, JObject job)
        {
            GeScene open = plugins.Find(plugin => plugin.uuid == to);
            if (open != null)
            {
                plugins.Remove(open);
                open.Leave();
            }

            JObject data = "open".Equals((string)job["action"]) ? game.FindPluginByUuid(to) : null;
            if (data != null) plugins.Add(Open(data, job, new GeSceneConfig(), true));
        }

        private static GeScene Open(JObject data, JObject job, GeSceneConfig config, bool isPlugin)
        {
            AbstractBaseScene model = isPlugin ? new Plugin(data) { Job = job } : new Scene(data, job);
            GeScene geScene = new GameObject(model.Uuid).AddComponent<GeScene>();
            geScene.transform.SetParent(Singleton.transform);
            if (!isPlugin) geScene.transform.SetAsFirstSibling();
            geScene.model = model;
            geScene.uuid = model.Uuid;
            geScene.config = config;
            return geScene;
        }
    }
}
