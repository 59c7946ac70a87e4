/*
 * Calls Reset on a new Cg object from the sys database; the scene is not used.
 */
using Render.Database.Sys;
using Render.Models;
using UnityEngine;

namespace Render.Scenes.Jobs.SysJob.Subjobs
{
    public class GeSysEmptyCgSubjob : GeSysSubjob
    {
        public override void Execute(GeScene scene)
        {
            Cg c = new Cg();
            c.Reset();
        }
    }
}
