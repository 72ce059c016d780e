namespace FirstStrike.UI.Overlays
{
    /// <summary>
    /// A panel that slides over the menus.
    /// </summary>
    public interface IOverlay
    {
        void Show();
        void Hide();
        bool IsVisible { get; }
    }
}
