namespace ToolControlSystem.Interfaces
{
    /// <summary>
    /// An object that can be shown and picked on screen.
    /// </summary>
    public interface IScreenObject
    {
        int Id { get; }

        string DisplayName { get; }
    }
}
