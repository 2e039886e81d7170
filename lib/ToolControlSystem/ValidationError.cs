namespace ToolControlSystem
{
    /// <summary>
    /// A validation failure of one property.
    /// </summary>
    public class ValidationError
    {
        public ValidationError(string propertyName, string message)
        {
            PropertyName = propertyName;
            Message = message;
        }

        public string PropertyName { get; }

        public string Message { get; }

        /// <summary>
        /// Text shown to the user.
        /// </summary>
        public string ToDisplayString()
        {
            return Message;
        }

        public override string ToString()
        {
            return $"{PropertyName}: {Message}";
        }
    }
}
