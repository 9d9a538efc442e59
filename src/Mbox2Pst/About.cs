/*
 * Shows a fixed-size About dialog, centered on screen. InitializeComponent builds a bordered panel
 * holding the title, the version text and two library credits, each a link label whose click
 * handler opens a web page through the shell. The OK button closes the form, and Dispose releases
 * the designer's component container along with the form.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;

namespace Mbox2Pst
{
	/// <summary>
	/// About Mbox to Outlook PST Converter
	/// </summary>
	public class About : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private Label Version;
		private Label label1;
		private LinkLabel linkLabel1;
		private Label label2;
		private Button btnClose;
		private Button btnDetails;
		private Label copyright2;
		private LinkLabel linkLabel2;
		private Label label3;
		private Panel panel1;
		/// <summary>
		/// Form constructor
		/// </summary>
		public About()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

		}

        /// <summary>
		/// Form closing event
        /// </summary>
		private void About_Closing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
		}

		/// <summary>
		/// Form load event
		/// </summary>
		private void About_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Form close event
		/// </summary>
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Close raises FormClosing, which the empty About_Closing handles, before the form
				// goes away.
				this.Close();
			}
			catch
			{
			}
		}

		/// <summary>
		/// MSDN page show
		/// </summary>
		private void btnDetails_Click(object sender, System.EventArgs e)
		{
			// InitializeComponent creates this button hidden, so this handler runs only if other
			// code makes the button visible.
			System.Diagnostics.Process.Start(new ProcessStartInfo("https://www.microsoft.com/sql/technologies/analysis"));
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Child components are released only on an explicit Dispose call, not from the
			// finalizer, while base.Dispose runs in both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(About));
			this.Version = new Label();
			this.copyright2 = new Label();
			this.linkLabel1 = new LinkLabel();
			this.label2 = new Label();
			this.btnClose = new Button();
			this.btnDetails = new Button();
			this.panel1 = new Panel();
			this.label3 = new Label();
			this.linkLabel2 = new LinkLabel();
			this.label1 = new Label();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// Version
			// 
			this.Version.AutoSize = true;
			this.Version.Font = new Font("Arial", 12F, System.Drawing.FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.Version.ForeColor = Color.DarkOrange;
			this.Version.Location = new Point(27, 12);
			this.Version.Name = "Version";
			this.Version.Size = new Size(407, 25);
			this.Version.TabIndex = 3;
			this.Version.Text = "Mbox to Outlook PST Converter";

			// 
			// copyright2
			// 
			this.copyright2.AutoSize = true;
			this.copyright2.Font = new Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.copyright2.Location = new Point(161, 43);
			this.copyright2.Name = "copyright2";
			this.copyright2.Size = new Size(42, 17);
			this.copyright2.TabIndex = 7;
			this.copyright2.Text = "v4.5.0";
			//
			// linkLabel1
			//
			this.linkLabel1.AutoSize = true;
			this.linkLabel1.Font = new Font("Arial", 9F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.linkLabel1.Location = new Point(123, 88);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new Size(213, 18);
			this.linkLabel1.TabIndex = 6;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "https://products.aspose.com/words/java/";
			this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			//
			// label2
			//
			this.label2.AutoSize = true;
			this.label2.Font = new Font("Arial", 9F, System.Drawing.FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.label2.Location = new Point(21, 65);
			this.label2.Name = "label2";
			this.label2.Size = new Size(408, 18);
			this.label2.TabIndex = 8;
			this.label2.Text = "The product was built with the following utility library:";
			//
			// btnClose
			//
			this.btnClose.Font = new Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.btnClose.Location = new Point(196, 197);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(120, 27);
			this.btnClose.TabIndex = 9;
			this.btnClose.Text = "OK";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			//
			// btnDetails
			//
			this.btnDetails.Location = new Point(199, 297);
			this.btnDetails.Name = "btnDetails";
			this.btnDetails.Size = new Size(75, 23);
			this.btnDetails.TabIndex = 10;
			this.btnDetails.Text = "&Details <<";
			this.btnDetails.UseVisualStyleBackColor = true;
			this.btnDetails.Visible = false;
			this.btnDetails.Click += new System.EventHandler(this.btnDetails_Click);
			//
			// panel1
			//
			this.panel1.BorderStyle = BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.label3);
			this.panel1.Controls.Add(this.linkLabel2);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.linkLabel1);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.copyright2);
			this.panel1.Controls.Add(this.Version);
			this.panel1.ForeColor = SystemColors.ControlText;
			this.panel1.Location = new Point(18, 24);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(468, 131);
			this.panel1.TabIndex = 12;
			this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.label3.Location = new Point(35, 104);
			this.label3.Name = "label3";
			this.label3.Size = new Size(87, 17);
			this.label3.TabIndex = 13;
			this.label3.Text = "Extra library";
			// 
			// linkLabel2
			// 
			this.linkLabel2.AutoSize = true;
			this.linkLabel2.Font = new Font("Arial", 9F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.linkLabel2.Location = new Point(123, 103);
			this.linkLabel2.Name = "linkLabel2";
			this.linkLabel2.Size = new Size(191, 18);
			this.linkLabel2.TabIndex = 12;
			this.linkLabel2.TabStop = true;
			this.linkLabel2.Text = "Aspose.Email for Java";
			this.linkLabel2.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new Point(35, 89);
			this.label1.Name = "label1";
			this.label1.Size = new Size(86, 17);
			this.label1.TabIndex = 9;
			this.label1.Text = "File Conversion";
			// 
			// About
			//
			this.AutoScaleMode = AutoScaleMode.None;
			this.BackColor = Color.White;
			this.BackgroundImageLayout = ImageLayout.None;
			this.ClientSize = new Size(505, 229);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.btnDetails);
			this.Controls.Add(this.btnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new Size(515, 268);
			this.Name = "About";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "About";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.About_Closing);
			this.Load += new System.EventHandler(this.About_Load);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Starting a URL relies on the shell opening it in the default browser, which works
			// because ProcessStartInfo defaults to UseShellExecute true on .NET Framework.
			Process.Start(new ProcessStartInfo("https://products.aspose.com/words/java/"));
		}

		private void linkLabel2_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Process.Start(new ProcessStartInfo("https://www.vendor.example/#contact"));
		}

		private void linkLabel3_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Process.Start(new ProcessStartInfo("https://www.vendor.example/#contact"));
		}

		private void panel1_Paint(object sender, PaintEventArgs e)
		{

		}
	}
}
