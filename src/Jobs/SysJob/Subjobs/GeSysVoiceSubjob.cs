/*
 * Voice subjobs behave exactly as music subjobs, resolved under the name "Voice".
 */
namespace Render.Scenes.Jobs.SysJob.Subjobs;

public class GeSysVoiceSubjob : GeSysMusicSubjob
{
}
