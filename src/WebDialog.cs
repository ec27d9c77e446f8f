/*
 * Uses the same layout as the profile dialog, but for one website: the public WebSite box carries
 * the entry out, and OK or Cancel, also reached by Enter or Escape, set the dialog result.
 */
using System;
using System.Windows.Forms;

namespace ProcessKiller
{
	/// <summary>
	/// Asks for a website to add to the selected profile; ProcessForm reads WebSite after OK.
	/// </summary>
	public class WebDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		public System.Windows.Forms.TextBox WebSite;
		private System.Windows.Forms.Button OK;
		private System.Windows.Forms.Button Cancel;

		public WebDialog()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.WebSite = new System.Windows.Forms.TextBox();
			this.OK = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 15);
			this.label1.Name = "label1";
			this.label1.Text = "Website";
			// 
			// WebSite
			// 
			this.WebSite.Location = new System.Drawing.Point(90, 12);
			this.WebSite.Name = "WebSite";
			this.WebSite.Size = new System.Drawing.Size(230, 20);
			this.WebSite.TabIndex = 0;
			// 
			// OK
			// 
			this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OK.Location = new System.Drawing.Point(164, 44);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(75, 23);
			this.OK.TabIndex = 1;
			this.OK.Text = "OK";
			// 
			// Cancel
			// 
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.Location = new System.Drawing.Point(245, 44);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(75, 23);
			this.Cancel.TabIndex = 2;
			this.Cancel.Text = "Cancel";
			// 
			// WebDialog
			// 
			this.AcceptButton = this.OK;
			this.CancelButton = this.Cancel;
			this.ClientSize = new System.Drawing.Size(332, 79);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.WebSite);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.Cancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WebDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add Websites";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
