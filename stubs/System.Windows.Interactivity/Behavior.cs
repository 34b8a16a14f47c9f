// Stand-in for System.Windows.Interactivity Behavior/Behavior<T> (Blend SDK, not served here): the base
// PrinoTo.UI.Common's DragInCanvasBehavior derives from. No XAML here attaches a behaviour (Interaction.Behaviors is
// not used), so attaching is not stood in.
using System.Windows;

namespace System.Windows.Interactivity
{
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        protected virtual void OnAttached() { }

        protected virtual void OnDetaching() { }
    }
}
