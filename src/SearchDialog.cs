using System;
using System.Windows.Forms;

namespace ProcessKiller
{
	/// <summary>
	/// The Google search box that the "Show Search Dialog" checkbox shows and hides. ProcessForm
	/// hands Enter in SearchText to the same handler as the tray menu's search box.
	/// </summary>
	public class SearchDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ToolStrip toolStrip;
		public System.Windows.Forms.ToolStripTextBox SearchText;

		public SearchDialog()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.SearchText = new System.Windows.Forms.ToolStripTextBox();
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip
			// 
			this.toolStrip.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.Items.Add(this.SearchText);
			this.toolStrip.Name = "toolStrip";
			// 
			// SearchText
			// 
			this.SearchText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.SearchText.Name = "SearchText";
			this.SearchText.Size = new System.Drawing.Size(220, 21);
			this.SearchText.ToolTipText = "Type and press Enter to search Google";
			// 
			// SearchDialog
			// 
			this.ClientSize = new System.Drawing.Size(232, 27);
			this.ControlBox = false;
			this.Controls.Add(this.toolStrip);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "SearchDialog";
			this.ShowInTaskbar = false;
			this.Text = "Search";
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
