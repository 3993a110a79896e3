/*
 * A form that builds and edits one shopping list at a time. On load it fills the store combo and,
 * when ActiveListID set a positive ID beforehand, loads that list's items. Typing an item name and
 * leaving the box searches matching coupons, hiding IDs held in usedCoupons; items join lstItems
 * with or without a coupon, and each row's Tag holds the coupon ID as a string ("0" for none).
 * Saving writes the list header, replaces its stored item rows and updates the list's coupon
 * status. formDirty records unsaved edits, which Close and New List check before discarding.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Drawing.Printing;

using InteractiveStudios.QlmLicenseLib;

namespace CouponKeeper
{
	public class ShoppingList : BaseForm
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.TextBox listItem;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.ListView lstCoupons;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ListView lstItems;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.Button cmdClose;
		private System.Windows.Forms.Button cmdDelete;
		private System.Windows.Forms.Button cmdPrint;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button cmdSave;
		private System.Windows.Forms.Button cmdAddCoupon;
		private System.Windows.Forms.Button cmdAddItem;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.MaskedTextBox qty;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.Label lblCouponDetail;
		private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.ComboBox lstStore;
        private System.Windows.Forms.Button cmdDeleteList;
        private System.Windows.Forms.Button cmdNewList;

        /// <summary>
        /// Built in the constructor. Its PrintPage handler draws the current lstItems rows, and
        /// PrintList sends it to print.
        /// </summary>
        private PrintDocument printDocument;

        // check if list has been modified
        private bool formDirty;
        
        /// <summary>
        /// Zero means a list not yet stored; a positive value is a stored list's ID. Load reads it,
        /// the first save replaces 0 with the new ID, and ClearList resets it to 0.
        /// </summary>
        private int activeListID;

		private System.ComponentModel.IContainer components;

        /// <summary>
        /// Coupon IDs, as strings, that AddCouponItem attached to items on this form. FindCoupons
        /// hides them and cmdDelete releases them. Entries match by string equality, so they must
        /// stay in the same Tag.ToString() form.
        /// </summary>
        private ArrayList usedCoupons;

		public ShoppingList()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();		
            printDocument = new PrintDocument();
            printDocument.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);
	
        }

        /// <summary>
        /// Draws a single page: a title with the store text at y 50, column headings at y 125, then
        /// one row per list item. The item, quantity and coupon columns sit at x 25, 400 and 500.
        /// </summary>
        private void printDocument_PrintPage(Object sender, PrintPageEventArgs e) 
        {
            try
            {
                Font Font18 = new Font("Arial",18);
                Font Font12 = new Font ("Arial",12);

                string storeText = "Shopping List - " + lstStore.Text;
                e.Graphics.DrawString(storeText, Font18, Brushes.Black, 25F, 50F);

                e.Graphics.DrawString("Item", Font12, Brushes.Black, 25F, 125F);
                e.Graphics.DrawString("Qty", Font12, Brushes.Black, 400F, 125F);
                e.Graphics.DrawString("Coupon", Font12, Brushes.Black, 500F, 125F);

                // Rows start 20 units below the headings and step by 30, so the third item is
                // drawn at y 205.
                int y = 145;
                foreach(ListViewItem item in lstItems.Items)
                {

                    e.Graphics.DrawString(item.Text, Font12, Brushes.Black, 25F, y);
                    e.Graphics.DrawString(item.SubItems[1].Text, Font12, Brushes.Black, 400F, y);
                    e.Graphics.DrawString(item.SubItems[2].Text, Font12, Brushes.Black, 500F, y);
                    y+= 30;
                }

                Font18.Dispose();
                Font12.Dispose();
            }
            catch(Exception err)
            {
                Error(err);
            }

        }


        /// <summary>
        /// usedCoupons is created here, before any search or add can use it. Stores are loaded
        /// before the list, so LoadList's store text is set once the combo is filled.
        /// </summary>
        private void ShoppingList_Load(object sender, System.EventArgs e)
        {
            usedCoupons = new ArrayList();

            LoadStores();
            // Only a positive ID loads a stored list and enables Delete List; with 0 the form
            // opens empty.
            if (activeListID > 0)
            {
                LoadList();
                cmdDeleteList.Enabled = true;
            }
            this.ActiveControl=listItem;
        }



        /// <summary>
        /// Reads the list header for its store name, then adds one row per stored item. Each row's
        /// couponID goes in Tag as a string, the same form the add handlers use, so cmdSave can
        /// convert every Tag back to an int.
        /// </summary>
        private void LoadList()
        {
            try
            {
                RList _list = new RList();
                _list.GetList(activeListID);
                lstStore.Text = _list.StoreName;

                DataSet listSet = RListItem.GetListItems(activeListID);
                
                ListViewItem listViewItem;

                foreach (DataRow row in listSet.Tables[0].Select())
                {
                    listViewItem = new ListViewItem(row["itemName"].ToString());
                    listViewItem.SubItems.Add(row["qty"].ToString());
                    listViewItem.SubItems.Add(row["couponName"].ToString());
                    listViewItem.Tag = row["couponID"].ToString();
                    lstItems.Items.Add(listViewItem);
                }

                // Delete and Print are enabled only when the loaded list has at least one item.
                if (lstItems.Items.Count > 0)
                {
                    cmdDelete.Enabled = true;
                    cmdPrint.Enabled = true;
                }
                else
                {
                    cmdDelete.Enabled = false;
                    cmdPrint.Enabled = false;
                }

            }
            catch(Exception e)
            {
                Error(e);
            }

        }

        private void LoadStores()
        {
            try
            {
                DataSet stores = RList.GetStores();
                  
                lstStore.Items.Clear();

                foreach (DataRow row in stores.Tables[0].Select())
                {
                    // GET_STORES gives a store once per list, so each name is added only once.
                    if (!lstStore.Items.Contains(row["storeName"].ToString()))
                    {
                        lstStore.Items.Add(row["storeName"].ToString());
                    }
                }

             }
            catch(Exception e)
            {
                Error(e);
            }
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShoppingList));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cmdPrint = new System.Windows.Forms.Button();
            this.cmdDelete = new System.Windows.Forms.Button();
            this.lstItems = new System.Windows.Forms.ListView();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.qty = new System.Windows.Forms.MaskedTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.listItem = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.lblCouponDetail = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lstCoupons = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.cmdClose = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cmdSave = new System.Windows.Forms.Button();
            this.cmdAddCoupon = new System.Windows.Forms.Button();
            this.cmdAddItem = new System.Windows.Forms.Button();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.lstStore = new System.Windows.Forms.ComboBox();
            this.cmdDeleteList = new System.Windows.Forms.Button();
            this.cmdNewList = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cmdPrint);
            this.groupBox1.Controls.Add(this.cmdDelete);
            this.groupBox1.Controls.Add(this.lstItems);
            this.groupBox1.Location = new System.Drawing.Point(226, 70);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(273, 288);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Items:";
            // 
            // cmdPrint
            // 
            this.cmdPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmdPrint.CausesValidation = false;
            this.cmdPrint.Enabled = false;
            this.cmdPrint.Image = ((System.Drawing.Image)(resources.GetObject("cmdPrint.Image")));
            this.cmdPrint.Location = new System.Drawing.Point(237, 261);
            this.cmdPrint.Name = "cmdPrint";
            this.cmdPrint.Size = new System.Drawing.Size(30, 23);
            this.cmdPrint.TabIndex = 10;
            this.toolTip1.SetToolTip(this.cmdPrint, "Print shopping list");
            this.cmdPrint.UseVisualStyleBackColor = true;
            this.cmdPrint.Click += new System.EventHandler(this.cmdPrint_Click);
            // 
            // cmdDelete
            // 
            this.cmdDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmdDelete.CausesValidation = false;
            this.cmdDelete.Enabled = false;
            this.cmdDelete.Image = ((System.Drawing.Image)(resources.GetObject("cmdDelete.Image")));
            this.cmdDelete.Location = new System.Drawing.Point(6, 261);
            this.cmdDelete.Name = "cmdDelete";
            this.cmdDelete.Size = new System.Drawing.Size(30, 23);
            this.cmdDelete.TabIndex = 9;
            this.toolTip1.SetToolTip(this.cmdDelete, "Remove selected item from list");
            this.cmdDelete.UseVisualStyleBackColor = true;
            this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
            // 
            // lstItems
            // 
            this.lstItems.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lstItems.CausesValidation = false;
            this.lstItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5});
            this.lstItems.FullRowSelect = true;
            this.lstItems.Location = new System.Drawing.Point(6, 19);
            this.lstItems.Name = "lstItems";
            this.lstItems.Size = new System.Drawing.Size(261, 236);
            this.lstItems.TabIndex = 8;
            this.lstItems.UseCompatibleStateImageBehavior = false;
            this.lstItems.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Item";
            this.columnHeader3.Width = 109;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Qty";
            this.columnHeader4.Width = 35;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Coupon";
            this.columnHeader5.Width = 105;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.qty);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.listItem);
            this.groupBox2.Location = new System.Drawing.Point(12, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(208, 81);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Add Item:";
            // 
            // qty
            // 
            this.qty.Location = new System.Drawing.Point(76, 48);
            this.qty.Mask = "0";
            this.qty.Name = "qty";
            this.qty.Size = new System.Drawing.Size(59, 20);
            this.qty.TabIndex = 1;
            this.qty.ValidatingType = typeof(int);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 51);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "How Many?";
            // 
            // listItem
            // 
            this.listItem.Location = new System.Drawing.Point(6, 19);
            this.listItem.Name = "listItem";
            this.listItem.Size = new System.Drawing.Size(179, 20);
            this.listItem.TabIndex = 0;
            this.listItem.Leave += new System.EventHandler(this.listItem_Leave);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.lblCouponDetail);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.lstCoupons);
            this.groupBox3.Location = new System.Drawing.Point(12, 154);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(208, 204);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Matching Coupons:";
            // 
            // lblCouponDetail
            // 
            this.lblCouponDetail.BackColor = System.Drawing.Color.White;
            this.lblCouponDetail.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblCouponDetail.Location = new System.Drawing.Point(6, 140);
            this.lblCouponDetail.Name = "lblCouponDetail";
            this.lblCouponDetail.Size = new System.Drawing.Size(196, 57);
            this.lblCouponDetail.TabIndex = 5;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 126);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(82, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Coupon Details:";
            // 
            // lstCoupons
            // 
            this.lstCoupons.CausesValidation = false;
            this.lstCoupons.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.lstCoupons.FullRowSelect = true;
            this.lstCoupons.Location = new System.Drawing.Point(6, 19);
            this.lstCoupons.MultiSelect = false;
            this.lstCoupons.Name = "lstCoupons";
            this.lstCoupons.Size = new System.Drawing.Size(196, 95);
            this.lstCoupons.TabIndex = 4;
            this.lstCoupons.UseCompatibleStateImageBehavior = false;
            this.lstCoupons.View = System.Windows.Forms.View.Details;
            this.lstCoupons.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lstCoupons_MouseClick);
            this.lstCoupons.SelectedIndexChanged += new System.EventHandler(this.lstCoupons_SelectedIndexChanged);
            this.lstCoupons.DoubleClick += new System.EventHandler(this.lstCoupons_DoubleClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width = 109;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Expires";
            this.columnHeader2.Width = 73;
            // 
            // cmdClose
            // 
            this.cmdClose.CausesValidation = false;
            this.cmdClose.Location = new System.Drawing.Point(424, 364);
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Size = new System.Drawing.Size(75, 23);
            this.cmdClose.TabIndex = 12;
            this.cmdClose.Text = "Close";
            this.cmdClose.UseVisualStyleBackColor = true;
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // cmdSave
            // 
            this.cmdSave.CausesValidation = false;
            this.cmdSave.Location = new System.Drawing.Point(226, 364);
            this.cmdSave.Name = "cmdSave";
            this.cmdSave.Size = new System.Drawing.Size(75, 23);
            this.cmdSave.TabIndex = 11;
            this.cmdSave.Text = "Save List";
            this.cmdSave.UseVisualStyleBackColor = true;
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            // 
            // cmdAddCoupon
            // 
            this.cmdAddCoupon.Location = new System.Drawing.Point(109, 128);
            this.cmdAddCoupon.Name = "cmdAddCoupon";
            this.cmdAddCoupon.Size = new System.Drawing.Size(105, 23);
            this.cmdAddCoupon.TabIndex = 3;
            this.cmdAddCoupon.Text = "Add with Coupon";
            this.cmdAddCoupon.UseVisualStyleBackColor = true;
            this.cmdAddCoupon.Click += new System.EventHandler(this.cmdAddCoupon_Click);
            // 
            // cmdAddItem
            // 
            this.cmdAddItem.Location = new System.Drawing.Point(109, 99);
            this.cmdAddItem.Name = "cmdAddItem";
            this.cmdAddItem.Size = new System.Drawing.Size(105, 23);
            this.cmdAddItem.TabIndex = 2;
            this.cmdAddItem.Text = "Add to List";
            this.cmdAddItem.UseVisualStyleBackColor = true;
            this.cmdAddItem.Click += new System.EventHandler(this.cmdAddItem_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.lstStore);
            this.groupBox4.Location = new System.Drawing.Point(226, 12);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(273, 52);
            this.groupBox4.TabIndex = 11;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Store:";
            // 
            // lstStore
            // 
            this.lstStore.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.lstStore.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.lstStore.FormattingEnabled = true;
            this.lstStore.Location = new System.Drawing.Point(6, 18);
            this.lstStore.Name = "lstStore";
            this.lstStore.Size = new System.Drawing.Size(261, 21);
            this.lstStore.TabIndex = 7;
            // 
            // cmdDeleteList
            // 
            this.cmdDeleteList.Enabled = false;
            this.cmdDeleteList.Location = new System.Drawing.Point(307, 364);
            this.cmdDeleteList.Name = "cmdDeleteList";
            this.cmdDeleteList.Size = new System.Drawing.Size(75, 23);
            this.cmdDeleteList.TabIndex = 13;
            this.cmdDeleteList.Text = "Delete List";
            this.cmdDeleteList.UseVisualStyleBackColor = true;
            this.cmdDeleteList.Click += new System.EventHandler(this.cmdDeleteList_Click);
            // 
            // cmdNewList
            // 
            this.cmdNewList.Location = new System.Drawing.Point(12, 364);
            this.cmdNewList.Name = "cmdNewList";
            this.cmdNewList.Size = new System.Drawing.Size(75, 23);
            this.cmdNewList.TabIndex = 14;
            this.cmdNewList.Text = "New List";
            this.cmdNewList.UseVisualStyleBackColor = true;
            this.cmdNewList.Click += new System.EventHandler(this.cmdNewList_Click);
            // 
            // ShoppingList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(513, 397);
            this.Controls.Add(this.cmdNewList);
            this.Controls.Add(this.cmdDeleteList);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.cmdAddCoupon);
            this.Controls.Add(this.cmdAddItem);
            this.Controls.Add(this.cmdSave);
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ShoppingList";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Shopping List";
            this.Load += new System.EventHandler(this.ShoppingList_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// A blank or spaces-only name skips the search and leaves the previous coupon list as it
        /// is. Otherwise the list is cleared and refilled with the search results. Any coupon whose
        /// ID is in usedCoupons is left out, so a coupon cannot be attached to two items.
        /// </summary>
        private void FindCoupons()
        {
            try
            {
                if(!listItem.Text.Trim().Equals(""))
                {
                    DataSet coupons = RCoupon.SearchCoupons(listItem.Text.Trim());
                    lstCoupons.Items.Clear();
                    ListViewItem listViewItem;
                    foreach (DataRow row in coupons.Tables[0].Select())
                    {
                        if(!usedCoupons.Contains(row["couponID"].ToString()))
                        {
                            listViewItem = new ListViewItem(row["couponName"].ToString());
                            // The expiry column shows only the date part, in the short date format
                            // of the current culture.
                            listViewItem.SubItems.Add(Convert.ToDateTime(row["expireDate"]).ToShortDateString());
                            listViewItem.Tag = row["couponID"].ToString();
                            lstCoupons.Items.Add(listViewItem);
                        }
                    }
                }
            }
            catch(Exception e)
            {
                Error(e);
            }

        }

        /// <summary>
        /// Warns when no coupon is selected. AddCouponItem checks the selection again because a
        /// double-click calls it directly.
        /// </summary>
        private void cmdAddCoupon_Click(object sender, System.EventArgs e)
        {
            if(lstCoupons.SelectedItems.Count == 0)
            {
                MessageBox.Show("Please select the coupon to attach to your shopping item.","Missing Coupon",MessageBoxButtons.OK,MessageBoxIcon.Warning);
                return;
            }

            AddCouponItem();
        }

        /// <summary>
        /// Needs a selected coupon and valid fields. The new row copies the coupon's name and its
        /// ID Tag. The ID is then recorded in usedCoupons, so later searches hide that coupon.
        /// </summary>
        private void AddCouponItem()
        {
            if(lstCoupons.SelectedItems.Count>0 && ValidateFields())
            {
                ListViewItem listViewItem = new ListViewItem(listItem.Text);
                listViewItem.SubItems.Add(qty.Text);
                listViewItem.SubItems.Add(lstCoupons.SelectedItems[0].Text);
                listViewItem.Tag = lstCoupons.SelectedItems[0].Tag;
                
                lstItems.Items.Add(listViewItem);
                // Both uses of SelectedItems[0] come before Remove, because Remove drops the item
                // from the selection.
                usedCoupons.Add(lstCoupons.SelectedItems[0].Tag.ToString());
                lstCoupons.SelectedItems[0].Remove();
                
                listItem.Text = "";
                qty.Text = "";


                formDirty = true;
                // The coupon results and details belonged to the name just added, so they are
                // cleared with it.
                lstCoupons.Items.Clear();
                lblCouponDetail.Text = "";
                this.ActiveControl = listItem;
                cmdDelete.Enabled = true;
                cmdPrint.Enabled = true;
            }
        }

        /// <summary>
        /// Adds an item with no coupon: a blank coupon column and Tag "0". cmdDelete and cmdSave
        /// read that Tag as coupon ID 0.
        /// </summary>
        private void cmdAddItem_Click(object sender, System.EventArgs e)
        {
            if (ValidateFields())
            { 
                ListViewItem listViewItem = new ListViewItem(listItem.Text);
                listViewItem.SubItems.Add(qty.Text);
                listViewItem.SubItems.Add("");
                listViewItem.Tag = "0";
                lstItems.Items.Add(listViewItem);

                listItem.Text = "";
                qty.Text = "";
                
                
                formDirty = true;
                lstCoupons.Items.Clear();
                lblCouponDetail.Text = "";
                this.ActiveControl = listItem;
                cmdDelete.Enabled = true;
                cmdPrint.Enabled = true;
            }
        }

        /// <summary>
        /// Runs the coupon search each time focus leaves the name box.
        /// </summary>
        private void listItem_Leave(object sender, System.EventArgs e)
        {
            FindCoupons();
        }

        private void lstCoupons_DoubleClick(object sender, System.EventArgs e)
        {
            AddCouponItem();
        }

        /// <summary>
        /// Removes every selected row, walking the selection from the last index down, because each
        /// removal shrinks SelectedItems. For example, with 3 selected rows it removes index 2,
        /// then 1, then 0. A positive coupon ID is released from usedCoupons, so that coupon
        /// appears in later searches. With nothing selected, the code disables Delete and Print.
        /// </summary>
        private void cmdDelete_Click(object sender, System.EventArgs e)
        {
            if(lstItems.SelectedItems.Count >0)
            {
                for(int i = lstItems.SelectedItems.Count-1;i >= 0 ;i--)
                {
                    string couponID = lstItems.SelectedItems[i].Tag.ToString();
                    
                    if(Convert.ToInt32(couponID) >0)
                    {
                        usedCoupons.Remove(couponID);
                    }
                    
                    lstItems.SelectedItems[i].Remove();
                    
                  
                }
                formDirty = true;
            }
            else
            {
                cmdDelete.Enabled = false;
                cmdPrint.Enabled = false;
            }

             this.ActiveControl = listItem;

        }

        /// <summary>
        /// Checks both fields on every call, so both error icons can show at once. Setting an empty
        /// message clears an icon left by an earlier attempt. The qty mask "0" takes a single
        /// digit, so quantities run from 0 to 9.
        /// </summary>
        private bool ValidateFields()
        {
            bool valid = true;
            
            if(listItem.Text.Equals(""))
            {
                errorProvider1.SetError(listItem,"Name is required");
                valid = false;
            }
            else
            {
                errorProvider1.SetError(listItem,"");
            }
            
            
            if(qty.Text.Equals(""))
            {
                errorProvider1.SetError(qty,"Quantity is required");
                valid = false;
            }
            else
            {
                errorProvider1.SetError(qty,"");
            }
            
            return valid;
        }

        private void listItem_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
  
        }

        private void qty_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        /// <summary>
        /// Loads the clicked coupon by the ID in its Tag and shows its details text below the list.
        /// </summary>
        private void lstCoupons_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(lstCoupons.SelectedItems.Count > 0)
            {
                RCoupon _coupon = new RCoupon();
                _coupon.GetCoupon(Convert.ToInt32(lstCoupons.SelectedItems[0].Tag));
                lblCouponDetail.Text = _coupon.CouponDetails;
            }
        }

        private void lstCoupons_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// With unsaved changes, Cancel keeps the form open, Yes saves through SaveList and then
        /// closes, and No closes without saving.
        /// </summary>
        private void cmdClose_Click(object sender, System.EventArgs e)
        {
             if(formDirty == true)
             {
                 DialogResult result = MessageBox.Show("Do you want save your list changes?","Unsaved Changes",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Question);
                 if (result == DialogResult.Cancel)
                 {
                     return;
                 }
                 if (result == DialogResult.Yes)
                 {
                     SaveList();
                 }
                 this.Close();
                 return;
             }

             this.Close();
        }

        /// <summary>
        /// An empty list is refused with a message. For a stored list, every item row is deleted
        /// first and all current rows are written again, so a save replaces the stored items rather
        /// than merging with them. The item rows use _list.ListID as it stands after WriteList.
        /// </summary>
        private void cmdSave_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (lstItems.Items.Count > 0)
                {
                    RList _list = new RList();
                    _list.ListID = activeListID;
                    // The list's date is set to the moment of saving, not to the moment the list
                    // was created.
                    _list.ListDate = DateTime.Now;
                    _list.StoreName = lstStore.Text;
                    _list.WriteList();
                    
                    if (activeListID > 0)
                    {
                        RListItem.DeleteAllListItem(activeListID);
                    }

                    RListItem _listItem;
                    foreach (ListViewItem row in lstItems.Items)
                    {
                        _listItem = new RListItem();
                        _listItem.ItemName = row.Text;
                        _listItem.ListID = _list.ListID;
                        // Quantity comes from the masked digit text, and the coupon ID comes from
                        // the row's Tag ("0" when the item has no coupon).
                        _listItem.Qty = Convert.ToInt32(row.SubItems[1].Text);
                        _listItem.CouponID = Convert.ToInt32(row.Tag);
                        _listItem.WriteListItem();

                    }

                    // Runs after every item row is written. It passes status 1 for the list's
                    // coupons, while Delete List passes 0 when the user asks to set them back to
                    // 'Unused'.
                    RCoupon.UpdateListCouponStatus(1,_list.ListID);  

                    formDirty = false;
                    cmdDeleteList.Enabled = true;

                    MessageBox.Show("You shopping list has been saved", "List Saved", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    
                    // A new list adopts its stored ID, so later saves replace its rows and Delete
                    // List targets it.
                    if (activeListID == 0)
                    {
                        activeListID = _list.ListID;
                    }

                    // A store name that was typed rather than picked (SelectedIndex -1) is added
                    // to the combo once, so it is offered again while this form stays open.
                    if (!lstStore.Text.Equals("") && lstStore.SelectedIndex == -1 && !lstStore.Items.Contains(lstStore.Text))
                    {
                        lstStore.Items.Add(lstStore.Text);
                    }
                }
                else
                {
                    MessageBox.Show("Please add at least one item to save your shopping list", "Invalid List", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch(Exception ex)
            {
                Error(ex);
            }
        }

        /// <summary>
        /// Write-only. It must be set before the form loads, because Load decides whether to fetch
        /// a stored list from this value.
        /// </summary>
        public int ActiveListID
        {
            set { activeListID = value; }
        }

        /// <summary>
        /// Reuses the Save button's handler, so closing with Yes gets the same empty-list check,
        /// messages and error handling.
        /// </summary>
        private void SaveList()
        {
            cmdSave_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Asks for confirmation only when there are unsaved changes; No and Cancel both keep the
        /// current list.
        /// </summary>
        private void cmdNewList_Click(object sender, System.EventArgs e)
        {
            bool clearList = true;
            if (formDirty == true)
            {
                DialogResult result = MessageBox.Show("Start a new list and lose the current list changes?", "Lose Changes", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (result == DialogResult.No || result == DialogResult.Cancel)
                {
                    clearList = false;
                }
            }

            if (clearList == true)
            {
                ClearList();
            }
        }
        
        /// <summary>
        /// Returns the form to a blank, new list. With activeListID at 0, the next save skips the
        /// item delete, and the ID is then taken from the written list.
        /// </summary>
        private void ClearList()
        {
            lstStore.Text = "";
            lstItems.Items.Clear();
            qty.Text = "";
            listItem.Text = "";
            
            this.ActiveControl = listItem;

            lstCoupons.Items.Clear();
            lblCouponDetail.Text = "";

            activeListID = 0;
            cmdDeleteList.Enabled = false;

            // Every item is gone, so nothing is left unsaved and no coupon stays reserved.
            formDirty = false;
            usedCoupons.Clear();
        }

        /// <summary>
        /// Two questions guard the delete: any answer but Yes to the first does nothing. The coupon
        /// status change, if any, comes first, then the item rows, then the list itself, and
        /// finally the form is cleared.
        /// </summary>
        private void cmdDeleteList_Click(object sender, System.EventArgs e)
        {
            try
            {
                DialogResult result = MessageBox.Show("Are you sure you want to delete this list?", "Confirm Delete", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    result = MessageBox.Show("Do you want to change the coupons associated with this list back to 'Unused'?", "Revert Coupon Status", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                    // Cancel stops the delete. No keeps the coupons used and deletes the list.
                    if (result == DialogResult.Cancel)
                    {
                        return;
                    }
                    if (result == DialogResult.Yes)
                    {
                        RCoupon.UpdateListCouponStatus(0, activeListID);
                    }

                    RListItem.DeleteAllListItem(activeListID);
                    RList.DeleteList(activeListID);

                    MessageBox.Show("Shopping list has been removed", "Delete List", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    ClearList();
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        private void cmdPrint_Click(object sender, EventArgs e)
        {
            PrintList();
        }

        /// <summary>
        /// Prints at once through printDocument, with no print dialog shown.
        /// </summary>
        private void PrintList()
        {
            printDocument.Print();
        }
 
	}
}
