/*
 * Forces a pending WPF render pass by synchronously invoking an empty delegate on the element's
 * dispatcher at Render priority.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace DravoVio.Device.Gensys2.View
{
    public static class ExtensionMethods
    {
        private static Action EmptyDelegate = delegate() { };

        public static void Refresh(this UIElement uiElement)
        {
            uiElement.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
        }
    }
}
