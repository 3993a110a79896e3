/*
 * Maps one tblList row, a dated shopping list for a store, onto an object, with statics to read
 * all lists or store names and to delete a list, using TableSchema.List through the inherited
 * BaseClass helpers. As in the coupon class, a listID of 0 means not yet saved. Failures are
 * rethrown as a plain Exception prefixed with a method name.
 */
using System;
using System.Data;
using System.Collections;

namespace CouponKeeper
{
	/// <summary>
	/// Summary description for ShoppingList.
	/// </summary>
	public class RList: BaseClass
	{
		#region private props
		private int listID;
		private DateTime listDate;
		private string storeName;
		#endregion
		#region public props

		public int ListID
		{
			get { return listID; }
			set { listID = value; }
		}
		public DateTime ListDate
		{
			get { return listDate; }
			set { listDate = value; }
		}
		public string StoreName
		{
			get { return storeName; }
			set { storeName = value; }
		}

		#endregion

		public RList()
		{
		}

		/// <summary>
		/// Returns one row per saved list, so a store name repeats for each list that used it; the
		/// statement has no DISTINCT.
		/// </summary>
		public static DataSet GetStores()
		{
			try
			{
				Hashtable htParms = new Hashtable();

				return GetRows(null,TableSchema.List.GET_STORES);
				
			}
			catch(Exception ex)
			{
				throw new Exception("RList.GetStores:  " + ex.Message);
			}
		}
		/// <summary>
		/// Rows come newest list date first, as ordered by GET_LISTS.
		/// </summary>
		public static DataSet GetLists()
		{
			try
			{
				Hashtable htParms = new Hashtable();

				return GetRows(null,TableSchema.List.GET_LISTS);
				
			}
			catch(Exception ex)
			{
				throw new Exception("RList.GetLists:  " + ex.Message);
			}
		}

		public bool GetList(int listID)
		{
			DataRow sqlDR = null;
			bool retVal=false;
			try
			{
				Hashtable htParms = new Hashtable();
				htParms.Add("@listID",listID);

				sqlDR=GetSingleRow(htParms,TableSchema.List.GET_LIST);
				if(sqlDR!=null)
				{
					retVal=true;
					this.listID=Convert.ToInt32(sqlDR["listID"]);
					// The value goes through its text form before conversion, so parsing follows
					// the current culture.
					this.listDate=Convert.ToDateTime(sqlDR["listDate"].ToString());
					this.storeName=sqlDR["storeName"].ToString();
	
				}
			}
			catch(Exception ex)
			{
				throw new Exception("List.GetList:  " + ex.Message);
			}
			return retVal;
		}

		/// <summary>
		/// Reads from the statement that orders lists by listID descending, so the highest ID comes
		/// first in the result. Returns false when no row comes back.
		/// </summary>
		public bool GetLastList()
		{
			DataRow sqlDR = null;
			bool retVal=false;
			try
			{
				Hashtable htParms = new Hashtable();

				sqlDR=GetSingleRow(null,TableSchema.List.GET_LAST_LIST);
				if(sqlDR!=null)
				{
					retVal=true;
					this.listID=Convert.ToInt32(sqlDR["listID"]);
					this.listDate=Convert.ToDateTime(sqlDR["listDate"].ToString());
					this.storeName=sqlDR["storeName"].ToString();
					
				}
			}
			catch(Exception ex)
			{
				throw new Exception("List.GetList:  " + ex.Message);
			}
			return retVal;
		}

		/// <summary>
		/// Inserts when listID is 0 and keeps the returned identity as listID; otherwise updates by
		/// listID. Returns true only if a row was affected.
		/// </summary>
		public bool WriteList()
		{
			bool retVal=false;
			try
			{
				Hashtable htParms = new Hashtable();
				if(this.listID>0)
				{
					htParms.Add("@listID",this.listID);
				}
				htParms.Add("@listDate",this.listDate.ToShortDateString());
				htParms.Add("@storeName",this.storeName);
				int rowsAffected=0;
				if(this.listID==0)
				{
					object sqlIdent=WriteSingleRow(htParms,TableSchema.List.INSERT_LIST,out rowsAffected);
					if(rowsAffected>0)
					{
						this.listID=Convert.ToInt32(sqlIdent);
						retVal=true;
					}
				}
				else
				{
					WriteSingleRow(htParms,TableSchema.List.UPDATE_LIST,out rowsAffected);
					if(rowsAffected>0)
					{
						retVal=true;
					}
				}
			}
			catch(Exception ex)
			{
				throw new Exception("List.WriteList:  " + ex.Message);
			}
			return retVal;
		}

		/// <summary>
		/// Touches only tblList; a list's items are removed by RListItem.DeleteAllListItem.
		/// </summary>
		public static bool DeleteList(int listID)
		{
			bool retVal=false;
			try
			{
				Hashtable htParms = new Hashtable();
				htParms.Add("@listID",listID);

			
				int rowsAffected=DeleteSingleRow(htParms,TableSchema.List.DELETE_LIST);
				if(rowsAffected>0)
				{
					retVal=true;
				}
				return retVal;
			}
			catch(Exception ex)
			{
				throw new Exception("List.DeleteList:  " + ex.Message);
			}
		}

	}
}
