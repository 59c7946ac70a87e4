namespace Render.Components
{
    public interface IElementCollection
    {
        /// <summary>
        /// The element with this _cid, or null.
        /// </summary>
        Component GetElement(string cid);

        void AddElement(Component component);
    }
}
