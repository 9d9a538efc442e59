/*
 * Asks for a protected PDF's password and accepts it only if iTextSharp can open the file with it.
 * The caller sets strFilePath and strFileName before showing the form, and Load puts strFileName
 * in the title bar. The check reads the text box into strCurrentPassword, rejects an empty entry,
 * then tries a PdfReader with the entry's UTF-8 bytes. On success it closes the reader and hides
 * the form, so the caller can read strCurrentPassword afterward.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Bootstrap;
using iTextSharp.text.exceptions;
using iTextSharp.text.pdf;

namespace Mbox2Pst
{
	public class textPdfPasswordCaption : Form
	{
		private IContainer components;
		private Button button1;
		private TextBox textBox1;
		private Button btnResetPasswordPdf;
		public string strFileName;
		private Label label2;
		private Label label1;
		/// <summary>
		/// Keeps the last entry even when the check fails.
		/// </summary>
		public string strCurrentPassword;
		private Button btnCancel;
		public string strFilePath;

		public textPdfPasswordCaption()
		{
			InitializeComponent();
		}

		private void textPdfPasswordCaption_FormClosing(object sender, FormClosingEventArgs e)
		{
		}

		private void textPdfPasswordCaption_Load(object sender, EventArgs e)
		{
			Text = strFileName;
		}

		private void button1_Click(object sender, EventArgs e)
		{
			try
			{
				strCurrentPassword = textBox1.Text;
				if (strCurrentPassword == string.Empty)
				{
					MessageBox.Show(StringTable.Get(72), StringTable.Get(123), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
				PdfReader pdfReader;
				// Any failure to open the file, a wrong password included, shows a message and
				// leaves the dialog open for another try.
				try
				{
					pdfReader = new PdfReader(strFilePath, System.Text.Encoding.UTF8.GetBytes(strCurrentPassword));
				}
				catch
				{
					MessageBox.Show(StringTable.Get(188), StringTable.Get(123), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
				if (pdfReader != null)
				{
					pdfReader.Close();
				}
				Hide();
			}
			catch
			{
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			Process.Start(new ProcessStartInfo(StringTable.Get(287)));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(textPdfPasswordCaption));
			button1 = new Button();
			btnCancel = new Button();
			textBox1 = new TextBox();
			label1 = new Label();
			label2 = new Label();
			btnResetPasswordPdf = new Button();
			SuspendLayout();
			button1.Font = new Font(StringTable.Get(386), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			button1.Location = new Point(114, 88);
			button1.Name = StringTable.Get(427);
			button1.Size = new Size(84, 27);
			button1.TabIndex = 9;
			button1.Text = StringTable.Get(442);
			button1.UseVisualStyleBackColor = true;
			button1.Click += button1_Click;
			btnCancel.Location = new Point(199, 297);
			btnCancel.Name = StringTable.Get(449);
			btnCancel.Size = new Size(75, 23);
			btnCancel.TabIndex = 10;
			btnCancel.Text = StringTable.Get(464);
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Visible = false;
			btnCancel.Click += btnCancel_Click;
			textBox1.Font = new Font(StringTable.Get(386), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			textBox1.Location = new Point(143, 46);
			textBox1.Name = StringTable.Get(479);
			textBox1.Size = new Size(241, 20);
			textBox1.TabIndex = 11;
			label1.AutoSize = true;
			label1.Font = new Font(StringTable.Get(510), 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
			label1.Location = new Point(8, 47);
			label1.Name = StringTable.Get(525);
			label1.Size = new Size(115, 14);
			label1.TabIndex = 12;
			label1.Text = StringTable.Get(538);
			label2.AutoSize = true;
			label2.Font = new Font(StringTable.Get(510), 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
			label2.ForeColor = Color.DarkOrange;
			label2.Location = new Point(96, 8);
			label2.Name = StringTable.Get(569);
			label2.Size = new Size(227, 18);
			label2.TabIndex = 13;
			label2.Text = StringTable.Get(582);
			btnResetPasswordPdf.Font = new Font(StringTable.Get(386), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			btnResetPasswordPdf.Location = new Point(208, 88);
			btnResetPasswordPdf.Name = StringTable.Get(627);
			btnResetPasswordPdf.Size = new Size(84, 27);
			btnResetPasswordPdf.TabIndex = 14;
			btnResetPasswordPdf.Text = StringTable.Get(642);
			btnResetPasswordPdf.UseVisualStyleBackColor = true;
			btnResetPasswordPdf.Click += btnResetPasswordPdf_Click;
			AutoScaleMode = AutoScaleMode.None;
			BackColor = Color.White;
			BackgroundImageLayout = ImageLayout.None;
			ClientSize = new Size(407, 120);
			ControlBox = false;
			Controls.Add(btnResetPasswordPdf);
			Controls.Add(textBox1);
			Controls.Add(label2);
			Controls.Add(label1);
			Controls.Add(btnCancel);
			Controls.Add(button1);
			FormBorderStyle = FormBorderStyle.Fixed3D;
			Icon = (Icon)componentResourceManager.GetObject(StringTable.Get(653));
			MaximizeBox = false;
			MinimizeBox = false;
			Name = StringTable.Get(674);
			StartPosition = FormStartPosition.CenterScreen;
			Text = StringTable.Get(719);
			FormClosing += new FormClosingEventHandler(textPdfPasswordCaption_FormClosing);
			Load += textPdfPasswordCaption_Load;
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// btnResetPasswordPdf closes the form without checking anything.
		/// </summary>
		private void btnResetPasswordPdf_Click(object sender, EventArgs e)
		{
			Close();
		}
	}
}
