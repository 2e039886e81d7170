/*
 * Outcomes of a log-in, as AdminLogIn returns them; Success is 0.
 */
namespace ToolControlSystem.Enums
{
    public enum AuthenticationResult
    {
        Success,
        AuthFailed,
        NotSystemUser,
        PasswordBlank,
        PasswordExpired,
        PasswordMatchesLast,
        PasswordTooShort,
        ServiceError
    }
}
