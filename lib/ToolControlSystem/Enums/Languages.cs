namespace ToolControlSystem.Enums
{
    public enum Languages
    {
        English,
        Spanish,
        French,
        German
    }
}
