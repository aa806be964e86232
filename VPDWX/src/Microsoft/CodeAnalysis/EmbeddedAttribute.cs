namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// The Embedded Attribute used in injection of inner Attribute into
    /// User's main assembly
    ///
    /// This file is created due to the absence of above assembly from .NET framework
    /// </summary>
    internal sealed class EmbeddedAttribute : System.Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmbeddedAttribute"/> class.
        /// </summary>
        public EmbeddedAttribute()
        {
        }
    }
}
