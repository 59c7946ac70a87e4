/*
 * A job configured from JSON, then run on a scene, either synchronously or awaited.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Render.Scenes.Jobs
{
    public interface IJob
    {
        bool IsActive { get; }

        void SetConfig(JObject jsonConfig);

        void Execute(GeScene scene);

        Task ExecuteAsync(GeScene scene);
    }
}
