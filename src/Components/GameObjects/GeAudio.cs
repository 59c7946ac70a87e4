using Newtonsoft.Json.Linq;
using Render.Models;
using Render.Scenes;
using UnityEngine;

namespace Render.Components.GameObjects
{
    /// <summary>
    /// Music, sound or voice: plays the clip named by url when created, at "volume" times its
    /// channel's volume (sys.env.type.1). Audio outlives its scene: it hangs under App and stays in
    /// App.audios, and a new audio with the same _cid stops and replaces it.
    /// </summary>
    public class GeAudio : Component
    {
        public AudioSource audioSource;

        public GeAudio(GeScene scene, JObject config) : base(scene, config)
        {
            Component old = App.audios.Find(audio => audio.GetId() == GetId());
            if (old != null)
            {
                old.Invoke("stop");
                Object.Destroy(old.gameObject);
                App.audios.Remove(old);
            }

            App.audios.Add(this);
            gameObject.transform.SetParent(App.Singleton.transform);
            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.clip = Resources.Load<AudioClip>((string)config["url"]);
            float channel = Db.Get("sys.env." + GetGeType() + ".1")?.ToObject<float>() ?? 1f;
            audioSource.volume = (config["volume"]?.ToObject<float>() ?? 1f) * channel;
            audioSource.Play();
        }

        /// <summary>
        /// play, pause, resume, stop; SetVolume takes the volume as written in the current culture.
        /// </summary>
        public override void Invoke(string action, string[] args = null)
        {
            switch (action)
            {
                case "play":
                    audioSource.Play();
                    break;
                case "pause":
                    audioSource.Pause();
                    break;
                case "resume":
                    audioSource.UnPause();
                    break;
                case "stop":
                    audioSource.Stop();
                    break;
                case "SetVolume":
                    audioSource.volume = float.Parse(args[0]);
                    break;
            }
        }
    }
}
