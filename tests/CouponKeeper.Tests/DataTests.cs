/*
 * Exercises the data classes directly against the test database. Coupons, lists and list items are
 * written, read back, queried, marked and deleted, and each test checks both the returned flags
 * and the resulting rows. The constructor empties every table before each test, so counts start at
 * zero.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace CouponKeeper.Tests
{
    public class DataTests
    {
        public DataTests()
        {
            Db.Clean();
        }

        /// <summary>
        /// Reads one column of the first table as strings in the order the method returned them, so
        /// the asserts also check that order.
        /// </summary>
        static string[] Column(DataSet ds, string column)
        {
            return ds.Tables[0].Rows.Cast<DataRow>().Select(row => row[column].ToString()).ToArray();
        }

        [Fact]
        public void CouponIsInsertedThenUpdatedReadBackAndDeleted()
        {
            RCoupon coupon = new RCoupon { CouponName = "Milk 50c", ExpireDate = new DateTime(2026, 12, 20), CouponValue = 0.5, CatID = 2, Keywords = "milk", ValType = 1, CouponDetails = "Any gallon" };
            Assert.True(coupon.WriteCoupon());
            // The first write inserts and sets CouponID; the second write, with that ID set, must
            // update the same row, as the single row count below shows.
            int id = coupon.CouponID;
            coupon.CouponName = "Milk 75c";
            coupon.Used = 1;
            Assert.True(coupon.WriteCoupon());
            Assert.Equal(id, coupon.CouponID);
            Assert.Equal(1L, Db.Scalar("SELECT count(*) FROM tblCoupon"));

            RCoupon read = new RCoupon();
            Assert.True(read.GetCoupon(id));
            Assert.Equal(("Milk 75c", new DateTime(2026, 12, 20), 0.5, 2, "milk", 1, "Any gallon", 1),
                (read.CouponName, read.ExpireDate, read.CouponValue, read.CatID, read.Keywords, read.ValType, read.CouponDetails, read.Used));

            // Delete reports true once; after that, both reading and deleting the same ID return
            // false.
            Assert.True(RCoupon.DeleteCoupon(id));
            Assert.False(new RCoupon().GetCoupon(id));
            Assert.False(RCoupon.DeleteCoupon(id));
        }

        [Fact]
        public void GetCouponsGivesUnusedOnesAllByCategoryOrUpToADayIncluded()
        {
            // Category and used flag are the optional last arguments of Db.Coupon; the used coupon
            // is the earliest one but must never appear.
            Db.Coupon("Dec 20", "x", new DateTime(2026, 12, 20), 1);
            Db.Coupon("Dec 14", "x", new DateTime(2026, 12, 14), 2);
            Db.Coupon("Dec 10", "x", new DateTime(2026, 12, 10), 1);
            Db.Coupon("Used", "x", new DateTime(2026, 12, 1), 1, 1);

            Assert.Equal(new[] { "Dec 10", "Dec 14", "Dec 20" }, Column(RCoupon.GetCoupons(), "couponName"));
            Assert.Equal(new[] { "Dec 10", "Dec 20" }, Column(RCoupon.GetCoupons(1), "couponName"));
            // The cutoff has an evening time on the middle coupon's day, yet that coupon is
            // included, so only the day counts; category 0 here filters nothing, since coupons of
            // categories 1 and 2 both come back.
            Assert.Equal(new[] { "Dec 10", "Dec 14" }, Column(RCoupon.GetCoupons(0, new DateTime(2026, 12, 14, 18, 30, 0)), "couponName"));
        }

        [Fact]
        public void SearchCouponsMatchesEitherWordInAnyCaseAndLeavesOutUsedOnes()
        {
            Db.Coupon("Milk", "Milk Dairy", new DateTime(2026, 12, 20));
            Db.Coupon("Bread", "BREAD", new DateTime(2026, 12, 10));
            Db.Coupon("Eggs", "eggs", Db.Day);
            Db.Coupon("Old milk", "milk", Db.Day, 0, 1);

            // The search text is split into words, and keywords match either word in any case; the
            // eggs coupon matches neither word, and the used milk coupon is left out even though
            // it matches.
            Assert.Equal(new[] { "Bread", "Milk" }, Column(RCoupon.SearchCoupons("milk bread"), "couponName"));
        }

        [Fact]
        public void ListCouponsAreMarkedAndCategoriesMoved()
        {
            int milk = Db.Coupon("Milk", "milk", Db.Day, 1);
            Db.Coupon("Bread", "bread", Db.Day, 1);
            Db.Coupon("Eggs", "eggs", Db.Day, 2);
            int listID = Db.List("Aldi", Db.Day, "milk", milk, "tea", 0);
            int noCoupons = Db.List("Aldi", Db.Day, "tea", 0);

            // Only the milk coupon is attached to the list's items, so only it drops out as used;
            // a list whose only item has coupon 0 marks nothing and returns false.
            Assert.True(RCoupon.UpdateListCouponStatus(1, listID));
            Assert.Equal(new[] { "Bread", "Eggs" }, Column(RCoupon.GetCoupons(), "couponName"));
            Assert.False(RCoupon.UpdateListCouponStatus(1, noCoupons));

            // Moving category 1 to 5 also moves the used milk coupon, which is checked by ID
            // because GetCoupons hides used coupons.
            RCoupon.UpdateAllCouponCategories(1, 5);
            Assert.Equal(new[] { "Bread" }, Column(RCoupon.GetCoupons(5), "couponName"));
            Assert.Empty(Column(RCoupon.GetCoupons(1), "couponName"));
            RCoupon used = new RCoupon();
            used.GetCoupon(milk);
            Assert.Equal(5, used.CatID);
        }

        [Fact]
        public void ListsAreWrittenReadNewestFirstAndDeleted()
        {
            Assert.False(new RList().GetLastList());
            int older = Db.List("Aldi", new DateTime(2026, 12, 1));
            int newer = Db.List("Costco", new DateTime(2026, 12, 14));
            int last = Db.List("Aldi", new DateTime(2026, 11, 2));

            RList list = new RList();
            Assert.True(list.GetList(newer));
            Assert.Equal(("Costco", new DateTime(2026, 12, 14)), (list.StoreName, list.ListDate));
            list.StoreName = "Costco North";
            Assert.True(list.WriteList());
            Assert.Equal(newer, list.ListID);

            // Lists come newest date first and stores by name, while GetLastList gives the list
            // written last even though its date is the oldest.
            Assert.Equal(new[] { "Costco North", "Aldi", "Aldi" }, Column(RList.GetLists(), "storeName"));
            Assert.Equal(new[] { newer, older, last }.Select(id => id.ToString()), Column(RList.GetLists(), "listID"));
            Assert.Equal(new[] { "Aldi", "Aldi", "Costco North" }, Column(RList.GetStores(), "storeName"));
            RList lastList = new RList();
            Assert.True(lastList.GetLastList());
            Assert.Equal(last, lastList.ListID);

            Assert.True(RList.DeleteList(older));
            Assert.False(new RList().GetList(older));
            Assert.False(RList.DeleteList(older));
        }

        [Fact]
        public void ItemsAreWrittenReadWithTheirCouponNamesAndRemoved()
        {
            int milk = Db.Coupon("Milk 50c", "milk", Db.Day);
            RListItem item = new RListItem { ItemName = "milk", CouponID = milk, ListID = 3, Qty = 2 };
            Assert.True(item.WriteListItem());
            item.Qty = 4;
            Assert.True(item.WriteListItem());
            new RListItem { ItemName = "bread", ListID = 3, Qty = 1 }.WriteListItem();
            new RListItem { ItemName = "tea", ListID = 4, Qty = 1 }.WriteListItem();

            RListItem read = new RListItem();
            Assert.True(read.GetListItem(item.ListItemID));
            Assert.Equal(("milk", milk, 3, 4), (read.ItemName, read.CouponID, read.ListID, read.Qty));
            // Sorted here by name because only the content is asserted; an item without a coupon
            // still appears, with DBNull as its coupon name.
            DataRow[] items = RListItem.GetListItems(3).Tables[0].Select("", "itemName");
            Assert.Equal(new[] { "bread", "milk" }, items.Select(row => row["itemName"]));
            Assert.Equal(new[] { DBNull.Value, (object)"Milk 50c" }, items.Select(row => row["couponName"]));

            // Removing a coupon keeps the item and sets its CouponID back to 0.
            RListItem.RemoveCouponFromListItems(milk);
            read.GetListItem(item.ListItemID);
            Assert.Equal(0, read.CouponID);

            // Only list 3 is emptied, and a second call with nothing left to delete returns false.
            Assert.True(RListItem.DeleteAllListItem(3));
            Assert.Empty(Column(RListItem.GetListItems(3), "itemName"));
            Assert.Equal(new[] { "tea" }, Column(RListItem.GetListItems(4), "itemName"));
            Assert.False(RListItem.DeleteAllListItem(3));
        }
    }
}
