using Models;

namespace FirstStrike.UI.Overlays
{
    using UnityEngine;

    /// <summary>
    /// Abstract Overlay.
    /// </summary>
    public abstract class Overlay : GameStatusListenerMonoBehaviour, IOverlay
    {
        /// <summary>
        /// Found in the parents at Start, so Show and Hide must not be called before then.
        /// </summary>
        protected Menuswitcher menuSwitcher;
        private bool _isVisible = false;

        /// <summary>
        /// Setups the class when the game starts.
        /// </summary>
        public abstract void OnStart();

        /// <summary>
        /// Tidys up the class when self object is dying.
        /// </summary>
        public abstract void OnBaseDestroy();

        /// <summary>
        /// The listener is set up before the subclass's OnStart, and on destroy the subclass tidies
        /// up first, so subclasses can rely on the listener during their own setup and teardown.
        /// </summary>
        void Start()
        {
            menuSwitcher = transform.GetComponentInParent<Menuswitcher>();

            SetupGameStatusListener();
            this.OnStart();
        }

        void OnDestroy()
        {
            this.OnBaseDestroy();
            TearDownGameStatusListener();
            menuSwitcher = null;
        }

        /// <summary>
        /// Show all UI components.
        /// </summary>
        public virtual void Show()
        {
            _isVisible = true;
            // Showing and hiding moves the overlay rather than deactivating it, so its scripts and
            // event subscriptions stay alive while it is hidden.
            transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

            // The in-game menu's parent is switched off while an overlay is shown and back on when it
            // hides; the null check skips it if that slot is empty.
            if (menuSwitcher.vectorparents[(int)Menuswitcher.MainMenus.Ingame])
                menuSwitcher.vectorparents[(int)Menuswitcher.MainMenus.Ingame].SetActiveRecursively(false);
        }

        /// <summary>
        /// Hide all UI components.
        /// </summary>
        public virtual void Hide()
        {
            // Hidden means shifted 100 units along x in local space.
            transform.localPosition = new Vector3(100.0f, 0.0f, 0.0f);
            if (menuSwitcher.vectorparents[(int)Menuswitcher.MainMenus.Ingame])
                menuSwitcher.vectorparents[(int)Menuswitcher.MainMenus.Ingame].SetActiveRecursively(true);
            _isVisible = false;
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="FirstStrike.UI.Overlays.Overlay"/> overlay is visible.
        /// </summary>
        /// <value><c>true</c> if is visible; otherwise, <c>false</c>.</value>
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
        }
    }
}
