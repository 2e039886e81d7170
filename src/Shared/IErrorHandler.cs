/*
 * Declares a single sink that receives exceptions for handling.
 */
using System;

namespace ToolControlGUI.Shared
{
    public interface IErrorHandler
    {
        void HandleError(Exception ex);
    }
}
