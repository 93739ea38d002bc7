/*
 * Rebuilds a cash-drawer tree on a web page by queuing page commands. InvokeAction first queues
 * deletes for the register-group nodes recorded in the tree's node hierarchy and then empties that
 * hierarchy. It then groups the given drawers under one node per register group and records each
 * group and drawer node's parent and key in the hierarchy. It queues one add command per group,
 * and finally sets the root's icon and "as of" text. The rootHasOverageAlert field carries the
 * over-limit flag from the build step to the root update.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Cashiering;
using Welririx.Core.Business;

namespace Welririx.Cashiering
{
    public class UpdateCashDrawersTree : ITreeAction
    {
        #region Fields (2) 

        /// <summary>
        /// Set true by the build step when a bound drawer is over its cash limit; UpdateRootNode
        /// reads it to choose the root icon.
        /// </summary>
        private bool rootHasOverageAlert;

        private ICashDrawerCollection _cashDrawersToBind;

        #endregion Fields 

        #region Constructors (1) 

        public UpdateCashDrawersTree(ICashDrawerCollection cashDrawersToBind)
        { 
            this._cashDrawersToBind = cashDrawersToBind;
        }

        #endregion Constructors 

        #region Public Methods (1) 

        public Result InvokeAction(TreeInfo treeInformation, VisualApplet currentContext, string displayDateString)
        { 
            Result res = Result.Success;
            // Clearing runs before building because the build step adds fresh entries to the same
            // hierarchy that the clear step empties.
            res = ClearCurrentRootStructure(treeInformation, currentContext);
            res = BuildNewTreeStrucure(treeInformation, currentContext, displayDateString);

            return res ;        
        }

        #endregion Public Methods 

        #region Private Methods (3) 

        private Result BuildNewTreeStrucure(TreeInfo treeInformation, VisualApplet currentContext, string displayDateString)
        { 
            Result res = Result.Success;
            // Maps each register group key to its node, so drawers that share a group land under a
            // single node. The ContainsKey check guards the Add, which would throw on a duplicate
            // key.
            Hashtable selectedRGs = new Hashtable();

           foreach(ICashDrawer drawer in this._cashDrawersToBind)
           {
               // A register whose group key is above 1 uses its own group, and a key of 0 or 1
               // falls back to the drawer's default group. For example, key 1 places the drawer
               // under its default group.
               IRegisterGroupSetup theRG = drawer.CashRegister.RegisterGroupSetupKey.RegisterGroupSetupKey > 1 ? drawer.CashRegister.RegisterGroupSetupKey : drawer.DefaultRegisterGroup;

               if (!selectedRGs.ContainsKey(theRG.RegisterGroupSetupKey))
               {
                   selectedRGs.Add(theRG.RegisterGroupSetupKey, new RegisterGroupTreeNode(theRG, currentContext.VContext.Page.ImagePath));
                   //set rg node heirarchy
                   NodeInfo rgNode = new NodeInfo();
                   // Group entries point at the tree's root, while drawer entries below point at
                   // their group node's NodeId.
                   rgNode.ParentNodeId = treeInformation.RootNodeId;
                   rgNode.ObjectKey = theRG.RegisterGroupSetupKey;
                   rgNode.NodeDesignator = "RG";

                   treeInformation.NodeHeirarchy.Add(rgNode.NodeId, rgNode);
               }
               RegisterGroupTreeNode node = selectedRGs[theRG.RegisterGroupSetupKey] as RegisterGroupTreeNode;
               // Drawer nodes become children of the group node object, so they reach the page
               // with their group in that group's single add command.
               node.Children.Add(new CashDrawerTreeNode(drawer, currentContext.VContext.Page.ImagePath));
               if (drawer.IsOverCashAmount)
               {
                   this.rootHasOverageAlert = true;
                   node.SetHasDrawersOverLimit(true);
               }
               //set cd node heirarchy
               NodeInfo cashDrawerNode = new NodeInfo();
               cashDrawerNode.ParentNodeId = node.NodeId;
               cashDrawerNode.ObjectKey = drawer.CashDrawerKey;
               cashDrawerNode.NodeDesignator = "CD";

               treeInformation.NodeHeirarchy.Add(cashDrawerNode.NodeId, cashDrawerNode);
           }

            // Only group nodes are added to the page, each under the root. Their order follows
            // Hashtable enumeration, not the order of the drawers.
            foreach (DictionaryEntry entry in selectedRGs)
            {
                res += currentContext.VContext.Page.AddCommand(new CmdAddTreeNode(treeInformation.TreeControlId, treeInformation.RootNodeId, (TreeNodeWeb)entry.Value));             
            }

            res += this.UpdateRootNode(currentContext, treeInformation, displayDateString);

            return res;
        }

        private Result UpdateRootNode(VisualApplet currentContext, TreeInfo treeInformation, string displayDateString)
        {
            Result res = Result.Success;

            string dateToDisplay = displayDateString;
            // An empty string means no date was supplied, so the server's current date and time
            // are formatted and shown instead.
            if (dateToDisplay == string.Empty)
            {
                DateTime currDate = ServerApplication.GetDateNow();
                dateToDisplay = String.Format("{0} {1}", ServerApplication.SysConfig.FormatToShortDateString(currDate), ServerApplication.SysConfig.FormatToShortTimeString(currDate));
            }
            res += currentContext.VContext.Page.AddCommand(new CmdSetTreeNodeIcon(treeInformation.TreeControlId, treeInformation.RootNodeId, this.rootHasOverageAlert ? "error" : "none"));
            res += currentContext.VContext.Page.AddCommand(new CmdTreeSetNodeText(treeInformation.TreeControlId, treeInformation.RootNodeId, string.Format("Drawers (as of {0})", dateToDisplay)));

            return res;
        }

        private Result ClearCurrentRootStructure(TreeInfo treeInformation, VisualApplet currentContext)
        {
            Result res = Result.Success;

            if (treeInformation.NodeHeirarchy.Count > 0)
            {
                IDictionaryEnumerator iter = treeInformation.NodeHeirarchy.GetEnumerator();
                while (iter.MoveNext())
                {
                    // Only hierarchy keys containing "RG" get a delete command; drawer entries get
                    // no command of their own and are dropped by the Clear below.
                    if (iter.Key.ToString().Contains("RG"))
                    res += currentContext.VContext.Page.AddCommand(new CmdTreeDeleteNode(treeInformation.TreeControlId, iter.Key.ToString()));
                }
                //garuantee the hierarchy is clean
                treeInformation.NodeHeirarchy.Clear();
            }
            return res;
        }

        #endregion Private Methods 
    }

    /// <summary>
    /// Each action receives the tree's info, the applet context whose page queues the commands, and
    /// a display date string, and returns the combined result.
    /// </summary>
    public interface ITreeAction
    {
        Result InvokeAction(TreeInfo treeInformation, VisualApplet currentContext, string displayDateString);
    }
}
