using System;
using System.Reflection;

namespace Tests
{
    /// <summary>
    /// Reaches the private fields and protected event raisers that the tests drive.
    /// </summary>
    static class Reflect
    {
        const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, Hidden).GetValue(owner);
        }

        public static void Raise(object owner, string method, EventArgs e)
        {
            owner.GetType().GetMethod(method, Hidden).Invoke(owner, new object[] { e });
        }
    }
}
