/*
 * Provides a boolean attached property that closes a window from binding or markup. Setting Close
 * on a window or on any element inside one runs OnCloseChanged. That method finds the window,
 * which is either the element itself or its containing window, and closes it only when the new
 * value is true.
 */
using System;
using System.Windows;

namespace VPDWX.Common
{
    public static class CloseWindowAttachedBehavior
    {
        public static readonly DependencyProperty CloseProperty =
           DependencyProperty.RegisterAttached("Close", typeof(bool), typeof(CloseWindowAttachedBehavior),
           new PropertyMetadata(false, OnCloseChanged));

        private static DependencyObject PassThroughNonNull(DependencyObject obj)
        {
            if(obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            return obj;
        }

        public static bool GetClose(DependencyObject obj)
        {
            return (bool)PassThroughNonNull(obj).GetValue(CloseProperty);
        }

        public static void SetClose(DependencyObject obj, bool value)
        {
            PassThroughNonNull(obj).SetValue(CloseProperty, value);
        }

        private static void OnCloseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Window win = d as Window;
            // A child element is not a Window, so Window.GetWindow walks up to the window that
            // hosts it.
            if (win == null)
            win = Window.GetWindow(d);
            // The value is read back instead of taken from e, and setting it to false never closes
            // anything.
            if (GetClose(d)) win.Close();
        }
    }
}
