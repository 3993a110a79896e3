/*
 * Shared base for the application's forms. It shows an exception's message in an error dialog, and
 * it reads the ItemData of a combo box's selected ListBoxItem.
 */
using System;
using System.Windows.Forms;
using FuhrSoftware.Utils.Winform;

namespace CouponKeeper
{
	public class BaseForm : Form
	{

        public void Error(Exception e)
        {
            MessageBox.Show("An error has occured:  " + e.Message,"Error",MessageBoxButtons.OK,MessageBoxIcon.Error);          
        }

        public object ListBoxItemValue(ComboBox comboBox)
        {
            ListBoxItem li = (ListBoxItem)comboBox.SelectedItem;
            return li.ItemData;
        }
 
	}
}
