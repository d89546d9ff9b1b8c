using System;

namespace VallaTra.Utils
{
    /// <summary>
    /// Walks the values of an enum in declaration order: the first call returns the first value,
    /// and after the last value it starts again.
    /// </summary>
    public class EnumGenerator<T> where T : struct, Enum
    {
        private readonly T[] values = (T[])Enum.GetValues(typeof(T));
        private int index = -1;

        public T GetNext()
        {
            index = (index + 1) % values.Length;
            return values[index];
        }
    }
}
