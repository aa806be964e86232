using System.Windows;

namespace VPDWX.Utilities.Transition
{
    /// <summary>
    /// A change of view from one content to the next, as a TransitionSelector picks it. Nothing in
    /// the program selects or runs one.
    /// </summary>
    public abstract class Transition : DependencyObject
    {
    }
}
