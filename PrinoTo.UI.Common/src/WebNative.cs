/*
 * Relays messages from chart script to an ICommand: ShowMsg executes the assigned Command with the
 * message only when one is set and CanExecute accepts it; otherwise the message is dropped.
 */
namespace PrinoTo.UI.Common
{
    using System.Windows.Input;
    using PrinoTo.Framework.AppServices;
    using PrinoTo.Utils;
    using PrinoTo.Wpf.Helpers;

    public class JavaScriptEvent : ScriptCommand
    {
    }

    public class ScriptCommand
    {
        private ICommand _Command;
        public ICommand Command
        {
            get { return _Command; }
            set { _Command = value; }
        }

        public void ShowMsg(string msg)
        {
            if (Command != null && Command.CanExecute(msg))
            {
                Command.Execute(msg);
            }
        }
    }
}
