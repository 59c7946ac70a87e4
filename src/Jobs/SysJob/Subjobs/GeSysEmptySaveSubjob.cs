/*
 * Calls Clear on a new Save object from the sys database; the scene is unused.
 */
using Render.Database.Sys;

namespace Render.Scenes.Jobs.SysJob.Subjobs
{
    public class GeSysEmptySaveSubjob : GeSysSubjob
    {
        public override void Execute(GeScene scene)
        {
            Save save = new Save();
            save.Clear();
        }
    }
}
