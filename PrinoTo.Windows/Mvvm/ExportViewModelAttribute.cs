namespace PrinoTo.Windows.Mvvm
{
    /// <summary>
    /// Names a view model class; nothing here looks view models up by that name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ExportViewModelAttribute : Attribute
    {
        public ExportViewModelAttribute(string name)
        {
        }
    }
}
