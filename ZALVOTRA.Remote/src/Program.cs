/*
 * Starts the remote service as a single-instance Windows Forms process with no form. It claims a
 * named mutex, sets up logging, the Nng client and RemoteApplication, then runs a message loop
 * until an exit watcher ends the process.
 */
namespace ZALVOTRA.Remote
{
    static class Program
    {
        static System.Threading.Mutex s_SingleInstanceMutex;
        [STAThread]
        static void Main()
        {
            bool isFirstInstance;
            // The entry assembly's full name identifies the instance, with a fixed fallback; a
            // second process that finds the mutex already owned returns at once.
            string mutexName = System.Reflection.Assembly.GetEntryAssembly()?.FullName;
            if (mutexName == null)
                mutexName = "ZALVOTRA.Remote.exe";
            s_SingleInstanceMutex = new System.Threading.Mutex(true, mutexName, out isFirstInstance);
            if (!isFirstInstance)
                return;
            try
            {
                // Any failure creating the logger is ignored, so startup continues.
                Obdalio.Log.LogHelper.CreateConfigFileLogger("nlog.config");
            }
            catch
            {
            }
            ApplicationConfiguration.Initialize();
            Nng.NngClient.Entity.InitNng();
            RemoteApplication.Initialize();
            new Obdalio.OS.ApplicationExitWatcher("Remote")
                .Start(ExitApplication);
            System.Windows.Forms.Application.Run();
            if (s_SingleInstanceMutex != null)
            {
                s_SingleInstanceMutex.ReleaseMutex();
                s_SingleInstanceMutex = null;
            }

        }

        static void ExitApplication()
        {
            // Environment.Exit ends the process from here, so the code after Application.Run in
            // Main does not get to run on this path.
            Environment.Exit(0);
        }
    }
}
