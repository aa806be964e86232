/*
 * Callback signature with no parameters and no return value, for subscribers.
 */
namespace RALTEMEX
{
    public delegate void StatusChanged();
}
