/*
 * Replaces the operating system's window chrome with controls from the window's own template and
 * drives them in code. OnApplyTemplate finds the caption buttons and drag parts by name and hooks
 * them. HookDrag works in three steps that share the drag fields: a press records the start state,
 * each move then resizes or moves the window, and a release or lost capture clears the state.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;

namespace AvalonStudio.Shell.Controls
{
    /// <summary>
    /// A window that draws its own chrome from the MetroWindow template: the title bar moves it,
    /// the caption buttons minimise, maximise or restore and close it, and the eight grips resize it.
    /// </summary>
    public class MetroWindow : Window
    {
        public static readonly StyledProperty<bool> ClientDecorationsProperty =
            AvaloniaProperty.Register<MetroWindow, bool>(nameof(ClientDecorations), true);

        public static readonly StyledProperty<object> TitleBarContentProperty =
            AvaloniaProperty.Register<MetroWindow, object>(nameof(TitleBarContent));

        // The pointer's screen point, the window's position and its size when a drag began, and
        // which edges the drag moves: -1 the left or top edge, 1 the right or bottom, 0 neither.
        // The title bar moves both edges of each axis, so it moves the window.
        private PixelPoint _dragStart, _startPosition;
        private Size _startSize;
        private (int X, int Y, bool Move)? _drag;

        public MetroWindow()
        {
            // With system decorations off, the template's title bar and grips are the only way to
            // move or resize the window.
            SystemDecorations = SystemDecorations.None;
        }

        public bool ClientDecorations
        {
            get => GetValue(ClientDecorationsProperty);
            set => SetValue(ClientDecorationsProperty, value);
        }

        public object TitleBarContent
        {
            get => GetValue(TitleBarContentProperty);
            set => SetValue(TitleBarContentProperty, value);
        }

        /// <summary>
        /// Because this returns MetroWindow, subclasses still match styles whose selector is
        /// MetroWindow.
        /// </summary>
        protected override Type StyleKeyOverride => typeof(MetroWindow);

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);

            // Every part is optional. If the template lacks a named button, that action is simply
            // not wired.
            if (e.NameScope.Find<Button>("minimiseButton") is Button minimise)
                minimise.Click += (s, a) => WindowState = WindowState.Minimized;
            if (e.NameScope.Find<Button>("restoreButton") is Button restore)
                restore.Click += (s, a) => WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            if (e.NameScope.Find<Button>("closeButton") is Button close)
                close.Click += (s, a) => Close();

            // The title bar moves the window rather than resizing it. Each grip passes the edge
            // signs described at the drag fields.
            HookDrag(e, "titlebar", 0, 0, true);
            HookDrag(e, "topHorizontalGrip", 0, -1);
            HookDrag(e, "bottomHorizontalGrip", 0, 1);
            HookDrag(e, "leftVerticalGrip", -1, 0);
            HookDrag(e, "rightVerticalGrip", 1, 0);
            HookDrag(e, "topLeftGrip", -1, -1);
            HookDrag(e, "topRightGrip", 1, -1);
            HookDrag(e, "bottomLeftGrip", -1, 1);
            HookDrag(e, "bottomRightGrip", 1, 1);
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            // Keeps the :maximised pseudo-class in step with WindowState so that styles can react
            // to it.
            if (change.Property == WindowStateProperty)
                PseudoClasses.Set(":maximised", WindowState == WindowState.Maximized);
        }

        private void HookDrag(TemplateAppliedEventArgs e, string name, int x, int y, bool move = false)
        {
            if (e.NameScope.Find<Control>(name) is not Control part)
                return;

            part.PointerPressed += (s, a) =>
            {
                // Only the left button starts a drag. A press with any other button returns before
                // Handled is set.
                if (!a.GetCurrentPoint(part).Properties.IsLeftButtonPressed)
                    return;
                _drag = (x, y, move);
                // Screen coordinates are used because the window itself moves during the drag,
                // which would shift any window-relative point.
                _dragStart = this.PointToScreen(a.GetPosition(this));
                _startPosition = Position;
                _startSize = Bounds.Size;
                // Capturing the part keeps move events arriving after the pointer leaves a thin
                // grip mid-drag.
                a.Pointer.Capture(part);
                a.Handled = true;
            };
            part.PointerMoved += (s, a) =>
            {
                // Moves with no drag in progress, such as hovering, are ignored.
                if (_drag is not (int dx, int dy, bool moving))
                    return;
                var delta = this.PointToScreen(a.GetPosition(this)) - _dragStart;
                if (moving)
                {
                    Position = _startPosition + delta;
                    return;
                }
                var scale = DesktopScaling;
                // Pixel deltas are divided by DesktopScaling to get size units. Example: left grip
                // (dx -1), start width 800, scaling 1.5, pointer moved -150 px gives width = 800 +
                // (-1)(-150)/1.5 = 900, unless MinWidth is larger.
                var width = Math.Max(MinWidth, _startSize.Width + dx * delta.X / scale);
                var height = Math.Max(MinHeight, _startSize.Height + dy * delta.Y / scale);
                // For a left or top edge, the position shifts by the size change in pixels so the
                // opposite edge stays put. In the example above, X shifts by (800 - 900) * 1.5 =
                // -150. Once the MinWidth clamp takes hold, the edge stops moving.
                Position = new PixelPoint(
                    dx < 0 ? _startPosition.X + (int)((_startSize.Width - width) * scale) : _startPosition.X,
                    dy < 0 ? _startPosition.Y + (int)((_startSize.Height - height) * scale) : _startPosition.Y);
                // Only the axes a grip moves are written, so a side grip never changes the other
                // dimension.
                if (dx != 0) Width = width;
                if (dy != 0) Height = height;
            };
            // Releasing the button or losing capture ends the drag, after which moves are ignored.
            part.PointerReleased += (s, a) => _drag = null;
            part.PointerCaptureLost += (s, a) => _drag = null;
        }
    }
}
