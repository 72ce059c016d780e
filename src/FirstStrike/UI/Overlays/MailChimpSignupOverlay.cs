/*
 * Runs a sign-up form for MailChimp that collects a first name, a last name and an e-mail address
 * through the on-screen keyboard, then shows the server's answer. Tapping a field opens a
 * TouchScreenKeyboard tagged with an InputCategory, and Update polls it each frame to copy its
 * text into that field. OK checks the address, locks both buttons, shows a waiting message and
 * hands the fields to the MailChimp component with OnFinishedMailChimpSubscribe as the callback.
 * That callback reads MCResponse and either hides the overlay or shows an error with a close
 * button; Show and Hide both run ResetUI, and Hide then raises OnHide.
 */
using UnityEngine;

using System;

using Evdarel.Integrations;
using Evdarel.Utils;

using Localization;

namespace FirstStrike.UI.Overlays
{
    /// <summary>
    /// Mail chimp signup overlay implémentation.
    /// </summary>
    public class MailChimpSignupOverlay : Overlay
    {
        /// <summary>
        /// Found in OnStart and cleared in OnBaseDestroy; Subscribe and the callback use it in
        /// between.
        /// </summary>
        private MailChimp mailChimp;
        public tk2dUIItem buttonOk;
        public tk2dUIItem buttonCancel;

        /// <summary>
        /// Set true at the end of Show and false at the start of Hide, kept apart from the base
        /// class's IsVisible.
        /// </summary>
        bool shown = false;
        public bool Shown
        {
            get { return shown; }
        }

        public tk2dSlicedSprite bgEmailButton;

        public tk2dUIItem buttonCloseInResponse;

        public GameObject signupGroup;
        public GameObject responseGroup;
        public tk2dTextMesh signupFirstName;
        public tk2dTextMesh signupLastName;
        public tk2dTextMesh signupEMail;
        public tk2dTextMesh responseMessage;

        public tk2dUIItem buttonFirstName;
        public tk2dUIItem buttonLastName;
        public tk2dUIItem buttonEMail;

        public override void OnStart()
        {
            // GameObject.Find returns null when no object is named "Game", so the GetComponent
            // call then throws and the overlay never gets its MailChimp component.
            mailChimp = GameObject.Find("Game").GetComponent<MailChimp>();
        }

        public override void OnBaseDestroy()
        {
            mailChimp = null;
        }

        /// <summary>
        /// Every handler added here is removed in OnDisable, so re-enabling the object does not
        /// attach a second copy. The three field buttons share OpenKeyboard, which tells them apart
        /// by object name.
        /// </summary>
        void OnEnable()
        {
            buttonOk.OnClick += Subscribe;
            buttonCancel.OnClick += Hide;

            buttonFirstName.OnClickUIItem += OpenKeyboard;
            buttonLastName.OnClickUIItem += OpenKeyboard;
            buttonEMail.OnClickUIItem += OpenKeyboard;
        }
        void OnDisable()
        {
            buttonOk.OnClick -= Subscribe;
            buttonCancel.OnClick -= Hide;

            buttonFirstName.OnClickUIItem -= OpenKeyboard;
            buttonLastName.OnClickUIItem -= OpenKeyboard;
            buttonEMail.OnClickUIItem -= OpenKeyboard;
        }

