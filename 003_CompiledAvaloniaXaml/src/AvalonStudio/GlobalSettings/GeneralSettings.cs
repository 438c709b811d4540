namespace AvalonStudio.GlobalSettings
{
    public class GeneralSettings
    {
        /// <summary>The name of the colour theme loaded at start.</summary>
        public string Theme { get; set; } = "Dark";
    }
}
