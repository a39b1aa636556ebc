using System.Windows;
using syncom;

namespace EligibilityTest
{
    /// <summary>
    /// Runs the workstation eligibility test through syncom and shows its summary over the main window.
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Window main = new Window { Title = "Test d'éligibilité", Width = 480, Height = 200, WindowStartupLocation = WindowStartupLocation.CenterScreen };
            MainWindow = main;
            main.Show();

            SynCom synCom = new SynCom();
            synCom.InitEligibilityTest((int)TypeEligibilityReport.Remote);
            synCom.DoEligibilityTest(TypeEligibilityReport.Remote);
            MessageBox.Show(synCom.GetEligibilitySummary(), MessageBox.MessageBoxMode.Close, main);
            Shutdown();
        }
    }
}
