/*
 * Creates a wrapping TextBlock with a hand cursor whose text comes from its templated parent's
 * Content, and sets every property between BeginInit and EndInit.
 */
namespace CompiledAvaloniaXaml
{
    using System;
    using global::Avalonia;
    using global::Avalonia.Controls;
    using global::Avalonia.Input;
    using global::Avalonia.Markup.Xaml.MarkupExtensions;
    using global::Avalonia.Media;

    internal partial class BaseDarkTheme
    {
        private static class GlobalStylesBuilder
        {
            public static object Build(IServiceProvider sp)
            {
                var textBlock = new TextBlock();
                textBlock.BeginInit();
                // TemplateBinding resolves against the control this TextBlock is templated into,
                // so Text follows that control's Content.
                textBlock.Bind(TextBlock.TextProperty, new global::Avalonia.Data.TemplateBinding(ContentControl.ContentProperty));
                textBlock.Cursor = Cursor.Parse("Hand");
                textBlock.TextWrapping = TextWrapping.Wrap;
                textBlock.EndInit();
                return textBlock;
            }
        }
    }
}
