using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;
using Render.Models;
using Render.Scenes.Jobs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Render.Tests
{
    /// <summary>
    /// Starts App on a game file in a folder, as the Player does, and runs the stand-in's frames.
    /// </summary>
    public static class Host
    {
        public static string Folder;
        public static StringWriter Output;

        public static string Log => File.ReadAllText(Path.Combine(Folder, "Player.log"));

        static Host()
        {
            // The frames sleep on a pool thread here, unlike the Player's main thread; enough pool
            // threads keep the delays' timers from waiting for one.
            ThreadPool.SetMinThreads(16, 16);
        }

        /// <summary>
        /// Plays game (JSON; single quotes do; plugins default to none) until its first scene is up.
        /// </summary>
        public static void Start(string game, string folder = null)
        {
            EngineLoop.Reset();
            Db.Install(new JObject(), true);
            Folder = folder ?? Directory.CreateTempSubdirectory().FullName;
            JObject json = JObject.Parse(game);
            json["plugins"] ??= new JArray();
            File.WriteAllText(Path.Combine(Folder, "Save_Draft.json"), json.ToString());
            Application.streamingAssetsPath = Application.persistentDataPath = Folder;
            Console.SetOut(Output = new StringWriter());
            new GameObject("App").AddComponent<App>();
            EngineLoop.Run(200);
        }

        /// <summary>
        /// Runs jobs on the main scene as a click's binding does, then frames for ms.
        /// </summary>
        public static void Jobs(string jobs, int ms = 200)
        {
            _ = GeJobFactory.RunJobsAsync(App.scene, JArray.Parse(jobs));
            if (ms > 0) EngineLoop.Run(ms);
        }

        public static void Click(string cid, int ms = 200)
        {
            GameObject.Find(cid).GetComponent<Button>().onClick.Invoke();
            if (ms > 0) EngineLoop.Run(ms);
        }

        public static string Text(string cid)
        {
            return GameObject.Find(cid)?.GetComponent<Text>()?.text;
        }

        public static string Sprite(string cid)
        {
            return GameObject.Find(cid)?.GetComponent<Image>()?.sprite?.name;
        }

        public static Vector3 Position(string cid)
        {
            return GameObject.Find(cid).transform.localPosition;
        }

        public static AudioSource Audio(string cid)
        {
            return GameObject.Find(cid)?.GetComponent<AudioSource>();
        }
    }
}
