using System;

namespace Render.GenericUtils.FastEnum
{
    public enum EParseCase
    {
        Matched
    }

    public static class FastEnum<T> where T : struct, Enum
    {
        /// <summary>
        /// Matched: the name must equal a member's name exactly; numbers and other cases fail.
        /// </summary>
        public static bool TryParse(string name, out T value, EParseCase parseCase)
        {
            value = default;
            if (!Enum.IsDefined(typeof(T), name))
            {
                return false;
            }

            value = Enum.Parse<T>(name);
            return true;
        }
    }
}
