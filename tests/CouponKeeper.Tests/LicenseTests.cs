/*
 * Checks the licence wrapper and the list item helper. An empty key and any other key get
 * different failing statuses, activation gives no key, written keys come back through the
 * registry, and a combo box selection returns its item data.
 */
using System.Windows.Forms;
using FuhrSoftware.Utils.Winform;
using MELVARIO;
using Microsoft.Win32;
using Xunit;

namespace CouponKeeper.Tests
{
    public class LicenseTests
    {
        [Fact]
        public void AnEmptyKeyIsNoKeyAndAnyOtherKeyIsRefused()
        {
            RedQueen redQueen = new RedQueen();
            Assert.Equal(RedQueen.LicenseStatus.NoKey, redQueen.ValidateLicense(""));
            Assert.Equal(RedQueen.LicenseStatus.Invalid, redQueen.ValidateLicense("ABCD-1234-EFGH"));
            Assert.NotEqual("", redQueen.ValMsg);
        }

        [Fact]
        public void ActivationIsRefusedWithNoKey()
        {
            string response, username;
            Assert.Equal("", new RedQueen().ActivateLicense("ABCD-1234-EFGH", out response, out username));
            Assert.Equal("", username);
        }

        [Fact]
        public void AWrittenKeyIsLoadedBackAndABlankOneLeavesItAsItWas()
        {
            try
            {
                // The username is stored trimmed; a blank key leaves the stored key as it was, but
                // the username is still replaced.
                RedQueen.WriteKey("KEY-1", "  Jane Doe ");
                RedQueen redQueen = new RedQueen();
                redQueen.LoadKey();
                Assert.Equal(("KEY-1", "Jane Doe"), (redQueen.Key, redQueen.Username));
                RedQueen.WriteKey("   ", "Jane");
                redQueen.LoadKey();
                Assert.Equal(("KEY-1", "Jane"), (redQueen.Key, redQueen.Username));
            }
            finally
            {
                // The registry key is removed even when an assert fails; false keeps the call from
                // throwing when the key is absent.
                Registry.LocalMachine.DeleteSubKeyTree(@"Software\MELVARIO\CouponKeeper", false);
            }
        }

        [Fact]
        public void ListBoxItemValueGivesTheSelectedItemsData()
        {
            ComboBox comboBox = new ComboBox();
            comboBox.Items.Add(new ListBoxItem("Dairy", 3));
            comboBox.Items.Add(new ListBoxItem("Bakery", 7));
            comboBox.SelectedIndex = 1;
            // The item shows its text, while ListBoxItemValue returns the selected item's data.
            Assert.Equal(("Bakery", (object)7), (comboBox.GetItemText(comboBox.SelectedItem), new BaseForm().ListBoxItemValue(comboBox)));
        }
    }
}
