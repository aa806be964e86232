/*
 * Base selector whose SelectTransition yields null unless a subclass overrides it.
 */
using System.Windows;

namespace VPDWX.Utilities.Transition
{
    public class TransitionSelector : DependencyObject
    {
        public virtual Transition SelectTransition(
            object oldContent, object newContent)
            => null;
    }
}
