/*
 * Code-behind for the register-group detail control that the monitor applet swaps in; its load
 * handler is empty.
 */
namespace Welririx.Cashiering
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class GroupCashDrawersView : System.Web.UI.UserControl
	{
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
