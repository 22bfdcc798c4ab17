/*
 * Two ICommand types, one generic over a reference type, whose CanExecute reports every parameter
 * as executable.
 */
using System;
using System.Windows.Input;

namespace Plugin.InputKit.Commands
{
    public class Command : ICommand
    {
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Returns true for any parameter, null included, so controls bound to this command stay
        /// enabled.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
        }
    }

    public class Command<T> : ICommand where T : class
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {

        }
    }
}
