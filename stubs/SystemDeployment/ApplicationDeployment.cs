// Stands in for System.Deployment.Application.ApplicationDeployment (ClickOnce): the add-in runs here as an
// application started directly, never deployed by ClickOnce, so there is no current deployment.
namespace System.Deployment.Application
{
    public sealed class ApplicationDeployment
    {
        private ApplicationDeployment()
        {
        }

        public static bool IsNetworkDeployed
        {
            get { return false; }
        }

        /// <summary>
        /// Throws as the framework's does when the application was not deployed by ClickOnce.
        /// </summary>
        public static ApplicationDeployment CurrentDeployment
        {
            get { throw new InvalidOperationException("Application identity is not set: the application was not deployed by ClickOnce."); }
        }

        public Version CurrentVersion { get; }
    }
}
