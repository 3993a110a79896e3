/*
 * Maps one tblCoupon row onto an object and offers static queries over coupons, through the
 * inherited GetRows, GetSingleRow, WriteSingleRow and DeleteSingleRow helpers with SQL text from
 * TableSchema.Coupon. Each query builds a Hashtable whose keys match the @-named placeholders in
 * the chosen statement. GetCoupon loads a row into the private fields and WriteCoupon writes them
 * back, where a couponID of 0 marks a coupon not yet stored. Failures in the database methods are
 * rethrown as a new Exception whose message starts with the method name and keeps only the
 * original message.
 */
using System;
using System.Data;
using System.Collections;
using System.Security.Cryptography;

namespace CouponKeeper
{
    /// <summary>
    /// Summary description for Coupon.
    /// </summary>
    public class RCoupon: BaseClass
    {

        #region private props
        /// <summary>
        /// 0 until the row is inserted; WriteCoupon uses it to choose between INSERT and UPDATE.
        /// </summary>
        private int couponID;
        private string couponName;
        /// <summary>
        /// Only the date part reaches the database, because WriteCoupon sends it as short-date
        /// text.
        /// </summary>
        private DateTime expireDate;
        private double couponValue;
        private int catID;
        private string keywords;
        private int valType;
        private string couponDetails;
        /// <summary>
        /// Kept as an int; the list and search queries return only coupons whose used column is 0.
        /// </summary>
        private int used;
        #endregion
        #region public props

        public int CouponID
        {
            get { return couponID; }
            set { couponID = value; }
        }
        public string CouponName
        {
            get { return couponName; }
            set { couponName = value; }
        }
        public DateTime ExpireDate
        {
            get { return expireDate; }
            set { expireDate = value; }
        }
        public double CouponValue
        {
            get { return couponValue; }
            set { couponValue = value; }
        }
        public int CatID
        {
            get { return catID; }
            set { catID = value; }
        }
        public string Keywords
        {
            get { return keywords; }
            set { keywords = value; }
        }
        public int ValType
        {
            get { return valType; }
            set { valType = value; }
        }
        public string CouponDetails
        {
            get { return couponDetails; }
            set { couponDetails = value; }
        }
        public int Used
        {
            get { return used; }
            set { used = value; }
        }

        #endregion

