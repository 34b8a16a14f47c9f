namespace PrinoTo.Windows.Mvvm
{
    /// <summary>
    /// Names a view model class so it can be looked up by that name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ExportViewModelAttribute : Attribute
    {
        public ExportViewModelAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
