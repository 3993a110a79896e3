/*
 * Test plumbing. Db points the program's settings at a PostgreSQL test database and seeds rows
 * through the program's own data classes. Ui reaches private controls and handlers by reflection
 * and answers message boxes from a timer. Parallel runs are off because every test shares the same
 * tables.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CouponKeeper.Tests
{
    /// <summary>
    /// The test database (made by setup.sh), which the program's setting is pointed at. Every
    /// test that uses it starts with empty tables.
    /// </summary>
    static class Db
    {
        const string ConnectionString = "Host=localhost;Database=couponkeeper_test;Username=couponkeeper;Password=couponkeeper";
        public static readonly DateTime Day = new DateTime(2026, 12, 31);

        static Db()
        {
            // The settings type is found by name in the program's assembly; the static constructor
            // sets its connection string before the first Db call, so the data classes use the
            // test database.
            Type settings = typeof(BaseClass).Assembly.GetType("CouponKeeper.Properties.Settings");
            ((SettingsBase)settings.GetProperty("Default").GetValue(null))["ConnectionString"] = ConnectionString;
        }

        public static void Clean()
        {
            // RESTART IDENTITY resets the generated IDs as well as removing the rows.
            Scalar("TRUNCATE tblCoupon, tblList, tblListItem RESTART IDENTITY");
        }

        public static object Scalar(string sql)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(ConnectionString))
            {
                conn.Open();
                return new NpgsqlCommand(sql, conn).ExecuteScalar();
            }
        }

        /// <summary>
        /// Returns the new ID; details are the name plus " details", which the window tests read
        /// back.
        /// </summary>
        public static int Coupon(string name, string keywords, DateTime expires, int catID = 0, int used = 0)
        {
            RCoupon coupon = new RCoupon { CouponName = name, Keywords = keywords, ExpireDate = expires, CatID = catID, Used = used, CouponDetails = name + " details" };
            coupon.WriteCoupon();
            return coupon.CouponID;
        }

        /// <summary>
        /// The trailing arguments alternate item name and coupon ID, so "milk", 5, "tea", 0 adds
        /// two items, the second with no coupon; each item gets quantity 1.
        /// </summary>
        public static int List(string store, DateTime date, params object[] itemsAndCoupons)
        {
            RList list = new RList { StoreName = store, ListDate = date };
            list.WriteList();
            for (int i = 0; i < itemsAndCoupons.Length; i += 2)
            {
                new RListItem { ItemName = (string)itemsAndCoupons[i], CouponID = (int)itemsAndCoupons[i + 1], ListID = list.ListID, Qty = 1 }.WriteListItem();
            }
            return list.ListID;
        }
    }

    /// <summary>
    /// Reaches a window's controls and handlers, and answers its message boxes.
    /// </summary>
    static class Ui
    {
        public static T Get<T>(object form, string field)
        {
            // Controls and other members are private instance fields, so they are read by field
            // name.
            return (T)form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        public static void Click(Form form, string button)
        {
            Get<Button>(form, button).PerformClick();
        }

        /// <summary>
        /// Calls a handler that no button raises, as its control does.
        /// </summary>
        public static void Raise(Form form, string handler, EventArgs args)
        {
            // The form itself is passed as the sender.
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, args });
        }

        public static T Show<T>(T form) where T : Form
        {
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static string[] Rows(ListView listView)
        {
            // Each row becomes its sub item texts joined by "|", such as "bread|3|" for an item
            // with no coupon.
            return listView.Items.Cast<ListViewItem>().Select(item => string.Join("|", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(sub => sub.Text))).ToArray();
        }

        /// <summary>
        /// Runs the action while answering each message box it shows with the next answer
        /// ("OK" once they run out); returns the boxes' captions in order.
        /// </summary>
        public static List<string> Answering(Action action, params string[] answers)
        {
            Queue<string> queue = new Queue<string>(answers);
            List<string> captions = new List<string>();
            HashSet<Form> answered = new HashSet<Form>();
            // This timer ticks through the message loop that a shown box runs, so boxes get
            // answered while action is still waiting inside one; the set makes each box take only
            // one answer.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().FullName.Contains("MessageBox") && answered.Add(f)).ToArray())
                {
                    captions.Add(box.Text);
                    string answer = queue.Count > 0 ? queue.Dequeue() : "OK";
                    // The button whose text equals the answer is pressed.
                    box.Controls.OfType<Button>().First(b => b.Text == answer).PerformClick();
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Disposing stops the timer, so it cannot answer boxes in later tests.
                timer.Dispose();
            }
            return captions;
        }
    }
}
