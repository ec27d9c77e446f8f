using System;
using System.Diagnostics;
using System.Web;
using System.Windows.Forms;

namespace ProcessKiller
{
	/// <summary>
	/// The Google search box that the "Show Search Dialog" checkbox shows and hides.
	/// </summary>
	public class SearchDialog : System.Windows.Forms.Form
	{
		public System.Windows.Forms.TextBox SearchText;

		public SearchDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Pressing Enter opens the same Google search as the tray menu's search box.
		/// </summary>
		private void SearchText_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				if (!String.IsNullOrEmpty(SearchText.Text))
				{
					Process p = new Process();
					try
					{
						p.StartInfo.FileName = "http://www.google.com/search?q=" + HttpUtility.UrlEncodeUnicode(SearchText.Text);
						p.Start();
					}
					catch (Exception exc)
					{
						exc.ToString();
					}
				}
				else { MessageBox.Show("Please key in search query"); }
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.SearchText = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// SearchText
			// 
			this.SearchText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.SearchText.Name = "SearchText";
			this.SearchText.TabIndex = 0;
			this.SearchText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SearchText_KeyDown);
			// 
			// SearchDialog
			// 
			this.ClientSize = new System.Drawing.Size(232, 20);
			this.ControlBox = false;
			this.Controls.Add(this.SearchText);
			this.Name = "SearchDialog";
			this.ShowInTaskbar = false;
			this.Text = "Google Search";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
