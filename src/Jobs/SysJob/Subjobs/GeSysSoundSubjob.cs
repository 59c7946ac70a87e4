/*
 * Reuses the music subjob unchanged; the command name selects the db key and the audio type.
 */
using Newtonsoft.Json.Linq;
using Render.Models;
using Render.Utils;

namespace Render.Scenes.Jobs.SysJob.Subjobs
{
    public class GeSysSoundSubjob : GeSysMusicSubjob
    {
    }
}
