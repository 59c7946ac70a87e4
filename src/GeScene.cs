using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Render.Components;
using Render.Models;
using Render.Scenes.Helpers;
using Render.Scenes.Jobs;
using Render.Scenes.Lifecycle;
using Render.Scenes.Lifecycle.States;
using Render.Utils;
using UnityEngine;
using Component = Render.Components.Component;

namespace Render.Scenes
{
    /// <summary>
    /// A scene or plugin while it plays: drives its lifecycle from Update, holds its props and
    /// elements, and runs the jobs of its game data.
    /// </summary>
    public class GeScene : MonoBehaviour
    {
        public AbstractBaseScene model;
        public string uuid;
        public GeSceneConfig config;
        // "beforeMount" while mounting, "createBind" until the mounted jobs, "destroy" and
        // "destroyed" while leaving.
        public string _lifecycle = "";
        public JObject props = new JObject();
        // props translated, as the jobs and elements read them.
        public JObject propsT = new JObject();
        public readonly ElementCollection Elements = new ElementCollection();
        public bool stopAllEvents;
        public bool needRenderAll;
        public bool isCreatedBind;
        private readonly SceneStateMachine _stateMachine = new SceneStateMachine();

        public string CurrentLifecycle => _lifecycle;
        public bool SkipDBJob => config.SkipDBJob;
        // The raw element configs; element jobs before mount patch them.
        public JArray modelElements => model.Elements;

        public string GetId()
        {
            return uuid;
        }

        public JObject GetProps()
        {
            return propsT;
        }

        public void SetProps(JObject propsConfig, JObject parameters, JArray t)
        {
            propsT = GeSceneHelper.SetProps(props, propsConfig, parameters, t);
        }

        private void Start()
        {
            _stateMachine.NextState(new BeforeCreateState());
        }

        /// <summary>
        /// One lifecycle step a frame; after the bind state, the mounted jobs.
        /// </summary>
        private async void Update()
        {
            if (_stateMachine.MoveNext()) _stateMachine.Invoke(this);
            if (needRenderAll)
            {
                needRenderAll = false;
                RerenderAll();
            }

            if (isCreatedBind && "createBind".Equals(_lifecycle))
            {
                _lifecycle = "mounted";
                await GeJobFactory.RunJobsAsync(this, model.Mounted);
            }
        }

        /// <summary>
        /// Runs the before_mount jobs, then creates the elements.
        /// </summary>
        public async Task BeforeMount()
        {
            _lifecycle = "beforeMount";
            await GeJobFactory.RunJobsAsync(this, model.BeforeMount);
            foreach (JObject element in modelElements)
            {
                Elements.AddElement(AddGameObject((JObject)element.DeepClone()));
            }

            _lifecycle = "createBind";
        }

        /// <summary>
        /// Runs before_destroy, then destroyed, then recycles the scene.
        /// </summary>
        public async void Leave()
        {
            _stateMachine.SetCancel();
            _lifecycle = "destroy";
            await GeJobFactory.RunJobsAsync(this, model.BeforeDestroy);
            _lifecycle = "destroyed";
            await GeJobFactory.RunJobsAsync(this, model.Destroyed);
            RecycleOrClear();
        }

        public void RecycleOrClear()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Creates and renders an element from its config (translated first); null when it
        /// creates nothing.
        /// </summary>
        public Component AddGameObject(JObject config)
        {
            Component component = GeSceneHelper.CreateGameObject(this, (string)config["type"], GeSceneHelper.TranslateElement(config));
            component?.Render(GetProps(), model.Parameters);
            return component;
        }

        public void RerenderAll()
        {
            Elements.ForEach(element => element.Render(GetProps(), model.Parameters));
        }

        /// <summary>
        /// Each watch entry {from: db path, to: prop} copies the stored value into the prop.
        /// </summary>
        public void SetWatch()
        {
            foreach (JObject watch in model.Watch)
            {
                CopyWatched(watch);
            }
        }

        /// <summary>
        /// Copies again for the entries watching the path the job wrote ("to").
        /// </summary>
        public void WatchHandler(JObject job)
        {
            foreach (JObject watch in model.Watch.Where(watch => JToken.DeepEquals(watch["from"], job["to"])))
            {
                CopyWatched(watch);
            }

            needRenderAll = true;
        }

        private void CopyWatched(JObject watch)
        {
            string to = (string)watch["to"];
            propsT[to] = props[to] = Db.Get((string)watch["from"])?.DeepClone();
        }

        /// <summary>
        /// The first active scene job goes: to its "to"; with "ifs" to the first that holds, else
        /// to "else.to"; with neither to the main scene's next.
        /// </summary>
        public void RunSceneJobs(JArray jobs, string scope)
        {
            foreach (JObject job in jobs)
            {
                if (!"scene".Equals((string)job["type"]) || !new GeJobConfig(job).isActive) continue;
                JToken to = job["to"];
                if (job.ContainsKey("ifs"))
                {
                    JToken branch = JSON.JArrayGet(job, "ifs").FirstOrDefault(ifs => Scene.Holds(JSON.JObjectGet(ifs, "if"), GetProps()));
                    to = branch == null ? JSON.Get(job, "else.to") : branch["to"];
                }
                else if (to == null)
                {
                    to = App.game.NextScene(App.game.FindSceneByUuid(App.scene.uuid))?["uuid"];
                }

                NextScene(job, new JObject
                {
                    ["action"] = "next",
                    ["payload"] = new JObject { ["to"] = to }
                });
                return;
            }
        }

        public void NextScene(JObject job, JObject args)
        {
            App.NextScene(this, job, args);
        }

        /// <summary>
        /// Each effect {target, duration, style}: after duration (ms) the style is patched into the
        /// target, or every element without one, and rendered.
        /// </summary>
        public Task RunEffects(JArray effects)
        {
            return Task.WhenAll(effects.Select(async effect =>
            {
                await Task.Delay(JSON.IntGet(effect, "duration"));
                JObject patch = new JObject { ["style"] = JSON.JObjectGet(effect, "style").DeepClone() };
                GeSceneHelper.FormatGameObjData(patch, GetProps());
                string target = (string)effect["target"];
                foreach (Component element in Elements.Where(element => target == null || target == element.GetId()))
                {
                    element.PatchConfig(patch);
                    element.Render(GetProps(), model.Parameters);
                }
            }));
        }

        /// <summary>
        /// Null for no effects; else the effects, aimed at the component where they name no target.
        /// </summary>
        public ElementEffects PrepareElementEffects(Component component, JArray effects)
        {
            if (effects.Count == 0) return null;
            JArray aimed = (JArray)effects.DeepClone();
            foreach (JObject effect in aimed)
            {
                effect["target"] ??= component.GetId();
            }

            return new ElementEffects(this, aimed);
        }

        public class ElementEffects
        {
            private readonly GeScene scene;
            private readonly JArray effects;

            public ElementEffects(GeScene scene, JArray effects)
            {
                this.scene = scene;
                this.effects = effects;
            }

            public Task PlayAnim()
            {
                return scene.RunEffects(effects);
            }
        }
    }
}
