/*
 * Runs a licence check before any window opens. A status other than valid or demo leads to a
 * prompt for an activation key and an activation call; when a key comes back, it is stored,
 * reloaded and validated again. A demo status first shows its expiry date. The saved lists window
 * then opens beside a new shopping list, which runs as the main form, and any exception ends in an
 * error box.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using MELVARIO;

namespace CouponKeeper
{
	/// <summary>
	/// The start: the licence check, then the saved lists beside a new shopping list.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			try
			{
				RedQueen redQueen = new RedQueen();
				redQueen.LoadKey();
				RedQueen.LicenseStatus status = redQueen.ValidateLicense(redQueen.Key);
				if (status != RedQueen.LicenseStatus.Valid && status != RedQueen.LicenseStatus.Demo)
				{
					// A blank or cancelled prompt returns from Main, so the program ends with no
					// window.
					string activationKey = Interaction.InputBox("Please enter your activation key:", "Activate Coupon Keeper", "", -1, -1).Trim();
					if (activationKey.Equals(""))
					{
						return;
					}
					string response, username, newKey;
					DlgWait dlgWait = new DlgWait();
					dlgWait.Show();
					// Refresh paints the wait window at once, because the activation call blocks
					// this thread and no message loop runs yet.
					dlgWait.Refresh();
					try
					{
						newKey = redQueen.ActivateLicense(activationKey, out response, out username);
					}
					finally
					{
						dlgWait.Close();
					}
					if (!newKey.Equals(""))
					{
						RedQueen.WriteKey(newKey, username);
						redQueen.LoadKey();
						status = redQueen.ValidateLicense(redQueen.Key);
					}
					if (status != RedQueen.LicenseStatus.Valid && status != RedQueen.LicenseStatus.Demo)
					{
						MessageBox.Show("Your license could not be activated (" + status + ").  " + redQueen.ValMsg, "License", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return;
					}
				}
				if (status == RedQueen.LicenseStatus.Demo)
				{
					MessageBox.Show("This evaluation copy expires on " + redQueen.GetEvalExipry().ToShortDateString() + ".", "Evaluation", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				new ShoppingLists().Show();
				Application.Run(new ShoppingList());
			}
			catch (Exception ex)
			{
				MessageBox.Show("An error has occured:  " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
