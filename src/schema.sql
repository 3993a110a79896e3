-- The tables that TableSchema's and RCoupon's SQL use, on PostgreSQL (standing in for SQL Server).
-- citext makes LIKE on keywords ignore case, as SQL Server's default collation does.
CREATE EXTENSION IF NOT EXISTS citext;
CREATE TABLE IF NOT EXISTS tblCategory (catID serial PRIMARY KEY, catName text, parentCatID int NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS tblCoupon (couponID serial PRIMARY KEY, couponName text, expireDate date, couponValue float8 NOT NULL DEFAULT 0,
	catID int NOT NULL DEFAULT 0, keywords citext, valType int NOT NULL DEFAULT 0, couponDetails text, used int NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS tblList (listID serial PRIMARY KEY, listDate date, storeName text);
CREATE TABLE IF NOT EXISTS tblListItem (listItemID serial PRIMARY KEY, itemName text, couponID int NOT NULL DEFAULT 0, listID int NOT NULL, qty int NOT NULL DEFAULT 0);
