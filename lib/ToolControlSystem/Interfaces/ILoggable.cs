namespace ToolControlSystem.Interfaces
{
    /// <summary>
    /// An object that describes itself for the log.
    /// </summary>
    public interface ILoggable
    {
        string LogInfo();
    }
}
