/*
 * Callback signature whose handler receives an Exception and returns nothing.
 */
using System;

namespace RALTEMEX
{
    public delegate void OpenFailed(Exception ex);
}
