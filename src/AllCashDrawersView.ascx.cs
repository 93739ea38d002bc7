namespace Welririx.Cashiering
{
    #region Using Directives

    using System;

    using Welririx.Core;
    using Welririx.Core.Data;

    #endregion

    public partial class AllCashDrawersView : System.Web.UI.UserControl
    {
        #region Events

        /// <summary>
        /// Page Load.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        #endregion
    }
}
