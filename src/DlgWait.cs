using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CouponKeeper
{
	/// <summary>
	/// Summary description for frmWait.
	/// </summary>
	public class DlgWait : System.Windows.Forms.Form
	{
		#region private props
		private System.Windows.Forms.Label label1;
		
		
		private System.ComponentModel.IContainer components;
		#endregion
		
		#region constructors

		/// <summary>
		/// The form has no control box and stays top-most. Whoever shows it must also close it.
		/// </summary>
		public DlgWait()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#endregion
		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(27, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(308, 22);
            this.label1.TabIndex = 0;
            this.label1.Text = "Connecting to MELVARIO to activate your license...Please wait\r\n";
            // 
            // DlgWait
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(363, 71);
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "DlgWait";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Activating License...";
            this.TopMost = true;
            this.ResumeLayout(false);

		}
		#endregion
	}
}
