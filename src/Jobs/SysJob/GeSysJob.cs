/*
 * Runs a system command job. On config it parses the command and the delay. On execute it asks
 * GeSysSubjobFactory for the matching subjob, hands it the same raw JSON and runs it, either at
 * once or after the delay in milliseconds. When the factory returns null, nothing runs.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Render.Scenes.Jobs.SysJob.Subjobs;

namespace Render.Scenes.Jobs.SysJob
{
    public class GeSysJob : GeJob
    {
        private GeSysJobConfig _sysConfig;

        protected override void OnSetConfig(JObject jsonConfig)
        {
            base.OnSetConfig(jsonConfig);
            // Parsed after the base class stores jsonConfig, which Execute later forwards to the
            // subjob.
            _sysConfig = new GeSysJobConfig(jsonConfig);
        }

        public override void Execute(GeScene scene)
        {
            GeSysSubjob subjob = GeSysSubjobFactory.Create(_sysConfig);
            if (subjob != null)
            {
                subjob.SetConfig(jsonConfig);
                InvokeDelay(scene, subjob, _sysConfig.Delay);
            }
        }

        public override Task ExecuteAsync(GeScene scene)
        {
            GeSysSubjob subjob = GeSysSubjobFactory.Create(_sysConfig);
            if (subjob != null)
            {
                subjob.SetConfig(jsonConfig);
                InvokeDelayAsync(scene, subjob, _sysConfig.Delay);
            }

            return Task.CompletedTask;
        }

        private void InvokeDelay(GeScene scene, GeSysSubjob subjob, int delay)
        {
            if (delay <= 0)
            {
                subjob.Execute(scene);
                return;
            }

            // A positive delay starts a task on the current synchronization context's scheduler,
            // so the subjob resumes on that context after Task.Delay. Execute returns before the
            // subjob runs.
            Task.Factory.StartNew(async () =>
            {
                await Task.Delay(delay);
                subjob.Execute(scene);
            }, System.Threading.CancellationToken.None, TaskCreationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private async Task InvokeDelayAsync(GeScene scene, GeSysSubjob subjob, int delay)
        {
            // A zero or negative delay runs the subjob straight away.
            if (delay > 0)
            {
                await Task.Delay(delay);
            }

            await subjob.ExecuteAsync(scene);
        }
    }
}
