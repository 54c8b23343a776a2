using System;
using System.IO;
using System.Windows.Forms;

namespace SolriDor.Applications.EncryptedConfigurationViewer
{
	public partial class MainForm : Form
	{
		public MainForm(ParameterData parameters)
		{
			InitializeComponent();
			// Read here rather than on Load, so a failure leaves the constructor and reaches the
			// UnhandledExceptionDlg.
			if (parameters.ConfigurationPath != null)
			{
				ShowConfigurationFile(parameters.ConfigurationPath);
			}
		}

		/// <summary>
		/// The title changes only after the file was read and converted, so a failed open or read
		/// leaves the previous text and title in place.
		/// </summary>
		private void ShowConfigurationFile(string path)
		{
			using (var stream = File.OpenRead(path))
			{
				var reader = new ConfigurationFileReader(stream);
				reader.ReadFile();
				txtConfiguration.Text = reader.ProduceXml();
			}
			Text = "Encrypted Configuration Viewer - " + path;
		}

		private void BtnOpenClick(object sender, EventArgs e)
		{
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				ShowConfigurationFile(openFileDialog.FileName);
			}
		}
	}
}