        void Update()
        {
            // keyboard is non-null only from AwaitKeyboardInput until the frame that sees it done.
            if (keyboard != null)
            {
                // On done the field is committed once more, the category returns to Idle and
                // keyboard is dropped so later frames skip polling; the return keeps the active
                // branch from also running that frame.
                if (keyboard.done)
                {
                    switch (inputCat)
                    {
                        case InputCategory.EMail:
                            signupEMail.text = signupEMail.text;
                            signupEMail.Commit();
                            break;
                        case InputCategory.FName:
                            signupFirstName.text = signupFirstName.text;
                            signupFirstName.Commit();
                            break;
                        case InputCategory.LName:
                            signupLastName.text = signupLastName.text;
                            signupLastName.Commit();
                            break;
                        default:
                            break;
                    }
                    inputCat = InputCategory.Idle;
                    keyboard = null;
                    return;
                }
                // While the keyboard is active, its whole text is copied into the field picked by
                // inputCat each frame, upper-cased under UseRussianFont and lower-cased otherwise,
                // so typing "Anna" shows "ANNA" or "anna".
                if (keyboard.active == true)
                {
                    switch (inputCat)
                    {
                        case InputCategory.EMail:
                            if (LocalizationManager.UseRussianFont)
                                signupEMail.text = keyboard.text.ToUpper();
                            else
                                signupEMail.text = keyboard.text.ToLower();
                            signupEMail.text = signupEMail.text;
                            signupEMail.Commit();
                            break;
                        case InputCategory.FName:
                            if (LocalizationManager.UseRussianFont)
                                signupFirstName.text = keyboard.text.ToUpper();
                            else
                                signupFirstName.text = keyboard.text.ToLower();
                            signupFirstName.text = signupFirstName.text;
                            signupFirstName.Commit();
                            break;
                        case InputCategory.LName:
                            if (LocalizationManager.UseRussianFont)
                                signupLastName.text = keyboard.text.ToUpper();
                            else
                                signupLastName.text = keyboard.text.ToLower();
                            signupLastName.text = signupLastName.text;
                            signupLastName.Commit();
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        private void Subscribe()
        {
            // An address that fails validation sends nothing and only turns the e-mail background
            // red; OpenKeyboard and ResetUI set it white again.
            if (Validation.IsValidEmail(signupEMail.text))
            {
                // Both buttons stay disabled until ResetUI runs from Hide or Show, so the form
                // cannot be sent or cancelled while the request is pending.
                DisableButton(this.buttonOk);
                DisableButton(this.buttonCancel);

                ShowMessage(LocalizationManager.getLocalizedString("MC_Server_Request", "---"));

                // The address is lower-cased before sending even when the field shows it
                // upper-cased; the names are sent exactly as displayed.
                mailChimp.Subscribe(
                    signupFirstName.text,
                    signupLastName.text,
                    signupEMail.text.ToLower(),
                    OnFinishedMailChimpSubscribe);
            }
            else
            {
                this.bgEmailButton.color = new Color(1f, 0f, 0f);
            }
        }

        private void OnFinishedMailChimpSubscribe()
        {
            // The callback takes no arguments, so the result is read from the component's
            // MCResponse.
            var response = mailChimp.MCResponse;

            // OK and every code not listed here close the overlay at once; AlreadySubscribed and
            // ServerError keep it open showing the server message until the close button is
            // tapped.
            switch (response.Code)
            {
                case MailChimpResponse.ResponseCode.OK:
                    this.Hide();
                    break;
                case MailChimpResponse.ResponseCode.AlreadySubscribed:
                case MailChimpResponse.ResponseCode.ServerError:
                    Debug.Log("An Error Occured: " + response.Message);
                    this.ShowError(response.Message);
                    break;
                default:
                    this.Hide();
                    break;
            }
        }

        public override void Show()
        {
            // Resetting before base.Show means each showing starts with empty fields and enabled
            // buttons.
            this.ResetUI();

            base.Show();

            // Without internet the form is replaced by the error message at once, leaving only the
            // close button.
            if (Connection.InternetAvailable == false)
            {
                ShowError(LocalizationManager.getLocalizedString("MC_No_Inet", "---"));
            }

            shown = true;
        }

        public override void Hide()
        {
            // base.Hide moves the overlay away and re-enables the in-game menu, then ResetUI
            // clears the form, and only then are OnHide listeners called.
            shown = false;
            base.Hide();

            this.ResetUI();
            if (OnHide != null)
                OnHide();
        }

        public event Action OnHide;

        private void ResetUI()
        {
            // Puts the form back in its starting state: form visible, fields empty, OK and Cancel
            // enabled, e-mail background white.
            this.signupGroup.SetActive(true);

            this.signupEMail.text = string.Empty;
            this.signupEMail.Commit();
            this.signupFirstName.text = string.Empty;
            this.signupFirstName.Commit();
            this.signupLastName.text = string.Empty;
            this.signupLastName.Commit();

            this.EnableButton(this.buttonOk);
            this.EnableButton(this.buttonCancel);
            // The e-mail background that Subscribe turns red is white again.
            this.bgEmailButton.color = new Color(1f, 1f, 1f);

            // The response group is switched on while its text is cleared and its close button
            // disabled, then switched off again.
            this.responseGroup.SetActive(true);
            this.responseMessage.text = string.Empty;
            this.responseMessage.Commit();
            DisableButton(this.buttonCloseInResponse);
            this.responseGroup.SetActive(false);

            inputCat = InputCategory.Idle;
        }

        private void ShowError(string message)
        {
            // The close button is wired only while an error is on screen; HideFromError removes
            // this handler before hiding.
            this.buttonCloseInResponse.OnClick += HideFromError;
            this.EnableButton(this.buttonCloseInResponse);

            this.ShowMessage(message);
        }

        private void HideFromError()
        {
            this.buttonCloseInResponse.OnClick -= HideFromError;
            this.Hide();
        }

        private void ShowMessage(string message)
        {
            // Swaps the form for the response group, applying the same case rule as the fields.
            this.signupGroup.SetActive(false);

            this.responseMessage.text = message;
            if (LocalizationManager.UseRussianFont)
                this.responseMessage.text = this.responseMessage.text.ToUpper();
            else
                this.responseMessage.text = this.responseMessage.text.ToLower();
            this.responseMessage.Commit();
            this.responseGroup.SetActive(true);
        }

        private void DisableButton(tk2dUIItem button)
        {
            button.enabled = false;
        }

        private void EnableButton(tk2dUIItem button)
        {
            button.enabled = true;
        }

        /// <summary>
        /// keyboard and inputCat together record which field an open keyboard writes to; Update
        /// reads both.
        /// </summary>
        TouchScreenKeyboard keyboard;
        private enum InputCategory { Idle, EMail, FName, LName };
        InputCategory inputCat;
        private void AwaitKeyboardInput(String uiItemName)
        {
            // Names must match exactly; any other name leaves keyboard and inputCat unchanged.
            // Each keyboard opens with the field's current text and a localized hint, and only the
            // e-mail one uses the EmailAddress layout.
            switch (uiItemName)
            {
                case "Do_FirstNamePress_":
                    inputCat = InputCategory.FName;
                    keyboard = TouchScreenKeyboard.Open(
                        signupFirstName.text,
                        TouchScreenKeyboardType.Default, false, false, false, true,
                        LocalizationManager.getLocalizedString("MC_Form_Hint_FirstName", "---"));
                    break;
                case "Do_LastNamePress_":
                    inputCat = InputCategory.LName;
                    keyboard = TouchScreenKeyboard.Open(
                        signupLastName.text,
                        TouchScreenKeyboardType.Default, false, false, false, true,
                        LocalizationManager.getLocalizedString("MC_Form_Hint_LastName", "---"));
                    break;
                case "Do_EMailPress_":
                    inputCat = InputCategory.EMail;
                    keyboard = TouchScreenKeyboard.Open(
                        signupEMail.text,
                        TouchScreenKeyboardType.EmailAddress, false, false, false, true,
                        LocalizationManager.getLocalizedString("MC_Form_Hint_Mail", "---"));
                    break;
                default: break;
            }
        }

        void OpenKeyboard(tk2dUIItem uiItem)
        {
            // Tapping the e-mail field to correct it resets its text colour and the background that
            // Subscribe turns red to white.
            if (uiItem.name.Contains("Do_EMailPress_"))
            {
                signupEMail.color = new Color(1f, 1f, 1f);
                this.bgEmailButton.color = new Color(1f, 1f, 1f);
            }
            AwaitKeyboardInput(uiItem.name);
        }

        /// <summary>
        /// Applies the field case rule to the text already in the mesh and commits it; the two
        /// methods below do the same for the other fields.
        /// </summary>
        public void OnFirstNameChanged()
        {
            if (LocalizationManager.UseRussianFont)
                this.signupFirstName.text = this.signupFirstName.text.ToUpper();
            else
                this.signupFirstName.text = this.signupFirstName.text.ToLower();
            this.signupFirstName.Commit();
        }

        public void OnLastNameChanged()
        {
            if (LocalizationManager.UseRussianFont)
                this.signupLastName.text = this.signupLastName.text.ToUpper();
            else
                this.signupLastName.text = this.signupLastName.text.ToLower();
            this.signupLastName.Commit();
        }

        public void OnEmailChanged()
        {
            if (LocalizationManager.UseRussianFont)
                this.signupEMail.text = this.signupEMail.text.ToUpper();
            else
                this.signupEMail.text = this.signupEMail.text.ToLower();
            this.signupEMail.Commit();
        }
    }
}
