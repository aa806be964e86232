using System.Reflection;
using System.Runtime.Serialization;

namespace VPDWX.Tests
{
    internal static class Uninitialized
    {
        /// <summary>
        /// An object made without its constructor, with the given private fields set: for the
        /// classes whose field initializers reach Application.Current.Dispatcher, which Mono lacks.
        /// </summary>
        public static T Create<T>(params (string Field, object Value)[] fields)
        {
            var made = (T)FormatterServices.GetUninitializedObject(typeof(T));
            foreach (var (field, value) in fields)
                typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(made, value);
            return made;
        }
    }
}
