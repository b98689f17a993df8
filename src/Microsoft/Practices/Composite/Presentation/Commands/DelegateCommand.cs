namespace Microsoft.Practices.Composite.Presentation.Commands
{
    /// <summary>
    /// A command whose sole purpose is to relay its functionality to other
    /// objects by invoking delegates. The default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    public class DelegateCommand<T> : System.Windows.Input.ICommand
    {
        #region Fields

        private readonly System.Action<T> executeMethod = null;
        private readonly System.Func<T, bool> canExecuteMethod = null;

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="DelegateCommand"/>.
        /// </summary>
        /// <param name="executeMethod">Delegate to execute when Execute is called on the command.  This can be null to just hook up a CanExecute delegate.</param>
        /// <remarks><see cref="CanExecute"></see> will always return true.</remarks>
        public DelegateCommand(System.Action<T> executeMethod)
            : this(executeMethod, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="DelegateCommand"/>.
        /// </summary>
        /// <param name="executeMethod">Delegate to execute when Execute is called on the command.</param>
        /// <param name="canExecuteMethod">Delegate to execute when CanExecute is called on the command. This can be null.</param>
        /// <exception cref="ArgumentNullException">When both <paramref name="executeMethod"/> and <paramref name="canExecuteMethod"/> are <see langword="null" />.</exception>
        public DelegateCommand(System.Action<T> executeMethod, System.Func<T, bool> canExecuteMethod)
        {
            // One delegate may be null but not both; a command that does nothing and has no
            // condition is refused.
            if (executeMethod == null && canExecuteMethod == null)
                throw new System.ArgumentNullException("executeMethod", "DelegateCommandDelegatesCannotBeNull");

            this.executeMethod = executeMethod;
            this.canExecuteMethod = canExecuteMethod;
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Determines if the command can execute by invoked the <see cref="canExecuteMethod"/> delegate
        /// </summary>
        /// <param name="parameter">Data used by the command to determine if it can execute.</param>
        /// <returns><see langword="true"/> if this command can be executed; otherwise, <see langword="false"/>.</returns>
        public bool CanExecute(T parameter)
        {
            // With no condition delegate the command is always enabled.
            if (canExecuteMethod == null)
                return true;

            return canExecuteMethod(parameter);
        }

        /// <summary>
        /// Executes the command and invokes the <see cref="executeMethod"/> delegate. Passes the parameter to the constructor delegates.
        /// </summary>
        /// <param name="parameter">Data used by the command.</param>
        public void Execute(T parameter)
        {
            // A command built with only a condition delegate does nothing when executed.
            if (executeMethod == null)
                return;

            executeMethod(parameter);
        }

        #endregion
        #region Protected Methods

        /// <summary>
        /// Raises the CanExecuteChanged event.
        /// </summary>
        protected virtual void OnCanExecuteChanged()
        {
            // The handler check keeps raising safe when nothing is subscribed.
            if (CanExecuteChanged != null)
            {
                CanExecuteChanged(this, System.EventArgs.Empty);
            }

        }

        #endregion

        #region Explicit ICommand Implementation

        /// <summary>
        /// Determines if the command can execute by invoked the <see cref="canExecuteMethod"/> delegate
        /// </summary>
        /// <param name="parameter">Data used by the command to determine if it can execute.</param>
        /// <returns><see langword="true"/> if this command can be executed; otherwise, <see langword="false"/>.</returns>
        bool System.Windows.Input.ICommand.CanExecute(object parameter)
        {
            // A parameter that is not a T throws InvalidCastException here; null only casts when T
            // is a reference or nullable type.
            return CanExecute((T)parameter);
        }

        /// <summary>
        /// Occurs when changes occur that affect whether the command should execute.
        /// </summary>
        public event System.EventHandler CanExecuteChanged;

        /// <summary>
        /// Executes the command and invokes the <see cref="executeMethod"/> delegate. Passes the parameter to the constructor delegates.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not required data to be passed, this object can be set to null.</param>
        void System.Windows.Input.ICommand.Execute(object parameter)
        {
            Execute((T)parameter);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Raises <see cref="ICommand.CanExecuteChanged"/> so every command invoker
        /// can requery <see cref="ICommand.CanExecute"/>.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            OnCanExecuteChanged();
        }

        #endregion
    }
}
