/*
 * Code-behind for the drawer transactions control that OnTabFill loads into each tab; its load
 * handler is empty.
 */
namespace Welririx.Cashiering {
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    
    
    public class TransactionsForDrawer : System.Web.UI.UserControl {
        
        protected void Page_Load(object sender, System.EventArgs e) {
        }
    }
}
