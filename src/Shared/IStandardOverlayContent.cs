/*
 * Declares disposable overlay content with CanFinish and CanCancel flags and matching request
 * methods returning bool.
 */
using System;

namespace ToolControlGUI.Shared
{
    public interface IStandardOverlayContent : IDisposable
    {
        bool CanFinish { get; }
        bool FinishRequest();
        bool CanCancel { get; }
        bool CancelRequest();
    }
}
