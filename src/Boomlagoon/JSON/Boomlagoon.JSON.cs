/*
 * Adds a stack-style Pop to List that removes and returns the last element; an empty list throws.
 */
using System.Collections.Generic;

namespace Boomlagoon.JSON
{
    public static class Extensions
    {
        public static T Pop<T>(this List<T> list)
        {

            T temp = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            return temp;
        }
    }
}
