using System.Collections.Generic;

namespace Render.Components
{
    /// <summary>
    /// A scene's live elements, in the order they were created.
    /// </summary>
    public class ElementCollection : List<Component>, IElementCollection
    {
        public Component GetElement(string cid)
        {
            return Find(component => component.GetId() == cid);
        }

        /// <summary>
        /// Null, for an element that created nothing, is not added.
        /// </summary>
        public void AddElement(Component component)
        {
            if (component != null) Add(component);
        }
    }
}
