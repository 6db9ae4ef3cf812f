/*
 * Exposes one static Init entry that takes a Type and an object.
 */
using System;

namespace Core.Debugging
{
    public static class Debugger
    {
        public static void Init(Type systemsType, object arg2)
        {
        }
    }
}
