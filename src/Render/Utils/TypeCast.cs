namespace Render.Utils
{
    /// <summary>
    /// Imported statically by the scene helper and the db job; holds nothing they call.
    /// </summary>
    public static class TypeCast
    {
    }
}
