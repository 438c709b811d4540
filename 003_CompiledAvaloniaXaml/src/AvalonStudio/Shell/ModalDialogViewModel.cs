using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace AvalonStudio.Shell
{
    /// <summary>
    /// The shell's modal dialog: setting IsVisible opens it, and OK or Cancel closes it. A derived
    /// view model supplies the content through a view named after it.
    /// </summary>
    public class ModalDialogViewModel : ObservableObject
    {
        private string _title;
        private bool _isVisible;
        private bool _okButtonVisible = true;
        private bool _cancelButtonVisible = true;

        public ModalDialogViewModel()
        {
            OKCommand = new RelayCommand(() => IsVisible = false);
            CancelCommand = new RelayCommand(() => IsVisible = false);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        public bool OKButtonVisible
        {
            get => _okButtonVisible;
            set => SetProperty(ref _okButtonVisible, value);
        }

        public bool CancelButtonVisible
        {
            get => _cancelButtonVisible;
            set => SetProperty(ref _cancelButtonVisible, value);
        }

        public ICommand OKCommand { get; }

        public ICommand CancelCommand { get; }
    }
}
