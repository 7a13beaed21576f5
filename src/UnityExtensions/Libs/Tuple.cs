/*
 * Factory that builds a two-item Tuple with its types inferred from the arguments.
 */
using System;

namespace UnityExtensions.Libs
{
    [Serializable]
    public static class Tuple
    {
        public static Tuple<T1, T2> New<T1, T2>(T1 first, T2 second)
        {
            var tuple = new Tuple<T1, T2>(first, second);
            return tuple;
        }
    }
}
