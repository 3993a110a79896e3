/*
 * Maps one tblListItem row (an item name and quantity on a list, with an optional coupon) onto an
 * object. It follows the same load, write and delete pattern as the list and coupon classes, using
 * TableSchema.ListItem. A couponID of 0 stands for an item without a coupon, which is the value
 * RemoveCouponFromListItems writes.
 */
using System;
using System.Data;
using System.Collections;

namespace CouponKeeper
{
	/// <summary>
	/// Summary description for ShoppingListItem.
	/// </summary>
	public class RListItem:BaseClass
	{
		#region private props
		private int listItemID;
		private string itemName;
		/// <summary>
		/// 0 when no coupon is attached.
		/// </summary>
		private int couponID;
		private int listID;
		private int qty;
		#endregion
		#region public props

		public int ListItemID
		{
			get { return listItemID; }
			set { listItemID = value; }
		}
		public string ItemName
		{
			get { return itemName; }
			set { itemName = value; }
		}
		public int CouponID
		{
			get { return couponID; }
			set { couponID = value; }
		}
		public int ListID
		{
			get { return listID; }
			set { listID = value; }
		}
		public int Qty
		{
			get { return qty; }
			set { qty = value; }
		}

		#endregion

		public RListItem()
		{

		}
		/// <summary>
		/// Each row carries all item columns plus couponName from a left join, so items without a
		/// matching coupon still appear, with couponName null.
		/// </summary>
		public static DataSet GetListItems(int listID)
		{
			try
			{
				Hashtable htParms = new Hashtable();
				htParms.Add("@listID",listID);
				return GetRows(htParms,TableSchema.ListItem.GET_ITEMS);
				
			}
			catch(Exception ex)
			{
				throw new Exception("RListItem.GetListItemss:  " + ex.Message);
			}
		}
		/// <summary>
		/// Returns false with the fields unchanged when the ID is unknown.
		/// </summary>
		public bool GetListItem(int listItemID)
		{
			DataRow sqlDR = null;
			bool retVal=false;
			try
			{
				Hashtable htParms = new Hashtable();
				htParms.Add("@listItemID",listItemID);

				sqlDR=GetSingleRow(htParms,TableSchema.ListItem.GET_ITEM);
				if(sqlDR!=null)
				{
					retVal=true;
					this.listItemID=Convert.ToInt32(sqlDR["listItemID"]);
					this.itemName=sqlDR["itemName"].ToString();
					this.couponID=Convert.ToInt32(sqlDR["couponID"]);
					this.listID=Convert.ToInt32(sqlDR["listID"]);
					this.qty=Convert.ToInt32(sqlDR["qty"]);
				}
			}
			catch(Exception ex)
			{
				throw new Exception("RListItem.GetListItem:  " + ex.Message);
			}
			return retVal;
		}

		/// <summary>
		/// Inserts when listItemID is 0 and stores the returned identity; updates otherwise. The
		/// update statement also rewrites listID, so changing ListID before saving moves the item
		/// to another list.
		/// </summary>
		public bool WriteListItem()
		{
			bool retVal=false;
			try
			{
				Hashtable htParms = new Hashtable();
				if(this.listItemID>0)
				{
					htParms.Add("@listItemID",this.listItemID);
				}
				htParms.Add("@itemName",this.itemName);
				htParms.Add("@couponID",this.couponID);
				htParms.Add("@listID",this.listID);
				htParms.Add("@qty",this.qty);
				int rowsAffected=0;
				if(this.listItemID==0)
				{
					object sqlIdent=WriteSingleRow(htParms,TableSchema.ListItem.INSERT_LIST_ITEM,out rowsAffected);
					if(rowsAffected>0)
					{
						this.listItemID=Convert.ToInt32(sqlIdent);
						retVal=true;
					}
				}
				else
				{
					WriteSingleRow(htParms,TableSchema.ListItem.UPDATE_LIST_ITEM,out rowsAffected);
					if(rowsAffected>0)
					{
						retVal=true;
					}
				}
			}
			catch(Exception ex)
			{
				throw new Exception("ListItem.WriteListItem:  " + ex.Message);
			}
			return retVal;
		}
		/// <summary>
		/// Deletes every item of the list in one statement. Returns false when the list had no
		/// items, which does not raise an exception.
		/// </summary>
		public static bool DeleteAllListItem(int listID)
		{
			bool retVal=false;
			try
			{
				Hashtable htParms = new Hashtable();
				htParms.Add("@listID",listID);

			
				int rowsAffected=DeleteSingleRow(htParms,TableSchema.ListItem.DELETE_LIST_ITEMS);
				if(rowsAffected>0)
				{
					retVal=true;
				}
				return retVal;
			}
			catch(Exception ex)
			{
				throw new Exception("ListItem.DeleteAllListItem:  " + ex.Message);
			}
		}

		/// <summary>
		/// Sets couponID to 0 on every list item that referenced the coupon, so the items remain
		/// but lose the link.
		/// </summary>
		public static void RemoveCouponFromListItems(int couponID)
		{
			try
			{
				Hashtable htParms = new Hashtable();
				htParms.Add("@couponID",couponID);
				int rowsAffected=0;
				WriteSingleRow(htParms,TableSchema.ListItem.UPDATE_COUPON_LIST_ITEMS,out rowsAffected);
				
			}
			catch(Exception ex)
			{
				throw new Exception("ListItem.DeleteListItems:  " + ex.Message);
			}
		}
	
	}
}
