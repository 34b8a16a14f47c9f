namespace PrinoTo.Windows.Mvvm
{
    public class CloseRequestEventArgs : EventArgs
    {
        public CloseRequestEventArgs(bool? result)
        {
            Result = result;
        }

        /// <summary>
        /// The dialog result the window closes with; null closes without one.
        /// </summary>
        public bool? Result { get; }
    }
}
