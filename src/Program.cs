using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

using System.Threading;

namespace melsadex.personal
{
    static class startup
    {
        /// <summary>
        /// Global (system-wide) named mutex
        /// </summary>
        static Mutex mutex;

        /// <summary>
        /// Returns true when another copy holds the name or the check throws, and the caller then
        /// exits without a window.
        /// </summary>
        static bool IsAlreadyRunning()
        {
            try
            {
                // get executing assembly
                string fileLocation = Assembly.GetExecutingAssembly().Location;
                FileSystemInfo fileInfo = new FileInfo(fileLocation);

                string sExeName = fileInfo.Name;

                // Creating a globally unique Mutex.
                // global locks the mutex "system wide" so no other instance can start.
                bool mutexCreated;
                // The name joins the file name, product version and product name, so a renamed
                // copy or another version gets a different mutex and is not blocked. The "Global\"
                // prefix spans all sessions on the machine.
                mutex = new Mutex(true, "Global\\" + sExeName + "BitStrap" + Application.ProductVersion + Application.ProductName + "UNIVERSAL", out mutexCreated);

                // If the mutex was created, then no other thread has created it, therefore, 
                // this is the first thread. if the mutex was already created, the
                // returned value will be false. in that case the application exits.
                if (mutexCreated)
                {
                    // release so instance can get in. Must do this since the instance
                    // might now be the first application but if we keep the hold, the
                    // other instance won't get there.
                    mutex.ReleaseMutex();
                }
                // The handle stays open in the static field after release, so the name exists
                // while this process lives and later copies see mutexCreated false.
                return !mutexCreated;
            }
            catch (Exception)
            {
                // if something goes wrong, lets make sure the app closed..
                return true;
            }
        }
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Visual styles and text rendering must be set before any window is created.
            if (!IsAlreadyRunning())
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new frm_bitbootstrap());
            }
        }
    }
}
