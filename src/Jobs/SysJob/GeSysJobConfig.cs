/*
 * Parses a sys job's command name into a GeSysJobType and reads its delay.
 */
using Newtonsoft.Json.Linq;
using Render.GenericUtils.FastEnum;
using Render.Utils;

namespace Render.Scenes.Jobs.SysJob
{
    public struct GeSysJobConfig
    {
        public GeSysJobType SysJobType;
        public int Delay;

        public GeSysJobConfig(JObject jsonConfig)
        {
            this.SysJobType = Parse((string)jsonConfig.GetValue("command"));
            this.Delay = Number.Parse(jsonConfig, "delay");
        }

        public static GeSysJobType Parse(string jobStr)
        {
            // Only the first letter is raised, so "initDb" becomes "InitDb" before parsing.
            jobStr = jobStr.Substring(0, 1).ToUpper() + jobStr.Substring(1); // make first letter upper
            if (!FastEnum<GeSysJobType>.TryParse(jobStr, out GeSysJobType sysType, EParseCase.Matched))
            {
                LogLog.Error("Not support sys command " + jobStr);
                // After logging, an unknown command falls back to Default.
                return GeSysJobType.Default;
            }

            return sysType;
        }
    }
}
