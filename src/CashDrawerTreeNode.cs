/*
 * Builds a leaf tree node for one cash drawer. Its id is "CD_" plus the drawer key. Its label
 * pairs that key with the cashier name or the register ID, as the cashiering setup's drawer style
 * decides. When the drawer is over its cash limit, it gets an error icon and a tooltip.
 */
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;

namespace Welririx.Cashiering
{
    public class CashDrawerTreeNode : TreeNodeWeb
    {
        #region Constructors (1) 

        
        public CashDrawerTreeNode(ICashDrawer cashDrawer, string relativeIconPath)
        {
            Result res = Result.Success;
        this.NodeId = string.Format("CD_{0}", cashDrawer.CashDrawerKey.ToString());
        this.ID = string.Format("CD_{0}", cashDrawer.CashDrawerKey.ToString());
        this.MightHaveChildren = false;
        ICashieringSetup cashieringSetup = ServerApplication.NewComponent<ICashieringSetup>();
        cashieringSetup.CashieringSetupKey = 1000;
        res +=  cashieringSetup.LoadByKey();

        
        // By-register-cashier style labels the drawer with its cashier's name, and any other style
        // uses the register ID. For example, key 42 gives "42 - " followed by that name or ID.
        if (cashieringSetup.CashDrawerStyle == CashDrawerStyle.CashDrawerByRegisterCashierStyle)
        {
            this.DisplayText = string.Format("{0} - {1}", cashDrawer.CashDrawerKey.ToString(), cashDrawer.Cashier.Name);
        }
        else
        {
            this.DisplayText = string.Format("{0} - {1}", cashDrawer.CashDrawerKey.ToString(), cashDrawer.CashRegister.RegisterID);
        }

        if (!cashDrawer.IsOverCashAmount)
        {
            this.IconUrl = "page";
        }
        else
        { 
        this.IconUrl = "error";
        this.ToolTip = "Cash drawer has exceeded maximum cash limit.";
        }
        }


        #endregion Constructors 
    }
}
