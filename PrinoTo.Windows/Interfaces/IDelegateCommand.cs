/*
 * Adds no members to ICommand. View models expose their commands as this type.
 */
using System.Windows.Input;

namespace PrinoTo.Windows.Interfaces
{
    public interface IDelegateCommand : ICommand
    {
    }
}
