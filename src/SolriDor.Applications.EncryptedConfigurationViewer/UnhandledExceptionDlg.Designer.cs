using System.Drawing;
using System.Windows.Forms;

namespace SolriDor.Applications.EncryptedConfigurationViewer
{
	partial class UnhandledExceptionDlg
	{
		private System.ComponentModel.IContainer components = null;
		private TextBox txtMoreDetail;
		private TableLayoutPanel tabelLayout;
		private Button btnMoreLess;
		private TextBox txtErrorMessage;
		private GroupBox groupBox1;
		private Button btnClipboardCopy;
		private Button btnClose;
		private Label label1;
		private FlowLayoutPanel flowLayoutPanel1;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            this.tabelLayout = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnClipboardCopy = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtErrorMessage = new System.Windows.Forms.TextBox();
            this.btnMoreLess = new System.Windows.Forms.Button();
            this.txtMoreDetail = new System.Windows.Forms.TextBox();
            this.tabelLayout.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabelLayout
            // 
            this.tabelLayout.ColumnCount = 1;
            this.tabelLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tabelLayout.Controls.Add(this.flowLayoutPanel1, 0, 4);
            this.tabelLayout.Controls.Add(this.label1, 0, 0);
            this.tabelLayout.Controls.Add(this.groupBox1, 0, 1);
            this.tabelLayout.Controls.Add(this.btnMoreLess, 0, 2);
            this.tabelLayout.Controls.Add(this.txtMoreDetail, 0, 3);
            this.tabelLayout.Location = new System.Drawing.Point(0, 12);
            this.tabelLayout.Name = "tabelLayout";
            this.tabelLayout.RowCount = 5;
            this.tabelLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tabelLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40.55944F));
            this.tabelLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tabelLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 59.44056F));
            this.tabelLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 37F));
            this.tabelLayout.Size = new System.Drawing.Size(389, 378);
            this.tabelLayout.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.btnClose);
            this.flowLayoutPanel1.Controls.Add(this.btnClipboardCopy);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 343);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(383, 32);
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(3, 3);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.BtnCloseClick);
            // 
            // btnClipboardCopy
            // 
            this.btnClipboardCopy.Location = new System.Drawing.Point(84, 3);
            this.btnClipboardCopy.Name = "btnClipboardCopy";
            this.btnClipboardCopy.Size = new System.Drawing.Size(129, 23);
            this.btnClipboardCopy.TabIndex = 1;
            this.btnClipboardCopy.Text = "C&opy to clipboard";
            this.btnClipboardCopy.UseVisualStyleBackColor = true;
            this.btnClipboardCopy.Click += new System.EventHandler(this.BtnClipboardCopyClick);
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(383, 20);
            this.label1.TabIndex = 2;
            this.label1.Text = "An unhandled exception occurred";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtErrorMessage);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(3, 23);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(383, 112);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Error message";
            // 
            // txtErrorMessage
            // 
            this.txtErrorMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtErrorMessage.Location = new System.Drawing.Point(3, 16);
            this.txtErrorMessage.Multiline = true;
            this.txtErrorMessage.Name = "txtErrorMessage";
            this.txtErrorMessage.ReadOnly = true;
            this.txtErrorMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtErrorMessage.Size = new System.Drawing.Size(377, 93);
            this.txtErrorMessage.TabIndex = 0;
            // 
            // btnMoreLess
            // 
            this.btnMoreLess.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnMoreLess.Location = new System.Drawing.Point(3, 141);
            this.btnMoreLess.Name = "btnMoreLess";
            this.btnMoreLess.Size = new System.Drawing.Size(383, 24);
            this.btnMoreLess.TabIndex = 4;
            this.btnMoreLess.Text = "&More";
            this.btnMoreLess.UseVisualStyleBackColor = true;
            this.btnMoreLess.Click += new System.EventHandler(this.BtnMoreLessClick);
            // 
            // txtMoreDetail
            // 
            this.txtMoreDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtMoreDetail.Location = new System.Drawing.Point(3, 171);
            this.txtMoreDetail.Multiline = true;
            this.txtMoreDetail.Name = "txtMoreDetail";
            this.txtMoreDetail.ReadOnly = true;
            this.txtMoreDetail.Size = new System.Drawing.Size(383, 166);
            this.txtMoreDetail.TabIndex = 5;
            // 
            // UnhandledExceptionDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(389, 392);
            this.Controls.Add(this.tabelLayout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UnhandledExceptionDlg";
            this.Text = "Unhandled Exception";
            this.tabelLayout.ResumeLayout(false);
            this.tabelLayout.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

		}
	}
}
