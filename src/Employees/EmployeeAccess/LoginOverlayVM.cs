/*
 * Drives a login overlay that checks a user against the admin service and reports the outcome
 * through a callback. The constructor fixes the authentication mode, reading it from the database
 * when none is passed. Activate then either logs the current Windows user in silently or falls
 * back to the base overlay for manual entry. Typed credentials arrive through LogInExecute, which
 * checks them and hands them to Authenticate. Authenticate is the one place that calls AdminLogIn
 * and turns its result into feedback text or a call to Finish. Finish runs OnFinished and the
 * callback on a background task, passing the user name on success and null on cancel.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Windows.Controls;
using System.Windows.Input;
using ToolControlDatabase;
using ToolControlDatabase.Update;
using ToolControlGUI.Shared;
using ToolControlOperations;
using ToolControlSystem.Enums;
using ToolControlSystem.Interfaces;
using ToolControlSystem.LocalizedText;
using ToolControlSystem.Wcf;

namespace ToolControlGUI.Employees.EmployeeAccess
{
    public class LoginOverlayVM: AbstractOverlayVM
    {
        private readonly IAdminClientService mServiceInterface;
        /// <summary>
        /// Invoked from Finish with the logged-in user name, or with null when the overlay is
        /// cancelled.
        /// </summary>
        private readonly Action<string> mCallback;

        private string mFeedbackText;
        private string mUserName;
        /// <summary>
        /// While true, LogInExecute also reads the new and confirm password boxes and sends a new
        /// password with the login.
        /// </summary>
        private bool mIsChangingPassword;

        public bool UserNameCanEdit { get; }

        /// <param name="callback">Called with the user name that logged in if it succeeded. </param>
        public LoginOverlayVM(IDisplayManagerInfo info, Action<string> callback, string username = null,
            AuthenticationMode? mode = null, string promptTextOverride = null)
            : base(info)
        {
            // With no mode passed in, the mode is read once from the service parameters in the
            // database; the connection is disposed before the constructor goes on.
            if (mode == null)
            {
                using (var connection = DalFactory.GetDbConnection(info.DbConnectionString))
                {
                    connection.Open();
                    mode = new ServiceParametersDb(connection).GetAuthenticationParams().Mode;
                }
            }

            mServiceInterface = info.ServiceInterface;

            PromptText = promptTextOverride ?? GUIStrings.EnterLoginCredentials;
            FeedbackText = string.Empty;
            mCallback = callback;
            AuthMode = mode.Value;

            // Set on the field rather than the property, so no change notification is raised
            // during construction.
            mUserName = username;

            // The name can only be edited when none was supplied; a supplied name is also checked
            // against the Windows identity in Activate.
            UserNameCanEdit = string.IsNullOrEmpty(username);

            // Cancel can always run and ends the overlay through Finish(null).
            CancelCommand = new AdvancedCommand(info.ErrorHandlerFactory,
                ConditionLocations.ScanForUnexpiredTool
                | ConditionLocations.Tools_Add
                | ConditionLocations.Tools_Edit, useHandler: HandlerType.DisplayOverlay_Background)
            {
                CanExecuteDelegate = x => true,
                ExecuteDelegate = x => CancelExecute()
            };
        }

        public override void Activate()
        {
            // In Windows mode a silent login is tried first, and each failure path falls back to
            // base.Activate. On success base.Activate is never called, because Authenticate has
            // already called Finish.
            if (AuthMode == AuthenticationMode.Windows)
            {
                var identity = WindowsIdentity.GetCurrent();
                if (!identity.IsAuthenticated || identity.IsAnonymous)
                {
                    Common.Log.Write($"Windows identity {identity} is not authenticated or is anonymous.  Forcing login credential entry");
                    base.Activate();
                    return;
                }

                var userName = identity.Name;
                // The mismatch check only runs when a user name was supplied and the identity name
                // could be split; otherwise the identity is used as it stands.
                if (mUserName != null &&Authenticator.GetCurrentWindowsUserNameAndDomain(userName, out string unqualifiedName, out _) 
                                      && !string.Equals(unqualifiedName, mUserName, StringComparison.OrdinalIgnoreCase))
                {
                    Common.Log.Write($"Windows identity user name {unqualifiedName} does not match provided username {mUserName}.  Forcing login credential entry");
                    base.Activate();
                    return;
                }

                // A null password marks this as the Windows login, which Authenticate's success
                // branch relies on.
                if (!Authenticate(userName, null, null))
                {
                    Common.Log.Write(Common.Log.Type.Error, $"Autologin authenticate failed {userName}, forcing login credential entry");
                    base.Activate();
                    return;
                }
            }
            else
                base.Activate();
        }

        public AuthenticationMode AuthMode { get; }
        public string PromptText { get; }

        #region Feedback

        public string FeedbackText
        {
            get { return mFeedbackText; }
            set
            {
                mFeedbackText = value;
                OnPropertyChanged(nameof(FeedbackText));
            }
        }

        public string UserName
        {
            get { return mUserName; }
            set
            {
                mUserName = value;
                OnPropertyChanged(nameof(UserName));
            }
        }

        public bool IsChangingPassword
        {
            get { return mIsChangingPassword; }
            set 
            { 
                mIsChangingPassword = value;
                OnPropertyChanged(nameof(IsChangingPassword));
            }
        }

        #endregion

        #region Commands

        public ICommand CancelCommand { get; }

        /// <summary>
        /// pwBoxes[0] holds the current password; indices 1 and 2 are only read while changing the
        /// password, so the list must then hold at least three boxes.
        /// </summary>
        public void LogInExecute(List<PasswordBox> pwBoxes)
        {
            void ClearPasswordBoxes()
            {
                foreach (var pwBox in pwBoxes)
                    pwBox.Clear();
            }

            Common.Log.Write($"User input");

            if (string.IsNullOrWhiteSpace(UserName))
            {
                Common.Log.Write(Common.Log.Type.Error,"UserName is null or whitespace, returning");
                FeedbackText = GUIStrings.EnterUserName;
                return;
            }

            string newPw = null;
            if (IsChangingPassword)
            {
                newPw = pwBoxes[1].Password;
                var confirmPassword = pwBoxes[2].Password;

                // Ordinal comparison means the two entries must match exactly, case included. On a
                // mismatch the service is never called.
                if (!string.Equals(newPw, confirmPassword, StringComparison.Ordinal))
                {
                    Common.Log.Write(Common.Log.Type.Error, "New passwords do not match, returning");
                    FeedbackText = GUIStrings.PasswordsDoNotMatch;
                    ClearPasswordBoxes();
                    return;
                }
            }

            Authenticate(UserName, pwBoxes[0].Password, newPw);
            // The boxes are cleared whatever the result, so each attempt needs the passwords typed
            // again.
            ClearPasswordBoxes();
        }

        private void CancelExecute()
        {
            Finish(null);
        }


        #endregion Commands

        /// <summary>
        /// Returns true only for AuthenticationResult.Success. Every other result leaves the
        /// overlay open with a feedback message.
        /// </summary>
        private bool Authenticate(string logInUserName, string password, string newPassword)
        {
            var success = false;
            Common.Log.Write("Authenticating user login");

            AuthenticationResult result;
            // In Forms mode both passwords are hashed with SaltedHasher before being sent. A blank
            // or whitespace new password stays null, so no change is requested.
            if (AuthMode == AuthenticationMode.Forms)
            {
                var passedHashedPassword = SaltedHasher.GetHash(password, "SALT_PLACEHOLDER");
                string hashedNewPassword = null;
                if(!string.IsNullOrWhiteSpace(newPassword))
                    hashedNewPassword = SaltedHasher.GetHash(newPassword, "SALT_PLACEHOLDER");

                password = passedHashedPassword;
                newPassword = hashedNewPassword;
            }

            try
            {
                result = mServiceInterface.AdminLogIn(logInUserName, password, newPassword);
                Common.Log.Write($"Result {result}");
            }
            catch (Exception e)
            {
                Common.Log.Write(e);
                result = AuthenticationResult.ServiceError;
            }

            switch (result)
            {
                case AuthenticationResult.Success:
                    success = true;
                    // A Windows login with no password reports the name from the first out value
                    // of GetCurrentWindowsUserNameAndDomain. Otherwise the name as entered is
                    // reported.
                    if (AuthMode == AuthenticationMode.Windows
                        && string.IsNullOrEmpty(password))
                    {
                        Authenticator.GetCurrentWindowsUserNameAndDomain(logInUserName, out var fqUserName, out _);
                        Finish(fqUserName);
                    }
                    else
                        Finish(logInUserName);
                    break;
                case AuthenticationResult.PasswordExpired:
                    FeedbackText = GUIStrings.PasswordChangeRequired;
                    // Turning this on makes the next LogInExecute collect a new password; the
                    // current password is still read from box 0.
                    IsChangingPassword = true;
                    break;
                case AuthenticationResult.AuthFailed:
                    FeedbackText = GUIStrings.LoginFailed;
                    break;
                case AuthenticationResult.NotSystemUser:
                    FeedbackText = GUIStrings.NotSystemUser;
                    break;
                case AuthenticationResult.PasswordBlank:
                    FeedbackText = GUIStrings.PasswordBlank;
                    break;
                case AuthenticationResult.PasswordMatchesLast:
                    FeedbackText = GUIStrings.PasswordCantMatchOld;
                    break;
                case AuthenticationResult.PasswordTooShort:
                    FeedbackText = GUIStrings.PasswordTooShort;
                    break;
                case AuthenticationResult.ServiceError:
                    FeedbackText = GUIStrings.ErrorAtService;
                    break;
                default:
                    // Result values not listed above throw rather than being ignored silently.
                    throw new ArgumentOutOfRangeException(nameof(result), result, null);
            }

            return success;
        }

        private void Finish(string userNameResult)
        {
            // OnFinished runs before the callback, and both run on a background task rather than
            // on the caller's thread.
            ThreadHelper.BackgroundTaskWithExceptionLoggingAsync(() =>
            {
                OnFinished();
                mCallback?.Invoke(userNameResult);
            });
        }
    }
}
