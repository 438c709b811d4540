/*
 * Headless Avalonia UI tests that open the shell window for a ShellViewModel and check its theme,
 * window chrome, dock area, toolbar, key bindings, modal dialog and maximised look. The tests
 * drive the window through simulated mouse and keyboard input. OpenShell has to run first, because
 * the template parts the other helpers search for only exist once the window is shown and laid
 * out. After each input or view-model change, Dispatcher.UIThread.RunJobs is called so that queued
 * bindings and layout finish before the asserts. The static ShellViewModel.Instance, the settings
 * file in TestApp.ConfigFolder and Application.Current.Resources are shared between tests, so each
 * test sets the ones it depends on.
 */
using System.IO;
using Path = System.IO.Path;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Shape = Avalonia.Controls.Shapes.Path;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using AvalonStudio.Controls;
using AvalonStudio.GlobalSettings;
using AvalonStudio.Shell.Controls;
using CommunityToolkit.Mvvm.Input;
using Dock.Avalonia.Controls;
using Xunit;

namespace AvalonStudio.Shell.Tests
{
    /// <summary>
    /// A concrete dialog view model with no members of its own; the dialog test expects the dialog
    /// host to show a TestDialogView for it.
    /// </summary>
    public class TestDialogViewModel : ModalDialogViewModel { }

    /// <summary>
    /// A minimal view whose fixed text makes it easy to spot in the dialog's visual tree.
    /// </summary>
    public class TestDialogView : TextBlock
    {
        public TestDialogView() => Text = "Dialog content";
    }

    public class ShellTests
    {
        /// <summary>
        /// Sets the static instance before creating the window, so the window is built for the view
        /// model the test keeps and later checks (for example vm.Root against the dock's Layout).
        /// RunJobs then flushes pending layout and bindings so that template parts can be found.
        /// </summary>
        private static MetroWindow OpenShell(ShellViewModel vm = null)
        {
            ShellViewModel.Instance = vm ?? new ShellViewModel();
            var window = App.CreateShellWindow();
            window.Show();
            Dispatcher.UIThread.RunJobs();
            return window;
        }

        /// <summary>
        /// Searches the rendered visual tree, not the logical tree, so template parts such as the
        /// title bar and grips are reachable; First throws if no control of that type and name
        /// exists.
        /// </summary>
        private static T Part<T>(Visual root, string name) where T : Control =>
            root.GetVisualDescendants().OfType<T>().First(c => c.Name == name);

