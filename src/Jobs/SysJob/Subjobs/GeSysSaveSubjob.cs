/*
 * Saves a record under the resolved key argument that holds the original configs of the audio
 * sources that are playing. It then saves the sys local db.
 */
using Newtonsoft.Json.Linq;
using Render.Database;
using Render.Database.Sys;
using Render.Models;
using Render.Utils;
using UnityEngine;

namespace Render.Scenes.Jobs.SysJob.Subjobs
{
    public class GeSysSaveSubjob : GeSysSubjob
    {
        public override void Execute(GeScene scene)
        {
            string key = GetKey(scene, jsonConfig);
            SaveCb(scene, key);
        }

        private void SaveCb(GeScene scene, string key)
        {
            JArray audioConfigs = new JArray();

            // Record current audio sources should be played
            foreach (Components.GameObjects.GeAudio audio in App.audios)
            {
                // Only playing sources are recorded, and sources without an oriConfig are skipped.
                // The load subjob passes this list on as the payload sounds.
                if (audio.audioSource.isPlaying)
                {
                    JObject audioConfig = JSON.JObjectGet(audio.GetConfig(), "oriConfig");

                    if (audioConfig != null)
                    {
                        audioConfigs.Add(audioConfig);
                    }
                }
            }

            // Save to local db
            Render.Models.Db.Save(key, new JObject()
            {
                // Record audio sources
                ["sounds"] = audioConfigs
            });

            Render.Database.LocalDb.Singleton.Save("sys");
        }
    }
}
