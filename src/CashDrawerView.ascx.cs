/*
 * Code-behind for the single-drawer detail control that the monitor applet swaps in; its load
 * handler does nothing.
 */
namespace Welririx.Cashiering
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class CashDrawerView : System.Web.UI.UserControl
	{
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
