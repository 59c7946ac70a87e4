using System;

namespace Render.Scenes.Jobs
{
    /// <summary>
    /// Execute order for loading system
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class GeJobOrderAttribute : Attribute
    {
        /// <summary>
        /// Order value stored by the attribute; defaults to 0.
        /// </summary>
        public int Order { get; }

        public GeJobOrderAttribute(int order = 0)
        {
            Order = order;
        }
    }
}
