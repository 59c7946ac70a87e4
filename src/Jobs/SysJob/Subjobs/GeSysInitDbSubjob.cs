/*
 * Reinstalls the db from the db section of the static game JSON, passing true as the second
 * argument.
 */
using Newtonsoft.Json.Linq;
using Render.Models;

namespace Render.Scenes.Jobs.SysJob.Subjobs
{
    public class GeSysInitDbSubjob : GeSysSubjob
    {
        public override void Execute(GeScene scene)
        {
            JObject db = (JObject)Render.Models.Game.staticGameJson.GetValue("db");
            Render.Models.Db.Install(db, true);
        }
    }
}
