using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Dock.Model.Avalonia;
using Dock.Model.Controls;
using Dock.Model.Core;

namespace AvalonStudio.Shell
{
    /// <summary>
    /// The state behind ShellView: the dock layout, the standard toolbar, the modal dialog and the
    /// shortcuts that the view adds to its own.
    /// </summary>
    public class ShellViewModel : ObservableObject
    {
        private ObservableCollection<object> _standardToolbar = new ObservableCollection<object>();
        private ModalDialogViewModel _modalDialog = new ModalDialogViewModel();
        private bool _debugMode;

        public ShellViewModel()
        {
            EnableDebugModeCommand = new RelayCommand(() => DebugMode = true);

            var factory = new Factory();
            var documents = factory.CreateDocumentDock();
            var root = factory.CreateRootDock();
            root.VisibleDockables = factory.CreateList<IDockable>(documents);
            root.ActiveDockable = root.DefaultDockable = documents;
            factory.InitLayout(root);
            Root = root;
        }

        public static ShellViewModel Instance { get; set; }

        public Panel Overlay { get; set; }

        public List<KeyBinding> KeyBindings { get; } = new List<KeyBinding>();

        /// <summary>The dialog that opens while its IsVisible is true.</summary>
        public ModalDialogViewModel ModalDialog
        {
            get => _modalDialog;
            set => SetProperty(ref _modalDialog, value);
        }

        public ICommand EnableDebugModeCommand { get; }

        public bool DebugMode
        {
            get => _debugMode;
            private set => SetProperty(ref _debugMode, value);
        }

        /// <summary>The items of the standard toolbar; null hides it.</summary>
        public ObservableCollection<object> StandardToolbar
        {
            get => _standardToolbar;
            set => SetProperty(ref _standardToolbar, value);
        }

        public IRootDock Root { get; }
    }
}
