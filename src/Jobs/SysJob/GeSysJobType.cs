namespace Render.Scenes.Jobs.SysJob
{
    /// <summary>
    /// The sys commands; each but Default names a GeSys{Name}Subjob.
    /// </summary>
    public enum GeSysJobType
    {
        Default,
        CgOpen,
        Cg,
        EmptyCg,
        EmptySave,
        Exit,
        InitDb,
        Language,
        Load,
        Music,
        Reload,
        Resolution,
        Save,
        Sound,
        Voice
    }
}
