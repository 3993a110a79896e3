/*
 * Drives the shopping list and saved lists windows as a user would, through private controls,
 * button clicks and raised handlers. Each test then checks the shown rows, error texts, message
 * box captions and database rows. Every ShoppingList test starts from empty tables, and the
 * captions returned by Ui.Answering show which prompts appeared and in what order.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace CouponKeeper.Tests
{
    public class ShoppingListTests
    {
        /// <summary>
        /// Expected dates are compared in the short date format that the lists show.
        /// </summary>
        readonly string day = Db.Day.ToShortDateString();

        public ShoppingListTests()
        {
            Db.Clean();
        }

        /// <summary>
        /// Types the item's name and quantity, then leaves the name as the user does.
        /// </summary>
        static void Type(ShoppingList form, string name, string qty)
        {
            // Focus moves into the quantity box last, leaving the name box as a user would; the
            // tests expect the matching coupons to be listed after this.
            TextBox listItem = Ui.Get<TextBox>(form, "listItem");
            form.ActiveControl = listItem;
            listItem.Text = name;
            Ui.Get<MaskedTextBox>(form, "qty").Text = qty;
            form.ActiveControl = Ui.Get<MaskedTextBox>(form, "qty");
        }

        static void Add(ShoppingList form, string name)
        {
            Type(form, name, "1");
            Ui.Click(form, "cmdAddItem");
        }

        static void AddWithCoupon(ShoppingList form, string name, int coupon)
        {
            // Quantity 2 is what the added row then shows; the coupon is picked by its row in the
            // matching list, so a matching coupon must be seeded.
            Type(form, name, "2");
            Ui.Get<ListView>(form, "lstCoupons").Items[coupon].Selected = true;
            Ui.Click(form, "cmdAddCoupon");
        }

        static object Count(string sql)
        {
            // count(*) comes back as a long, hence the 0L and 2L expectations.
            return Db.Scalar("SELECT count(*) FROM " + sql);
        }

        [Fact]
        public void AddToListNeedsANameAndAQuantity()
        {
            ShoppingList form = Ui.Show(new ShoppingList());
            ErrorProvider errors = Ui.Get<ErrorProvider>(form, "errorProvider1");
            Control name = Ui.Get<TextBox>(form, "listItem"), qty = Ui.Get<MaskedTextBox>(form, "qty");
            // An empty name flags only the name box; an empty quantity flags only the quantity box
            // and clears the name error; neither adds a row.
            Type(form, "", "3");
            Ui.Click(form, "cmdAddItem");
            Assert.Equal(("Name is required", ""), (errors.GetError(name), errors.GetError(qty)));
            Type(form, "bread", "");
            Ui.Click(form, "cmdAddItem");
            Assert.Equal(("", "Quantity is required"), (errors.GetError(name), errors.GetError(qty)));
            Assert.Empty(Ui.Rows(Ui.Get<ListView>(form, "lstItems")));

            Type(form, "bread", "3");
            Ui.Click(form, "cmdAddItem");
            // A row holds the name, the quantity and an empty coupon column.
            Assert.Equal(new[] { "bread|3|" }, Ui.Rows(Ui.Get<ListView>(form, "lstItems")));
            Assert.Equal(("", ""), (errors.GetError(name), errors.GetError(qty)));
            form.Dispose();
        }

        [Fact]
        public void CouponsMatchingTheNameAreShownAndAttached()
        {
            Db.Coupon("Milk 50c", "milk", Db.Day);
            Db.Coupon("Dairy deal", "Dairy MILK", new DateTime(2026, 12, 20));
            Db.Coupon("Eggs", "eggs", Db.Day);
            ShoppingList form = Ui.Show(new ShoppingList());
            ListView coupons = Ui.Get<ListView>(form, "lstCoupons");
            Type(form, "Milk", "2");
            // Keywords match the typed name in any case; the eggs coupon does not match and is
            // left out.
            Assert.Equal(new[] { "Dairy deal|" + new DateTime(2026, 12, 20).ToShortDateString(), "Milk 50c|" + day }, Ui.Rows(coupons));

            // Adding with no coupon selected shows a Missing Coupon box.
            Assert.Equal(new[] { "Missing Coupon" }, Ui.Answering(() => Ui.Click(form, "cmdAddCoupon")));
            coupons.Items[1].Selected = true;
            // The click handler is raised with null args and shows the selected coupon's details.
            Ui.Raise(form, "lstCoupons_MouseClick", null);
            Assert.Equal("Milk 50c details", Ui.Get<Label>(form, "lblCouponDetail").Text);
            Ui.Click(form, "cmdAddCoupon");
            Type(form, "eggs", "6");
            coupons.Items[0].Selected = true;
            // A double click attaches the selected coupon to the typed item, just as the add
            // coupon button does.
            Ui.Raise(form, "lstCoupons_DoubleClick", EventArgs.Empty);
            Assert.Equal(new[] { "Milk|2|Milk 50c", "eggs|6|Eggs" }, Ui.Rows(Ui.Get<ListView>(form, "lstItems")));
            form.Dispose();
        }

        [Fact]
        public void AnAttachedCouponIsHiddenUntilItsItemIsRemoved()
        {
            Db.Coupon("Milk 50c", "milk", Db.Day);
            ShoppingList form = Ui.Show(new ShoppingList());
            ListView coupons = Ui.Get<ListView>(form, "lstCoupons"), items = Ui.Get<ListView>(form, "lstItems");
            // Once attached, the coupon no longer shows for a matching name; deleting its item
            // brings it back.
            AddWithCoupon(form, "milk", 0);
            Type(form, "milk", "1");
            Assert.Empty(Ui.Rows(coupons));

            items.Items[0].Selected = true;
            Ui.Click(form, "cmdDelete");
            Assert.Empty(Ui.Rows(items));
            Type(form, "milk", "1");
            Assert.Equal(new[] { "Milk 50c|" + day }, Ui.Rows(coupons));
            form.Dispose();
        }

        [Fact]
        public void SaveWritesTheListAndItsCouponsAndSavingAgainReplacesTheItems()
        {
            int milk = Db.Coupon("Milk 50c", "milk", Db.Day);
            ShoppingList form = Ui.Show(new ShoppingList());
            // Saving an empty list is refused with an Invalid List box, and nothing is written.
            Assert.Equal(new[] { "Invalid List" }, Ui.Answering(() => Ui.Click(form, "cmdSave")));
            Assert.Equal(0L, Count("tblList"));

            AddWithCoupon(form, "milk", 0);
            Add(form, "bread");
            ComboBox store = Ui.Get<ComboBox>(form, "lstStore");
            store.Text = "Corner Shop";
            // A save writes the list and its items and marks the attached coupon used; it also
            // enables list deletion and adds the store to the choices.
            Assert.Equal(new[] { "List Saved" }, Ui.Answering(() => Ui.Click(form, "cmdSave")));
            Assert.Equal("Corner Shop", Db.Scalar("SELECT storeName FROM tblList"));
            Assert.Equal(2L, Count("tblListItem"));
            Assert.Equal(1, Db.Scalar("SELECT used FROM tblCoupon WHERE couponID=" + milk));
            Assert.True(Ui.Get<Button>(form, "cmdDeleteList").Enabled);
            Assert.Contains("Corner Shop", store.Items.Cast<string>());

            Ui.Get<ListView>(form, "lstItems").Items[1].Selected = true;
            Ui.Click(form, "cmdDelete");
            // Saving again keeps one list and replaces its items, so the deleted bread row leaves
            // the table.
            Assert.Equal(new[] { "List Saved" }, Ui.Answering(() => Ui.Click(form, "cmdSave")));
            Assert.Equal(1L, Count("tblList"));
            Assert.Equal("milk", Db.Scalar("SELECT itemName FROM tblListItem"));
            Assert.Equal(1L, Count("tblListItem"));
            form.Dispose();
        }

        [Fact]
        public void ASavedListOpensWithItsStoreItemsAndCoupons()
        {
            int milk = Db.Coupon("Milk 50c", "milk", Db.Day);
            int listID = Db.List("Aldi", Db.Day, "milk", milk, "tea", 0);
            Db.List("Costco", Db.Day);
            // An ActiveListID set before showing loads that list's store and items with coupon
            // names, and the store choices come from all lists.
            ShoppingList form = Ui.Show(new ShoppingList { ActiveListID = listID });
            ComboBox store = Ui.Get<ComboBox>(form, "lstStore");
            Assert.Equal("Aldi", store.Text);
            Assert.Equal(new[] { "Aldi", "Costco" }, store.Items.Cast<string>());
            Assert.Equal(new[] { "milk|1|Milk 50c", "tea|1|" }, Ui.Rows(Ui.Get<ListView>(form, "lstItems")));
            Assert.True(Ui.Get<Button>(form, "cmdDeleteList").Enabled);
            form.Dispose();
        }

        [Fact]
        public void DeleteListAsksAndSetsTheCouponsBackToUnusedOnlyWhenTold()
        {
            int milk = Db.Coupon("Milk 50c", "milk", Db.Day, 0, 1);
            int bread = Db.Coupon("Bread", "bread", Db.Day, 0, 1);
            int first = Db.List("Aldi", Db.Day, "milk", milk);
            int second = Db.List("Aldi", Db.Day, "bread", bread);

            ShoppingList form = Ui.Show(new ShoppingList { ActiveListID = first });
            // No to the confirmation deletes nothing; Cancel at the revert question abandons the
            // delete; Yes twice reverts the coupon, deletes the list and its items, clears the
            // form and disables list deletion.
            Assert.Equal(new[] { "Confirm Delete" }, Ui.Answering(() => Ui.Click(form, "cmdDeleteList"), "No"));
            Assert.Equal(new[] { "Confirm Delete", "Revert Coupon Status" }, Ui.Answering(() => Ui.Click(form, "cmdDeleteList"), "Yes", "Cancel"));
            Assert.Equal((2L, 1), (Count("tblList"), Db.Scalar("SELECT used FROM tblCoupon WHERE couponID=" + milk)));
            Assert.Equal(new[] { "Confirm Delete", "Revert Coupon Status", "Delete List" }, Ui.Answering(() => Ui.Click(form, "cmdDeleteList"), "Yes", "Yes"));
            Assert.Equal(0, Db.Scalar("SELECT used FROM tblCoupon WHERE couponID=" + milk));
            Assert.Equal(0L, Count("tblListItem WHERE listID=" + first));
            Assert.Empty(Ui.Rows(Ui.Get<ListView>(form, "lstItems")));
            Assert.Equal(("", false), (Ui.Get<ComboBox>(form, "lstStore").Text, Ui.Get<Button>(form, "cmdDeleteList").Enabled));
            form.Dispose();

            form = Ui.Show(new ShoppingList { ActiveListID = second });
            // Yes then No deletes the list but leaves its coupon marked used.
            Ui.Answering(() => Ui.Click(form, "cmdDeleteList"), "Yes", "No");
            Assert.Equal(1, Db.Scalar("SELECT used FROM tblCoupon WHERE couponID=" + bread));
            Assert.Equal(0L, Count("tblList"));
            form.Dispose();
        }

        [Fact]
        public void NewListAsksBeforeDroppingChangesAndLeavesNoneBehind()
        {
            Db.Coupon("Milk 50c", "milk", Db.Day);
            ShoppingList form = Ui.Show(new ShoppingList());
            AddWithCoupon(form, "milk", 0);
            // With unsaved rows, New List asks first: No keeps the rows, Yes clears them.
            Assert.Equal(new[] { "Lose Changes" }, Ui.Answering(() => Ui.Click(form, "cmdNewList"), "No"));
            Assert.Single(Ui.Rows(Ui.Get<ListView>(form, "lstItems")));
            Ui.Answering(() => Ui.Click(form, "cmdNewList"), "Yes");
            Assert.Empty(Ui.Rows(Ui.Get<ListView>(form, "lstItems")));

            Type(form, "milk", "1");
            // The cleared coupon is offered again, and with nothing unsaved, closing shows no box
            // and hides the form.
            Assert.Equal(new[] { "Milk 50c|" + day }, Ui.Rows(Ui.Get<ListView>(form, "lstCoupons")));
            Assert.Empty(Ui.Answering(() => Ui.Click(form, "cmdClose"), "Yes"));
            Assert.False(form.Visible);
        }

        [Fact]
        public void CloseWithChangesStaysOnCancelSavesOnYesAndDropsThemOnNo()
        {
            ShoppingList form = Ui.Show(new ShoppingList());
            Add(form, "bread");
            Ui.Get<ComboBox>(form, "lstStore").Text = "Aldi";
            // Cancel keeps the form open; Yes saves before it closes, which shows the List Saved
            // box.
            Assert.Equal(new[] { "Unsaved Changes" }, Ui.Answering(() => Ui.Click(form, "cmdClose"), "Cancel"));
            Assert.True(form.Visible);
            Assert.Equal(new[] { "Unsaved Changes", "List Saved" }, Ui.Answering(() => Ui.Click(form, "cmdClose"), "Yes"));
            Assert.False(form.Visible);
            Assert.Equal("Aldi", Db.Scalar("SELECT storeName FROM tblList"));
            Assert.Equal("bread", Db.Scalar("SELECT itemName FROM tblListItem"));

            form = Ui.Show(new ShoppingList { ActiveListID = (int)Db.Scalar("SELECT listID FROM tblList") });
            Ui.Get<ListView>(form, "lstItems").Items[0].Selected = true;
            Ui.Click(form, "cmdDelete");
            // Deleting an item from an opened list also counts as an unsaved change.
            Assert.Equal(new[] { "Unsaved Changes" }, Ui.Answering(() => Ui.Click(form, "cmdClose"), "Cancel"));
            form.Dispose();

            form = Ui.Show(new ShoppingList());
            Add(form, "tea");
            // No closes without saving, so the tea item is never written.
            Ui.Answering(() => Ui.Click(form, "cmdClose"), "No");
            Assert.False(form.Visible);
            Assert.Equal(1L, Count("tblListItem"));
        }

        [Fact]
        public void PrintPutsTheStoreAndEveryRowOnThePage()
        {
            // The printed page is expected as a new PDF in a PDF folder under the user profile;
            // files already there are ignored.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            Directory.CreateDirectory(folder);
            string[] before = Directory.GetFiles(folder);
            Db.Coupon("Milk 50c", "milk", Db.Day);
            ShoppingList form = Ui.Show(new ShoppingList());
            AddWithCoupon(form, "milk", 0);
            Ui.Get<ComboBox>(form, "lstStore").Text = "Corner Shop";
            Ui.Click(form, "cmdPrint");

            string text = "";
            // Polls every half second, at most 60 times or about thirty seconds, converting each
            // new PDF to text until the coupon name appears.
            for (int i = 0; i < 60 && !text.Contains("Milk 50c"); i++)
            {
                Thread.Sleep(500);
                foreach (string pdf in Directory.GetFiles(folder).Except(before))
                {
                    Process pdftotext = Process.Start(new ProcessStartInfo("pdftotext", "-layout \"" + pdf + "\" -") { UseShellExecute = false, RedirectStandardOutput = true });
                    text = pdftotext.StandardOutput.ReadToEnd();
                    pdftotext.WaitForExit();
                }
            }
            Assert.Contains("Shopping List - Corner Shop", text);
            // The layout option keeps the columns, so name, quantity and coupon stay on one line.
            Assert.Matches(@"milk\s+2\s+Milk 50c", text);
            form.Dispose();
        }
    }

    public class ShoppingListsTests
    {
        [Fact]
        public void SavedListsShowNewestFirstAndOpenOnUpdateOrDoubleClick()
        {
            // This class has no constructor that empties the tables, so the test does it here.
            Db.Clean();
            Db.List("Aldi", new DateTime(2026, 12, 1), "tea", 0);
            Db.List("Costco", new DateTime(2026, 12, 14), "milk", 0);
            ShoppingLists form = Ui.Show(new ShoppingLists());
            ListView lists = Ui.Get<ListView>(form, "lstLists");
            Assert.Equal(new[] { "Costco|" + new DateTime(2026, 12, 14).ToShortDateString(), "Aldi|" + new DateTime(2026, 12, 1).ToShortDateString() }, Ui.Rows(lists));
            // Update is enabled only once a list is selected.
            Assert.False(Ui.Get<Button>(form, "cmdUpdate").Enabled);
            lists.Items[0].Selected = true;
            Assert.True(Ui.Get<Button>(form, "cmdUpdate").Enabled);

            string opened = null;
            // Opening does not return while the list window is up, so a timer records its store
            // and rows and closes it.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += delegate
            {
                ShoppingList list = Application.OpenForms.OfType<ShoppingList>().FirstOrDefault(f => f.Visible);
                if (list != null)
                {
                    opened += Ui.Get<ComboBox>(list, "lstStore").Text + ":" + string.Join(",", Ui.Rows(Ui.Get<ListView>(list, "lstItems"))) + " ";
                    list.Close();
                }
            };
            timer.Start();
            Ui.Click(form, "cmdUpdate");
            Ui.Raise(form, "lstLists_DoubleClick", EventArgs.Empty);
            timer.Dispose();
            // Both Update and the double click open the selected newest list; each capture ends
            // with a space.
            Assert.Equal("Costco:milk|1| Costco:milk|1| ", opened);

            // Close hides the saved lists window.
            Ui.Click(form, "cmdClose");
            Assert.False(form.Visible);
        }
    }
}
