/*
 * Window that lists saved shopping lists and opens one for editing. On load it fills the list view
 * from RList.GetLists and stores each listID in the item's Tag. The Update / View button is
 * enabled only while a row is selected. Either that button or a double-click opens a modal
 * ShoppingList for the selected ID.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace CouponKeeper
{
	/// <summary>
	/// Summary description for ShoppingLists.
	/// </summary>
	public class ShoppingLists : BaseForm
	{
		#region private props		
		
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.ListView lstLists;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Button cmdUpdate;
		private System.Windows.Forms.Button cmdClose;
		#endregion
		#region constructors
		public ShoppingLists()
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
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShoppingLists));
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lstLists = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.cmdUpdate = new System.Windows.Forms.Button();
            this.cmdClose = new System.Windows.Forms.Button();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.lstLists);
            this.groupBox2.Location = new System.Drawing.Point(12, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(319, 215);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Lists:";
            // 
            // lstLists
            // 
            this.lstLists.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.lstLists.FullRowSelect = true;
            this.lstLists.Location = new System.Drawing.Point(6, 19);
            this.lstLists.MultiSelect = false;
            this.lstLists.Name = "lstLists";
            this.lstLists.Size = new System.Drawing.Size(302, 184);
            this.lstLists.TabIndex = 0;
            this.lstLists.UseCompatibleStateImageBehavior = false;
            this.lstLists.View = System.Windows.Forms.View.Details;
            this.lstLists.SelectedIndexChanged += new System.EventHandler(this.lstLists_SelectedIndexChanged);
            this.lstLists.DoubleClick += new System.EventHandler(this.lstLists_DoubleClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Store Name";
            this.columnHeader1.Width = 163;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Date Created";
            this.columnHeader2.Width = 88;
            // 
            // cmdUpdate
            // 
            this.cmdUpdate.Enabled = false;
            this.cmdUpdate.Location = new System.Drawing.Point(154, 233);
            this.cmdUpdate.Name = "cmdUpdate";
            this.cmdUpdate.Size = new System.Drawing.Size(96, 23);
            this.cmdUpdate.TabIndex = 2;
            this.cmdUpdate.Text = "Update / View";
            this.cmdUpdate.UseVisualStyleBackColor = true;
            this.cmdUpdate.Click += new System.EventHandler(this.cmdUpdate_Click);
            // 
            // cmdClose
            // 
            this.cmdClose.Location = new System.Drawing.Point(256, 233);
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Size = new System.Drawing.Size(75, 23);
            this.cmdClose.TabIndex = 2;
            this.cmdClose.Text = "Close";
            this.cmdClose.UseVisualStyleBackColor = true;
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // ShoppingLists
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(341, 266);
            this.Controls.Add(this.cmdUpdate);
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.groupBox2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ShoppingLists";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Shopping Lists";
            this.Load += new System.EventHandler(this.ShoppingLists_Load);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion


		private void cmdClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void ShoppingLists_Load(object sender, System.EventArgs e)
		{
			LoadLists();
		}

		/// <summary>
		/// Clears and refills the view, with rows newest date first from GET_LISTS. A failure is
		/// passed to the inherited Error method, and the rows added before it stay in the view.
		/// </summary>
		private void LoadLists()
		{
			try
			{
				DataSet ds = RList.GetLists();
				this.lstLists.Items.Clear();
				ListViewItem lvi;
				foreach (DataRow row in ds.Tables[0].Select())
				{
					
					lvi = new ListViewItem(row["storeName"].ToString());
					lvi.SubItems.Add(Convert.ToDateTime(row["listDate"]).ToShortDateString());
					// Tag holds the ID as text; UpdateList converts it back with Convert.ToInt32.
					lvi.Tag = row["listID"].ToString();
					this.lstLists.Items.Add(lvi);
				}
				
			}
			catch (Exception ex)
			{
				this.Error(ex);
			}
		}

		/// <summary>
		/// Keeps the button state in step with the selection, so cmdUpdate_Click only runs with a
		/// row chosen.
		/// </summary>
		private void lstLists_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.lstLists.SelectedItems.Count > 0)
			{
				this.cmdUpdate.Enabled = true;
			}
			else
			{
				this.cmdUpdate.Enabled = false;
			}
		}

		private void lstLists_DoubleClick(object sender, System.EventArgs e)
		{
			if (this.lstLists.SelectedItems.Count > 0)
			{
				UpdateList();
			}
		}

		private void cmdUpdate_Click(object sender, System.EventArgs e)
		{
			if (this.lstLists.SelectedItems.Count > 0)
			{
				UpdateList();
			}
		}
		/// <summary>
		/// Callers check the selection first, because SelectedItems[0] throws when nothing is
		/// selected. ActiveListID is set before ShowDialog, which blocks until the dialog closes;
		/// the dialog is then disposed.
		/// </summary>
		private void UpdateList()
		{
			int listID = Convert.ToInt32(this.lstLists.SelectedItems[0].Tag);
			ShoppingList shlist = new ShoppingList();
			shlist.ActiveListID = listID;
			shlist.ShowDialog();
			shlist.Dispose();
		}

	}
}