        public RCoupon()
        {
        }
        /// <summary>
        /// Both short overloads pass 1 January 1900, which the three-argument overload treats as
        /// "no date limit".
        /// </summary>
        public static DataSet GetCoupons()
        {
            return GetCoupons(0, new DateTime(1900, 1,1));
        }
        public static DataSet GetCoupons(int categoryID)
        {
            return GetCoupons(categoryID, new DateTime(1900, 1, 1));
        }
        /// <summary>
        /// Category takes precedence over date. With categoryID 5 the by-category query runs and
        /// maxDate is ignored. With 0 and the 1900 sentinel every unused coupon is returned. With 0
        /// and any other date, only unused coupons expiring on or before that date are returned,
        /// ordered by expiry.
        /// </summary>
        public static DataSet GetCoupons(int categoryID, DateTime maxDate)
        {
            try
            {
                Hashtable htParms = null;
                if (categoryID == 0)
                {
                    if (maxDate == new DateTime(1900, 1, 1))
                    {
                        return GetRows(null, TableSchema.Coupon.GET_COUPONS);
                    }
                    else
                    {
                        //get by expire date...
                        htParms = new Hashtable();
                        // The date travels as short-date text in the current culture, with the
                        // time of day dropped.
                        htParms.Add("@expireDate", maxDate.ToShortDateString());
                        return GetRows(htParms, TableSchema.Coupon.GET_COUPONS_BY_DATE);
                    }
                }
                else
                {
                    //get by category
                    htParms = new Hashtable();
                    htParms.Add("@catID", categoryID);
                    return GetRows(htParms, TableSchema.Coupon.GET_COUPONS_BY_CATEGORY);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Coupon.GetCoupons:  " + ex.Message);
            }
        }

        public static DataSet SearchCoupons(string searchWords)
        {
            try
            {
                Hashtable htParms = new Hashtable();
                string sqlStatement ="SELECT * FROM tblCoupon WHERE  (";
                // Splitting on single spaces keeps empty entries. Two adjacent spaces, or an empty
                // search, therefore give a word "" whose pattern "%%" matches any non-null
                // keywords value.
                string[] words = searchWords.Split(' ');
                int count = words.Length;
                int index = 1;
                foreach (string word in words)
                {
                    string parmName = "@word" + index;
                    sqlStatement = sqlStatement + "keywords LIKE " + parmName;
                    htParms.Add(parmName, "%" + word + "%");
                    // The separator goes only between terms, so the closing parenthesis follows
                    // the last LIKE directly.
                    if (index < count)
                    {
                        sqlStatement += " OR ";
                    }
                    index++;
                }
                sqlStatement += ") AND used = 0 ORDER BY EXPIREDATE";
                return GetRows(htParms, sqlStatement);
            }
            catch (Exception ex)
            {
                throw new Exception("Coupon.SearchCoupons:  " + ex.Message);
            }
        }
        /// <summary>
        /// Returns false and leaves the fields untouched when no row matches; otherwise it copies
        /// every column into the fields. A null in a numeric or date column makes Convert throw,
        /// and that surfaces as the wrapped exception.
        /// </summary>
        public bool GetCoupon(int couponID)
        {
            DataRow sqlDR = null;
            bool retVal = false;
            try
            {
                Hashtable htParms = new Hashtable();
                htParms.Add("@couponID", couponID);

                sqlDR = GetSingleRow(htParms, TableSchema.Coupon.GET_COUPON);
                if (sqlDR != null)
                {
                    retVal = true;
                    
                    this.couponID = Convert.ToInt32(sqlDR["couponID"]);
                    this.couponName = sqlDR["couponName"].ToString();
                    this.expireDate = Convert.ToDateTime(sqlDR["expireDate"]);
                    this.couponValue = Convert.ToDouble(sqlDR["couponValue"]);
                    this.catID = Convert.ToInt32(sqlDR["catID"]);
                    this.keywords = sqlDR["keywords"].ToString();
                    this.valType = Convert.ToInt32(sqlDR["valType"]);
                    this.couponDetails = sqlDR["couponDetails"].ToString();
                    this.used = Convert.ToInt32(sqlDR["used"]);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Coupon.GetCoupon:  " + ex.Message);
            }
            return retVal;
        }

        public bool WriteCoupon()
        {
            bool retVal = false;
            try
            {
                Hashtable htParms = new Hashtable();
                if (this.couponID > 0)
                {
                    htParms.Add("@couponID", this.couponID);
                }
                htParms.Add("@couponName", this.couponName);
                htParms.Add("@expireDate", this.expireDate.ToShortDateString());
                htParms.Add("@couponValue", this.couponValue);
                htParms.Add("@catID", this.catID);
                htParms.Add("@keywords", this.keywords);
                htParms.Add("@valType", this.valType);
                htParms.Add("@couponDetails", this.couponDetails);
                htParms.Add("@used", this.used);

                int rowsAffected = 0;
                if (this.couponID == 0)
                {
                    object sqlIdent = WriteSingleRow(htParms, TableSchema.Coupon.INSERT_COUPON, out rowsAffected);
                    if (rowsAffected > 0)
                    {
                        this.couponID = Convert.ToInt32(sqlIdent);
                        retVal = true;
                    }
                }
                else
                {
                    WriteSingleRow(htParms, TableSchema.Coupon.UPDATE_COUPON, out rowsAffected);
                    if (rowsAffected > 0)
                    {
                        retVal = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Coupon.WriteCoupon:  " + ex.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Sets the used value on every coupon referenced by an item of the given list in one
        /// statement. Returns false when no coupon row changed, for example for a list without
        /// coupon items.
        /// </summary>
        public static bool UpdateListCouponStatus(int used, int listID)
        {
            bool retVal = false;
            try
            {
                Hashtable htParms = new Hashtable();
                htParms.Add("@used", used);
                htParms.Add("@listID", listID);
                int rowsAffected = 0;
                WriteSingleRow(htParms, TableSchema.Coupon.UPDATE_LIST_COUPONS, out rowsAffected);
                if (rowsAffected > 0)
                {
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Coupon.UpdateListCouponStatus:  " + ex.Message);
            }
            return retVal;
        }
        public static bool DeleteCoupon(int couponID)
        {
            bool retVal = false;
            try
            {
                Hashtable htParms = new Hashtable();
                htParms.Add("@couponID", couponID);

                // An unknown ID yields false rather than an exception.
                int rowsAffected = DeleteSingleRow(htParms, TableSchema.Coupon.DELETE_COUPON);
                if (rowsAffected > 0)
                {
                    retVal = true;
                }
                return retVal;
            }
            catch (Exception ex)
            {
                throw new Exception("Coupon.DeleteCoupon:  " + ex.Message);
            }
        }

        /// <summary>
        /// Moves every coupon from oldCategoryID to newCategoryID. The affected-row count is read
        /// but not returned, so an empty old category looks the same as a successful move.
        /// </summary>
        public static void UpdateAllCouponCategories(int oldCategoryID, int newCategoryID)
        {
            try
            {
                Hashtable htParms = new Hashtable();
                htParms.Add("@oldCategoryID", oldCategoryID);
                htParms.Add("@newCategoryID", newCategoryID);
                int rowsAffected = 0;
                WriteSingleRow(htParms, TableSchema.Coupon.UPDATE_COUPON_CATEGORIES, out rowsAffected);
            }
            catch (Exception ex)
            {
                throw new Exception("Coupon.UpdateAllCouponCategories:  " + ex.Message);
            }
        }
    }
}
