using System;
using System.Windows;
using System.Security.Principal;

namespace TelnoTia
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Check if this is running as an Admin
            if (!IsUserAdministrator())
            {
                MessageBox.Show(TelnoTia.Resources.Resources.Admin);
                Current.Shutdown();
            }
        }

        /// <summary>
        /// Checks if the current user is an administrator
        /// </summary>
        /// <returns>True if the current user is an administrator</returns>
        public bool IsUserAdministrator()
        {
            bool isAdmin;
            try
            {
                // Get the currently logged in user
                WindowsIdentity user = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(user);
                isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (UnauthorizedAccessException)
            {
                isAdmin = false;
            }
            catch (System.Exception)
            {
                isAdmin = false;
            }

            return isAdmin; 
        }
    }
}
