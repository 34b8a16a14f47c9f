// Stand-in for Prism.PrismApplicationBase (Prism.Wpf) and Prism.Unity.PrismApplication (Prism.Unity),
// not served here: on startup registers the types, creates the shell and shows it.
using System.Windows;
using System.Windows.Markup;
using Prism.Ioc;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Unity")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism")]

namespace Prism
{
    /// <summary>
    /// Startup fills the container and then shows a non-null shell as MainWindow; unlike Prism, no
    /// modules or regions are initialized.
    /// </summary>
    public abstract class PrismApplicationBase : Application
    {
        public IContainerProvider Container { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var container = new ContainerExtension();
            RegisterTypes(container);
            Container = container;
            Window shell = CreateShell();
            if (shell != null)
            {
                MainWindow = shell;
                shell.Show();
            }
        }

        protected abstract Window CreateShell();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);
    }
}

namespace Prism.Unity
{
    public abstract class PrismApplication : PrismApplicationBase
    {
    }
}
