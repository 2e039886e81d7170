/*
 * An exception that carries a ConditionInfo. Its message is the condition's Details, or DevInfo's
 * text when Details is null.
 */
using System;

namespace ToolControlSystem
{
    /// <summary>
    /// Exception carrying a ConditionInfo.
    /// </summary>
    public class ToolControlException : Exception
    {
        public ToolControlException(ConditionInfo condition)
            : base(condition.Details ?? condition.DevInfo())
        {
            Condition = condition;
        }

        public ConditionInfo Condition { get; }
    }
}
