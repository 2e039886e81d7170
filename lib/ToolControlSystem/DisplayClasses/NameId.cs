using ToolControlSystem.Interfaces;

namespace ToolControlSystem.DisplayClasses
{
    /// <summary>
    /// A name with an id, shown as a screen object.
    /// </summary>
    public class NameId : IScreenObject, I_IdObject
    {
        public NameId(int id, string name)
        {
            Id = id;
            DisplayName = name;
        }

        public int Id { get; }

        public string DisplayName { get; }
    }
}
