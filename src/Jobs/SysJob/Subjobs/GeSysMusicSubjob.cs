/*
 * Sets a volume for the audio type named by the command and stores it under sys.env.<command>.1.
 * It then notifies watchers and rescales every current audio component of that type.
 */
using Newtonsoft.Json.Linq;
using Render.Models;
using Render.Utils;

namespace Render.Scenes.Jobs.SysJob.Subjobs
{
    public class GeSysMusicSubjob : GeSysSubjob
    {
        public override void Execute(GeScene scene)
        {
            JObject jArgs = GetArgs(scene, this.jsonConfig);
            string sysName = (string)this.jsonConfig.GetValue("command");
            // The volume defaults to 0.6 when the args have none.
            float volume = jArgs.ContainsKey("volume") ? JSON.FloatGet(jArgs, "volume") : 0.6f;
            Db.Set("sys.env." + sysName + ".1", volume);

            // Notify the watchers
            JObject watchJson = new JObject()
            {
                ["to"] = "sys.env." + sysName + ".1"
            };
            scene.WatchHandler(watchJson);

            foreach (Render.Components.Component audio in App.audios)
            {
                float originalVolume = Render.Utils.JSON.Get(audio.GetConfig(), "oriConfig.volume")?.ToObject<float>() ?? 1f;
                // Scaled by each audio's configured volume: 0.6 times an oriConfig volume of 0.5
                // gives 0.3. A missing oriConfig volume counts as 1.
                float newVolume = volume * originalVolume;

                // Command names double as audio types, so the command music only touches audio
                // whose type is music.
                if (sysName.Equals(audio.GetGeType()))
                {
                    audio.Invoke("SetVolume", new string[] { newVolume.ToString() });
                }
            }
        }
    }
}
