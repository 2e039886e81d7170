namespace ToolControlOperations
{
    public static class Authenticator
    {
        /// <summary>
        /// Splits a Windows account name "DOMAIN\user" into user and domain (domain null when absent).
        /// False when there is no user name.
        /// </summary>
        public static bool GetCurrentWindowsUserNameAndDomain(string name, out string user, out string domain)
        {
            user = null;
            domain = null;
            if (string.IsNullOrWhiteSpace(name))
            {
                return false;
            }
            int separator = name.LastIndexOf('\\');
            user = name.Substring(separator + 1);
            if (separator > 0)
            {
                domain = name.Substring(0, separator);
            }
            return user.Length > 0;
        }
    }
}
