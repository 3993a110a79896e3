using System;
using System.Data;
using System.Collections;
using Npgsql;
using NpgsqlTypes;

namespace CouponKeeper
{
	/// <summary>
	/// Base of the data classes: runs their SQL on the database that the ConnectionString setting
	/// names. The keys of htParms are the @names in the SQL. Each call opens and closes its own
	/// connection.
	/// </summary>
	public class BaseClass
	{
		protected static DataSet GetRows(Hashtable htParms, string sql)
		{
			using (NpgsqlConnection sqlConn = new NpgsqlConnection(Properties.Settings.Default.ConnectionString))
			{
				DataSet ds = new DataSet();
				new NpgsqlDataAdapter(MakeCommand(sqlConn, htParms, sql)).Fill(ds);
				return ds;
			}
		}

		/// <summary>
		/// The first row, or null when there is none.
		/// </summary>
		protected static DataRow GetSingleRow(Hashtable htParms, string sql)
		{
			DataTable dt = GetRows(htParms, sql).Tables[0];
			if (dt.Rows.Count == 0)
			{
				return null;
			}
			return dt.Rows[0];
		}

		/// <summary>
		/// Runs an INSERT or UPDATE. After an INSERT the new row's identity is returned, else null.
		/// </summary>
		protected static object WriteSingleRow(Hashtable htParms, string sql, out int rowsAffected)
		{
			using (NpgsqlConnection sqlConn = new NpgsqlConnection(Properties.Settings.Default.ConnectionString))
			{
				sqlConn.Open();
				rowsAffected = MakeCommand(sqlConn, htParms, sql).ExecuteNonQuery();
				if (!sql.StartsWith("INSERT"))
				{
					return null;
				}
				return new NpgsqlCommand("SELECT lastval()", sqlConn).ExecuteScalar();
			}
		}

		/// <summary>
		/// Returns the number of rows deleted. TableSchema writes some DELETEs in SQL Server's form
		/// without FROM, which PostgreSQL needs, so it is supplied here.
		/// </summary>
		protected static int DeleteSingleRow(Hashtable htParms, string sql)
		{
			if (!sql.StartsWith("DELETE FROM "))
			{
				sql = "DELETE FROM " + sql.Substring("DELETE ".Length);
			}
			using (NpgsqlConnection sqlConn = new NpgsqlConnection(Properties.Settings.Default.ConnectionString))
			{
				sqlConn.Open();
				return MakeCommand(sqlConn, htParms, sql).ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Strings go untyped, so that the server converts them to the column's type as SQL Server
		/// does (the callers pass dates as short date strings).
		/// </summary>
		private static NpgsqlCommand MakeCommand(NpgsqlConnection sqlConn, Hashtable htParms, string sql)
		{
			NpgsqlCommand sqlCmd = new NpgsqlCommand(sql, sqlConn);
			if (htParms != null)
			{
				foreach (DictionaryEntry parm in htParms)
				{
					if (parm.Value is string)
					{
						sqlCmd.Parameters.Add(new NpgsqlParameter(parm.Key.ToString(), NpgsqlDbType.Unknown) { Value = parm.Value });
					}
					else
					{
						sqlCmd.Parameters.AddWithValue(parm.Key.ToString(), parm.Value);
					}
				}
			}
			return sqlCmd;
		}
	}
}
