namespace ToolControlSystem.Interfaces
{
    /// <summary>
    /// An object with a database id.
    /// </summary>
    public interface I_IdObject
    {
        int Id { get; }
    }
}
