/*
 * Each change of IsOpen runs OnPropertyChanged, which either builds and shows the window or closes
 * it. _window holds the one open window between those calls.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Xaml.Interactivity;

namespace AvalonStudio.Utils.Behaviors
{
    /// <summary>
    /// Opens a window of WindowType, with DataContext, as a dialog over the window of the control it
    /// is attached to while IsOpen is true, and closes it when IsOpen turns false. Closing the
    /// window itself turns IsOpen false.
    /// </summary>
    public class OpenCloseWindowBehavior : Behavior<Control>
    {
        public static readonly StyledProperty<Type> WindowTypeProperty =
            AvaloniaProperty.Register<OpenCloseWindowBehavior, Type>(nameof(WindowType));

        /// <summary>
        /// Two-way by default, so the reset to false after the window closes flows back to the
        /// bound source.
        /// </summary>
        public static readonly StyledProperty<bool> IsOpenProperty =
            AvaloniaProperty.Register<OpenCloseWindowBehavior, bool>(nameof(IsOpen), defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Read only when the window opens; later changes do not reach a window already shown.
        /// </summary>
        public static readonly StyledProperty<object> DataContextProperty =
            AvaloniaProperty.Register<OpenCloseWindowBehavior, object>(nameof(DataContext));

        private Window _window;

        public Type WindowType
        {
            get => GetValue(WindowTypeProperty);
            set => SetValue(WindowTypeProperty, value);
        }

        public bool IsOpen
        {
            get => GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public object DataContext
        {
            get => GetValue(DataContextProperty);
            set => SetValue(DataContextProperty, value);
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            if (change.Property != IsOpenProperty)
                return;
            // The null check keeps a repeated true from opening a second window.
            if (IsOpen && _window == null)
            {
                // WindowType must be a Window with a public parameterless constructor, or this
                // line throws.
                var window = _window = (Window)Activator.CreateInstance(WindowType);
                window.DataContext = DataContext;
                window.Closed += (s, e) =>
                {
                    // _window is cleared first, so the change to false below finds nothing to
                    // close and does not call Close again.
                    _window = null;
                    IsOpen = false;
                };
                window.ShowDialog((Window)TopLevel.GetTopLevel(AssociatedObject));
            }
            else if (!IsOpen)
            {
                _window?.Close();
            }
        }
    }
}
