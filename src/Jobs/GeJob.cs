/*
 * Base for jobs configured from JSON. SetConfig stores the raw config, parses the shared isActive
 * flag into jobConfig and then calls the OnSetConfig hook, so subclasses have their parsed config
 * before Execute. Unless it is overridden, ExecuteAsync runs Execute synchronously and returns a
 * completed task.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Render.Scenes.Jobs
{
    public abstract class GeJob : IJob
    {
        protected JObject jsonConfig;
        protected GeJobConfig jobConfig;

        /// <summary>
        /// Reads false, the struct default, until SetConfig has run.
        /// </summary>
        public bool IsActive => jobConfig.isActive;

        public void SetConfig(JObject jsonConfig)
        {
            this.jsonConfig = jsonConfig;
            jobConfig = new GeJobConfig(jsonConfig);

            OnSetConfig(jsonConfig);
        }

        protected virtual void OnSetConfig(JObject jsonConfig)
        {
            this.jsonConfig = jsonConfig;
        }

        public virtual void Execute(GeScene scene)
        {
        }

        public virtual Task ExecuteAsync(GeScene scene)
        {
            Execute(scene);
            return Task.CompletedTask;
        }
    }
}
