/*
 * Extends ICommand with an awaitable ExecuteAsync and a parameterless CanExecute overload.
 */
using ToolControlSystem.Interfaces;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ToolControlGUI.Shared
{
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync(object parameter);
        bool CanExecute();
    }
}
