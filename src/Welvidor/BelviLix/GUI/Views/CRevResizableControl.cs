/*
 * Holds a panel's content and a minimized flag that a view model can bind two-way. Whenever the
 * flag changes, the change callback can pin the control's MinWidth and MaxWidth to the strip width
 * or to the normal limits, and then raises a bubbling routed event so an ancestor view can react,
 * for example by animating. The width limits are touched only when IsMinimizedStateChangeEnabled
 * is set and IsLocked is not, while the events are raised in every case.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Content panel that can be minimized to a narrow strip and maximized back; it raises
    /// ChangedToMinimized / ChangedToMaximized so that the hosting view can animate its width.
    /// </summary>
    public class CRevResizableControl : ContentControl
    {
        /// <summary>
        /// This property binds two-way by default, so a binding on IsMinimized writes a toggled
        /// value back to its source. WPF calls OnIsMinimizedChanged only when the value really
        /// changes, so setting the same value again raises no event.
        /// </summary>
        public static readonly DependencyProperty IsMinimizedProperty = DependencyProperty.Register(
            nameof(IsMinimized), typeof(bool), typeof(CRevResizableControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsMinimizedChanged));
        /// <summary>
        /// It is false by default, so until a user of the control sets it, minimizing changes no
        /// widths and only raises the events.
        /// </summary>
        public static readonly DependencyProperty IsMinimizedStateChangeEnabledProperty = DependencyProperty.Register(
            nameof(IsMinimizedStateChangeEnabled), typeof(bool), typeof(CRevResizableControl), new PropertyMetadata(false));
        public static readonly DependencyProperty IsLockedProperty = DependencyProperty.Register(
            nameof(IsLocked), typeof(bool), typeof(CRevResizableControl), new PropertyMetadata(false));
        /// <summary>
        /// While minimized, MinWidth and MaxWidth both take this width, in device-independent
        /// units; it is 18 by default.
        /// </summary>
        public static readonly DependencyProperty MinimizedWidthProperty = DependencyProperty.Register(
            nameof(MinimizedWidth), typeof(double), typeof(CRevResizableControl), new PropertyMetadata(18.0));
        /// <summary>
        /// These are the limits used when the control is restored. The defaults of 0 and positive
        /// infinity leave the width free once the control is maximized again.
        /// </summary>
        public static readonly DependencyProperty MinimumWidthProperty = DependencyProperty.Register(
            nameof(MinimumWidth), typeof(double), typeof(CRevResizableControl), new PropertyMetadata(0.0));
        public static readonly DependencyProperty MaximumWidthProperty = DependencyProperty.Register(
            nameof(MaximumWidth), typeof(double), typeof(CRevResizableControl), new PropertyMetadata(double.PositiveInfinity));
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            nameof(Orientation), typeof(Orientation), typeof(CRevResizableControl), new PropertyMetadata(Orientation.Vertical));
        public static readonly DependencyProperty WindowTitleProperty = DependencyProperty.Register(
            nameof(WindowTitle), typeof(string), typeof(CRevResizableControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// The event bubbles, so a handler set on an ancestor element is called, not only one set
        /// on the control itself.
        /// </summary>
        public static readonly RoutedEvent ChangedToMinimizedEvent = EventManager.RegisterRoutedEvent(
            "ChangedToMinimized", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CRevResizableControl));
        public static readonly RoutedEvent ChangedToMaximizedEvent = EventManager.RegisterRoutedEvent(
            "ChangedToMaximized", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CRevResizableControl));

        public event RoutedEventHandler ChangedToMinimized
        {
            add { AddHandler(ChangedToMinimizedEvent, value); }
            remove { RemoveHandler(ChangedToMinimizedEvent, value); }
        }

        public event RoutedEventHandler ChangedToMaximized
        {
            add { AddHandler(ChangedToMaximizedEvent, value); }
            remove { RemoveHandler(ChangedToMaximizedEvent, value); }
        }

        public bool IsMinimized { get => (bool)GetValue(IsMinimizedProperty); set => SetValue(IsMinimizedProperty, value); }
        public bool IsMinimizedStateChangeEnabled { get => (bool)GetValue(IsMinimizedStateChangeEnabledProperty); set => SetValue(IsMinimizedStateChangeEnabledProperty, value); }
        public bool IsLocked { get => (bool)GetValue(IsLockedProperty); set => SetValue(IsLockedProperty, value); }
        public double MinimizedWidth { get => (double)GetValue(MinimizedWidthProperty); set => SetValue(MinimizedWidthProperty, value); }
        public double MinimumWidth { get => (double)GetValue(MinimumWidthProperty); set => SetValue(MinimumWidthProperty, value); }
        public double MaximumWidth { get => (double)GetValue(MaximumWidthProperty); set => SetValue(MaximumWidthProperty, value); }
        public Orientation Orientation { get => (Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public string WindowTitle { get => (string)GetValue(WindowTitleProperty); set => SetValue(WindowTitleProperty, value); }

        private static void OnIsMinimizedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (CRevResizableControl)d;
            // A locked control keeps its size; the host still hears of the change.
            if (!control.IsLocked && control.IsMinimizedStateChangeEnabled)
            {
                // Setting MinWidth and MaxWidth to the same value pins the width. With the
                // defaults, minimizing sets both to 18; restoring sets MinWidth to 0 and MaxWidth
                // to infinity, which gives layout the full range again.
                control.MinWidth = (bool)e.NewValue ? control.MinimizedWidth : control.MinimumWidth;
                control.MaxWidth = (bool)e.NewValue ? control.MinimizedWidth : control.MaximumWidth;
            }
            // The event is raised after the width limits are set, so a handler already sees the
            // new limits.
            control.RaiseEvent(new RoutedEventArgs((bool)e.NewValue ? ChangedToMinimizedEvent : ChangedToMaximizedEvent, control));
        }
    }
}