        /// <summary>
        /// Presses and releases at the control's centre, translated into the coordinates of the
        /// given window; .Value throws if the control is not in that window's visual tree.
        /// </summary>
        private static void Click(Window window, Control control)
        {
            var centre = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), window).Value;
            window.MouseDown(centre, MouseButton.Left);
            window.MouseUp(centre, MouseButton.Left);
            Dispatcher.UIThread.RunJobs();
        }

        /// <summary>
        /// One press, a single move by the offset, then a release at the moved point. Moving the
        /// title bar of a window at (100,100) by (50,30) leaves it at (150,130).
        /// </summary>
        private static void Drag(Window window, Control control, Vector by)
        {
            var from = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), window).Value;
            window.MouseDown(from, MouseButton.Left);
            window.MouseMove(from + by);
            window.MouseUp(from + by, MouseButton.Left);
            Dispatcher.UIThread.RunJobs();
        }

        /// <summary>
        /// Throws InvalidCastException for any brush that is not a solid colour brush.
        /// </summary>
        private static Color ColorOf(IBrush brush) => ((ISolidColorBrush)brush).Color;

        [AvaloniaFact]
        public void ShellWindowOpensThemed()
        {
            var window = OpenShell();

            Assert.Equal(Color.Parse("#FF2D2D30"), ColorOf(window.Background));
            var title = window.GetVisualDescendants().OfType<TextBlock>().First(t => t.Text == "Shell");
            Assert.Equal(Color.Parse("#FFDEDEDE"), ColorOf(title.Foreground));
            Assert.Equal(new Thickness(1), window.BorderThickness);
            Assert.IsType<ShellView>(window.Content);
            // Rendering a frame works because TestApp turns headless drawing off and uses Skia.
            Assert.NotNull(window.CaptureRenderedFrame());
        }

        [AvaloniaFact]
        public void ChromeMovesMinimisesMaximisesRestoresClosesAndResizes()
        {
            var window = OpenShell();
            window.Position = new PixelPoint(100, 100);

            Drag(window, Part<DockPanel>(window, "titlebar"), new Vector(50, 30));
            Assert.Equal(new PixelPoint(150, 130), window.Position);

            // Growing by (40,20) to 1064×720 implies that the window starts at 1024×700.
            Drag(window, Part<Grid>(window, "bottomRightGrip"), new Vector(40, 20));
            Assert.Equal(new Size(1064, 720), new Size(window.Width, window.Height));
            // Dragging the left grip by -30 widens the window from 1064 to 1094 and moves it from
            // x 150 to 120, so its right edge stays where it was.
            Drag(window, Part<Grid>(window, "leftVerticalGrip"), new Vector(-30, 0));
            Assert.Equal(1094, window.Width);
            Assert.Equal(new PixelPoint(120, 130), window.Position);

            // The same restore button toggles between Maximized and Normal.
            Click(window, Part<Button>(window, "restoreButton"));
            Assert.Equal(WindowState.Maximized, window.WindowState);
            Click(window, Part<Button>(window, "restoreButton"));
            Assert.Equal(WindowState.Normal, window.WindowState);
            Click(window, Part<Button>(window, "minimiseButton"));
            Assert.Equal(WindowState.Minimized, window.WindowState);

            // The window is still minimised from the click before, so it is made Normal again
            // before the close button is clicked.
            window.WindowState = WindowState.Normal;
            Click(window, Part<Button>(window, "closeButton"));
            Assert.False(window.IsVisible);
        }

        [AvaloniaFact]
        public void DockAreaAndStandardToolbarShow()
        {
            var vm = new ShellViewModel();
            var window = OpenShell(vm);

            var dock = window.GetVisualDescendants().OfType<DockControl>().Single();
            Assert.Same(vm.Root, dock.Layout);
            // A height above 600 shows that the dock fills most of the 700-pixel window, not just
            // a small strip.
            Assert.True(dock.Bounds.Height > 600);

            var toolbar = window.GetVisualDescendants().OfType<ToolBar>().Single();
            var build = new Button { Content = "Build" };
            // Adding to the view model's collection must place the button inside the existing
            // toolbar and make the toolbar visible; setting the collection to null below must hide
            // the toolbar again.
            vm.StandardToolbar.Add(build);
            Dispatcher.UIThread.RunJobs();
            Assert.True(toolbar.IsVisible);
            Assert.Same(toolbar, build.FindAncestorOfType<ToolBar>());

            vm.StandardToolbar = null;
            Dispatcher.UIThread.RunJobs();
            Assert.False(toolbar.IsVisible);
        }

        [AvaloniaFact]
        public void CtrlShiftDEnablesDebugModeAndViewModelKeyBindingsWork()
        {
            var vm = new ShellViewModel();
            var ran = 0;
            vm.KeyBindings.Add(new KeyBinding { Gesture = new KeyGesture(Key.F5), Command = new RelayCommand(() => ran++) });
            var window = OpenShell(vm);

            // KeyPressQwerty sends the physical D key with Ctrl and Shift held; this gesture must
            // turn DebugMode on.
            window.KeyPressQwerty(PhysicalKey.D, RawInputModifiers.Control | RawInputModifiers.Shift);
            Assert.True(vm.DebugMode);

            window.KeyPressQwerty(PhysicalKey.F5, RawInputModifiers.None);
            Assert.Equal(1, ran);
        }

        [AvaloniaFact]
        public void ModalDialogOpensFromIsVisibleShowsContentAndOkAndCancelCloseIt()
        {
            var vm = new ShellViewModel();
            var window = OpenShell(vm);
            var dialogVm = new TestDialogViewModel { Title = "Question" };
            vm.ModalDialog = dialogVm;

            // The same dialog view model is opened twice, once for each button, so reopening after
            // a close is tested too.
            foreach (var button in new[] { "OK", "Cancel" })
            {
                dialogVm.IsVisible = true;
                Dispatcher.UIThread.RunJobs();
                // Single fails if the dialog did not open as exactly one owned window.
                var dialog = Assert.IsType<ModalDialog>(window.OwnedWindows.Single());
                Assert.Equal("Question", dialog.Title);
                Assert.IsType<TestDialogView>(dialog.GetVisualDescendants().OfType<ViewModelViewHost>().Single().Content);

                Click(dialog, dialog.GetVisualDescendants().OfType<Button>().Single(b => b.Content as string == button));
                Assert.False(dialogVm.IsVisible);
                Assert.False(dialog.IsVisible);
                Assert.Empty(window.OwnedWindows);
            }
        }

        /// <summary>
        /// Writes the settings file into the folder that TestApp sets XDG_CONFIG_HOME to, before
        /// the shell starts. Clearing the application resources ensures the brushes the test checks
        /// come from the theme loaded when the shell opens.
        /// </summary>
        private static void WriteThemeSetting(string theme)
        {
            Directory.CreateDirectory(Path.Combine(TestApp.ConfigFolder, "AvalonStudio.Shell"));
            File.WriteAllText(Path.Combine(TestApp.ConfigFolder, "AvalonStudio.Shell", "settings.json"), "{\"GeneralSettings\":{\"Theme\":\"" + theme + "\"}}");
            Application.Current.Resources.Clear();
        }

        [AvaloniaFact]
        public void ThemeNamedInSettingsIsLoadedAtStart()
        {
            WriteThemeSetting("Dark");

            var window = OpenShell();

            Assert.Equal(Color.Parse("#FF007ACC"), ColorOf(window.BorderBrush));
            Assert.Equal(Color.Parse("#66007ACC"), ColorOf((IBrush)Application.Current.Resources["ApplicationAccentBrushLow"]));
            Assert.Equal(Colors.White, ColorOf((IBrush)Application.Current.Resources["ApplicationAccentForegroundBrush"]));
        }

        [AvaloniaFact]
        public void ThemeNameThatIsNoThemeLoadsDark()
        {
            WriteThemeSetting("Missing");

            var window = OpenShell();

            // The unknown name stays in the settings unchanged, while the Dark accent border is
            // what gets loaded.
            Assert.Equal("Missing", Settings.GetSettings<GeneralSettings>().Theme);
            Assert.Equal(Color.Parse("#FF007ACC"), ColorOf(window.BorderBrush));
        }

        [AvaloniaFact]
        public void DialogClosedByItsOwnWindowClearsIsVisible()
        {
            var vm = new ShellViewModel();
            var window = OpenShell(vm);
            // A fresh ShellViewModel already holds a ModalDialog, so no dialog view model is
            // assigned here.
            vm.ModalDialog.IsVisible = true;
            Dispatcher.UIThread.RunJobs();

            var dialog = window.OwnedWindows.Single();
            // The dialog's own chrome close button must write IsVisible back to false on the view
            // model.
            Click(dialog, Part<Button>(dialog, "closeButton"));
            Assert.False(vm.ModalDialog.IsVisible);

            vm.ModalDialog.OKButtonVisible = false;
            vm.ModalDialog.IsVisible = true;
            Dispatcher.UIThread.RunJobs();
            Assert.False(window.OwnedWindows.Single().GetVisualDescendants().OfType<Button>().Single(b => b.Content as string == "OK").IsVisible);
        }

        [AvaloniaFact]
        public void MaximisedWindowDropsItsBorderAndSwapsTheRestoreGlyph()
        {
            var window = OpenShell();
            // Reads the bounds of the restore button's glyph geometry again on each call, so the
            // normal and maximised glyphs can be compared by value.
            Rect Glyph() => Part<Button>(window, "restoreButton").GetVisualDescendants().OfType<Shape>().Single().Data.Bounds;
            var normalGlyph = Glyph();

            window.WindowState = WindowState.Maximized;
            Dispatcher.UIThread.RunJobs();
            Assert.Contains(":maximised", window.Classes);
            Assert.Equal(new Thickness(0), window.BorderThickness);
            Assert.NotEqual(normalGlyph, Glyph());

            window.WindowState = WindowState.Normal;
            Dispatcher.UIThread.RunJobs();
            Assert.Equal(new Thickness(1), window.BorderThickness);
            Assert.Equal(normalGlyph, Glyph());
        }
    }
}
