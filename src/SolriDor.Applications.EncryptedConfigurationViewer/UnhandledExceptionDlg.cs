/*
 * Shows an exception in a dialog with its message and a detail pane listing the type, stack trace
 * and every inner exception, which can be copied to the clipboard. The public constructor first
 * runs the protected one, which collapses the detail row, and then fills both text boxes.
 * showMoreView holds the pane's state, and each More/Less click flips it and resizes the layout.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace SolriDor.Applications.EncryptedConfigurationViewer
{
	public partial class UnhandledExceptionDlg : Form
	{
		private readonly Exception receivedException;
		private bool showMoreView;

		protected UnhandledExceptionDlg()
		{
			InitializeComponent();
			// showMoreView starts false, so the dialog opens collapsed: row 3 gets height 0 and
			// the table shrinks from 378 to 223.
			ToggleExceptionView(showMoreView);
		}

		public UnhandledExceptionDlg(Exception exception) : this()
		{
			if (exception == null)
			{
				throw new ArgumentNullException("exception");
			}
			receivedException = exception;
			DisplayExceptionData();
		}

		private void DisplayExceptionData()
		{
			txtErrorMessage.Text = receivedException.Message;
			var output = new StringBuilder();
			output.AppendFormat("Type: {0}", receivedException.GetType().FullName);
			output.AppendLine();
			output.AppendLine();
			output.AppendLine("-- Stack Trace ---------------");
			output.AppendLine(receivedException.StackTrace);
            // Each inner exception, down to the last one, adds its own block to the text.
            for (Exception ex = receivedException.InnerException; ex != null; ex = ex.InnerException)
            {
                output.AppendLine();
                output.AppendLine("==== Inner Exception =============");
                output.AppendFormat("Message: {0}{1}Type: {2}",
                    ex.Message, Environment.NewLine, ex.GetType().FullName);
                output.AppendLine();
                output.AppendLine();
                output.AppendLine("-- Stack Trace ---------------");
                output.AppendLine(ex.StackTrace);
            }
			txtMoreDetail.Text = output.ToString();
		}

		private void ToggleExceptionView(bool showMore)
		{
			if (showMore)
			{
				tabelLayout.RowStyles[3].Height = 59f;
				// Adds back the same 155 that collapsing removed, so alternate clicks restore the
				// height.
				tabelLayout.Height += 155;
				btnMoreLess.Text = "&Less";
			}
			else
			{
				tabelLayout.RowStyles[3].Height = 0.0f;
				tabelLayout.Height -= 155;
				btnMoreLess.Text = "&More";
			}
		}

		private void BtnMoreLessClick(object sender, EventArgs e)
		{
			showMoreView = !showMoreView;
			ToggleExceptionView(showMoreView);
		}

		private void BtnCloseClick(object sender, EventArgs e)
		{
			Close();
		}

		private void BtnClipboardCopyClick(object sender, EventArgs e)
		{
			// Copies the detail text even while its pane is collapsed.
			Clipboard.SetText("Message: " + txtErrorMessage.Text + Environment.NewLine + txtMoreDetail.Text);
		}
	}
}
