using System;
using System.Windows.Forms;
using SolriDor.Libraries.ParamGate;
using SolriDor.Libraries.ParamGate.Exceptions;
using System.IO;
namespace SolriDor.Applications.EncryptedConfigurationViewer
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Registered first so failures during argument parsing or form construction also reach
            // the error dialog.
            AppDomain.CurrentDomain.UnhandledException += HandleUnhandledException;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            var parameters = GetParameters(args);
            Application.Run(new MainForm(parameters));
        }

        private static void HandleUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var dlg = new UnhandledExceptionDlg((Exception)e.ExceptionObject);
            dlg.ShowDialog();
            // When the runtime is about to terminate, exit with code 1 once the dialog is closed.
            if (e.IsTerminating) Environment.Exit(1);
        }

        private static ParameterData GetParameters(string[] args)
        {
            var p = new ParameterData();
            try
            {
                ParamGateHandler.ProcessArguments(args, p);
            }
            catch (FileNotFoundException ex)
            {
                // On any parsing error a fresh, empty ParameterData replaces the partly filled
                // one, so the form starts with no file rather than half-applied values.
                p = new ParameterData();
                MessageBox.Show(ex.Message, "Configuration file not found");
            }
            catch (ParameterValidationException ex)
            {
                p = new ParameterData();
                MessageBox.Show(ex.Message, "Parameter validation error");
            }
            catch (ParamGateException ex)
            {
                p = new ParameterData();
                MessageBox.Show(ex.Message, "Parameter error");
            }
            return p;
        }
    }
}
