/*
 * Declares a startable job that reports status text and signals completion.
 */
using System;

namespace ToolControlGUI.Shared
{
    public interface IStatusOverlayProvider
    {
        event Action<string> StatusUpdated;
        event Action Finished;

        void Start();
    }
}
