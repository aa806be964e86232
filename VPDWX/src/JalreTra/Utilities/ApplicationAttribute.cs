using System.Reflection;

namespace JalreTra.Utilities
{
    /// <summary>
    /// The program's own assembly attributes: its title, product, company, copyright and version.
    /// </summary>
    public static class ApplicationAttribute
    {
        private static readonly Assembly _assembly = typeof(ApplicationAttribute).Assembly;

        public static string Title => _assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title;

        public static string ProductName => _assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product;

        public static string CompanyName => _assembly.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company;

        /// <summary>
        /// All four parts, e.g. "1.2.3.4", as the update check compares them.
        /// </summary>
        public static string VersionFull => _assembly.GetName().Version.ToString();

        /// <summary>
        /// The version shown to the user, e.g. "1.2.3".
        /// </summary>
        public static string VersionString()
        {
            return _assembly.GetName().Version.ToString(3);
        }

        public static string CopyrightString()
        {
            return _assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright;
        }
    }
}
