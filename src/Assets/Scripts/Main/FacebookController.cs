namespace Assets.Scripts.Main
{
    /// <summary>
    /// Raised when the social connection state changes.
    /// </summary>
    public delegate void ConnectionChanged();
}
