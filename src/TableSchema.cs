/*
 * Holds the SQL text for the tables the record classes use, with one nested class per table
 * holding static read-only strings. Placeholders such as @catID are bound from Hashtable keys of
 * the same name built in RCoupon, RList and RListItem, so renaming one side means renaming the
 * other.
 */
namespace CouponKeeper
{
	/// <summary>
	/// Summary description for Schema.
	/// </summary>
	public class TableSchema
	{
		public TableSchema()
		{
		}
		public class Category
		{
			static public readonly string GET_CATEGORIES="SELECT * FROM tblCategory ORDER BY catName";
			static public readonly string GET_CHILD_CATEGORIES="SELECT * FROM tblCategory WHERE parentCatID=@catID ORDER BY catName";
			static public readonly string INSERT_CATEGORY="INSERT INTO tblCategory (catName,parentCatID) VALUES(@catName, @parentCatID)";
			static public readonly string UPDATE_CATEGORY="UPDATE tblCategory SET catName=@catName, parentCatID=@parentCatID WHERE catID=@catID";
			static public readonly string GET_CATEGORY="SELECT * FROM tblCategory WHERE catID=@catID";
			static public readonly string DELETE_CATEGORY="DELETE FROM tblCategory WHERE catID=@catID";

		}
		public class Coupon
		{
			static public readonly string GET_COUPON="SELECT * FROM tblCoupon WHERE couponID=@couponID";
			/// <summary>
			/// Unused coupons only, earliest expiry first; coupons marked used are reachable only
			/// by ID through GET_COUPON.
			/// </summary>
			static public readonly string GET_COUPONS="SELECT * FROM tblCoupon WHERE used=0 ORDER BY expireDate";
			static public readonly string GET_COUPONS_BY_CATEGORY = "SELECT * FROM tblCoupon WHERE catID=@catID AND used=0 order by expiredate";
			/// <summary>
			/// The bound is inclusive, so a coupon expiring on the given date is returned.
			/// </summary>
			static public readonly string GET_COUPONS_BY_DATE = "SELECT * FROM tblCoupon WHERE used=0 AND expireDate <= @expireDate ORDER BY expireDate";
			/// <summary>
			/// Lists no couponID column, so the key comes from the database; RCoupon reads it from
			/// WriteSingleRow's return value.
			/// </summary>
			static public readonly string INSERT_COUPON="INSERT INTO tblCoupon (couponName,expireDate,couponValue,catID,keywords,valType,couponDetails,used) VALUES(@couponName,@expireDate,@couponValue,@catID,@keywords,@valType,@couponDetails,@used)";
			static public readonly string UPDATE_COUPON="UPDATE tblCoupon SET couponName=@couponName,expireDate=@expireDate,couponValue=@couponValue,catID=@catID,keywords=@keywords,valType=@valType,couponDetails=@couponDetails,used=@used WHERE couponID=@couponID";
			static public readonly string DELETE_COUPON="DELETE tblCoupon WHERE couponID=@couponID";
			static public readonly string UPDATE_LIST_COUPONS="UPDATE tblCoupon SET used=@used WHERE couponID IN (SELECT couponID FROM tblListItem WHERE listID=@listID)";
			static public readonly string UPDATE_COUPON_CATEGORIES="UPDATE tblCoupon SET catID=@newCategoryID WHERE catID=@oldCategoryID";
		}
		public class List
		{
			static public readonly string GET_STORES="SELECT storeName FROM tblList ORDER BY storeName";
			static public readonly string GET_LISTS="SELECT * FROM tblList ORDER BY listDate DESC";
			static public readonly string GET_LIST="SELECT * FROM tblList WHERE listID=@listID";
			/// <summary>
			/// Returns all lists with the highest listID first; RList.GetLastList reads a single
			/// row from it.
			/// </summary>
			static public readonly string GET_LAST_LIST="SELECT * FROM tblList ORDER BY listID DESC";
			static public readonly string INSERT_LIST="INSERT INTO tblList (listDate,storeName) VALUES(@listDate,@storeName)";
			static public readonly string UPDATE_LIST="UPDATE tblList SET listDate=@listDate, storeName=@storeName WHERE listID=@listID";
			static public readonly string DELETE_LIST="DELETE tblList WHERE listID=@listID";
		}
		public class ListItem
		{
			/// <summary>
			/// The left join keeps items whose couponID is 0 or matches no coupon row.
			/// </summary>
			static public readonly string GET_ITEMS="SELECT LI.*, C.couponName FROM tblListItem AS LI LEFT JOIN tblCoupon AS C ON C.couponID=LI.couponID WHERE LI.listID=@listID";
			static public readonly string GET_ITEM="SELECT * FROM tblListItem WHERE listItemID=@listItemID";
			static public readonly string INSERT_LIST_ITEM="INSERT INTO tblListItem (itemName,couponID,listID,qty) VALUES(@itemName,@couponID,@listID,@qty)";
			static public readonly string UPDATE_LIST_ITEM="UPDATE tblListItem SET itemName=@itemName,couponID=@couponID,listID=@listID,qty=@qty WHERE listItemID=@listItemID";
			static public readonly string DELETE_LIST_ITEMS="DELETE tblListItem WHERE listID=@listID";
			static public readonly string UPDATE_COUPON_LIST_ITEMS="UPDATE tblListItem SET couponID=0 WHERE couponID=@couponID";
		}
	}
}
