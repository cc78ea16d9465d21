/*
 * Builds a fixed-size About dialog entirely in code: one label, one link and one button, with no
 * designer file. The label shows the product name and version on two lines. Clicking the link
 * hands the stored URL to FormWork.ShowURL. The single OK button serves as both accept and cancel
 * button, so Enter and Escape both close the dialog with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TrayApplication
{
	/// <summary>
	/// The About dialog: program name, version and a link to the help web site.
	/// </summary>
	public class FormAbout : Form
	{
		/// <summary>
		/// Kept so the click handler opens the URL given to the constructor, not the link's
		/// possibly changed text.
		/// </summary>
		private readonly string _helpUrl;

		public FormAbout(string helpUrl)
		{
			_helpUrl = helpUrl;

			Label labelProduct = new Label();
			labelProduct.Location = new Point(12, 12);
			labelProduct.Size = new Size(300, 40);
			// The label is 40 pixels high so the NewLine split fits both lines.
			labelProduct.Text = Application.ProductName + Environment.NewLine + Application.ProductVersion;

			LinkLabel linkHelp = new LinkLabel();
			linkHelp.Location = new Point(12, 60);
			linkHelp.Size = new Size(300, 20);
			linkHelp.Text = helpUrl;
			linkHelp.LinkClicked += LinkHelp_LinkClicked;

			Button buttonOK = new Button();
			buttonOK.DialogResult = DialogResult.OK;
			buttonOK.Location = new Point(237, 90);
			buttonOK.Size = new Size(75, 23);
			buttonOK.Text = "OK";

			AcceptButton = buttonOK;
			// Escape also returns DialogResult.OK, because the same button is used.
			CancelButton = buttonOK;
			ClientSize = new Size(324, 125);
			Controls.Add(labelProduct);
			Controls.Add(linkHelp);
			Controls.Add(buttonOK);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "About";
		}

		private void LinkHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			FormWork.ShowURL(_helpUrl);
		}
	}
}
