namespace Assets.Scripts.Main
{
    /// <summary>
    /// Raised when the active language changes.
    /// </summary>
    public delegate void LanguageChangedEvent();
}
