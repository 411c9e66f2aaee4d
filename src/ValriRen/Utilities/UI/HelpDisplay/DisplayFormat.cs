namespace ValriRen.Utilities.UI.HelpDisplay
{
    /// <summary>
    /// The kind of file SimpleHelp displays.
    /// </summary>
    public enum DisplayFormat
    {
        RichText,
        BasicText,
        Html
    }
}
