using System.IO;
using System.Linq;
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

        /// <summary>
        /// An object made by its constructor up to the step that reads the string table: for the
        /// dialogs' view models whose constructor looks up their title there, as StringTable.Get
        /// reads Application.Current, whose assembly (PresentationFramework) Mono lacks.
        /// </summary>
        public static T UpToTheStringTable<T>(params object[] arguments)
        {
            var made = (T)FormatterServices.GetUninitializedObject(typeof(T));
            try
            {
                typeof(T).GetConstructors().Single().Invoke(made, arguments);
            }
            catch (TargetInvocationException e) when ((e.InnerException as FileNotFoundException)?.FileName.StartsWith("PresentationFramework") ?? false)
            {
            }
            return made;
        }
    }
}
