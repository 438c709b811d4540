using System;
using Avalonia.Controls;

namespace AvalonStudio.Controls
{
    /// <summary>
    /// Shows the view for the view model in its DataContext: the type named like the view model
    /// with "ViewModel" turned into "View", from the view model's assembly.
    /// </summary>
    public class ViewModelViewHost : ContentControl
    {
        protected override Type StyleKeyOverride => typeof(ContentControl);

        protected override void OnDataContextChanged(EventArgs e)
        {
            base.OnDataContextChanged(e);
            var viewModelType = DataContext?.GetType();
            var viewType = viewModelType?.Assembly.GetType(viewModelType.FullName.Replace("ViewModel", "View"));
            Content = viewType == null ? null : Activator.CreateInstance(viewType);
        }
    }
}
