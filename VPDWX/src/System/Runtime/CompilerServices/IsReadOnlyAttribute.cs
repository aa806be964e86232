/*
 * An empty internal attribute declared under System.Runtime.CompilerServices so code in this
 * assembly can refer to it.
 */
namespace System.Runtime.CompilerServices
{
    internal sealed class IsReadOnlyAttribute : Attribute
    {
    }
}
