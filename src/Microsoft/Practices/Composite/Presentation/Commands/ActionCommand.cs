using System;

namespace Microsoft.Practices.Composite.Presentation.Commands
{
    /// <summary>
    /// A command whose sole purpose is to relay its functionality to other
    /// objects by invoking delegates. The default return value for the CanExecute
    /// method is 'true'. This class does not allow you to accept command parameters in the
    /// Execute and CanExecute callback methods.
    /// </summary>
    public class ActionCommand : DelegateCommand<object>
    {
        /// <summary>
        /// Initializes a new instance of <see cref="ActionCommand"/>.
        /// </summary>
        /// <param name="executeMethod">Delegate to execute when Execute is called on the command.  This can be null to just hook up a CanExecute delegate.</param>
        /// <remarks><see cref="DelegateCommand{T}.CanExecute"></see> will always return true.</remarks>
        public ActionCommand(Action executeMethod) : this(executeMethod, null) { }

        /// <summary>
        /// Initializes a new instance of <see cref="ActionCommand"/>.
        /// </summary>
        /// <param name="executeMethod">Delegate to execute when Execute is called on the command.</param>
        /// <param name="canExecuteMethod">Delegate to execute when CanExecute is called on the command. This can be null.</param>
        /// <exception cref="ArgumentNullException">When both <paramref name="executeMethod"/> and <paramref name="canExecuteMethod"/> are <see langword="null" />.</exception>
        public ActionCommand(Action executeMethod, Func<bool> canExecuteMethod) 
            : 
                  base(executeMethod == null ? (Action<object>)null : o => executeMethod(), canExecuteMethod == null ? (Func<object, bool>)null : o => canExecuteMethod()) {}
    }
}
