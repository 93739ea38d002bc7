using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;

namespace Welririx.Cashiering
{
    public class RegisterGroupTreeNode : TreeNodeWeb
    {
        #region Fields (1) 

        private string _relativeIconPath = string.Empty;

        #endregion Fields 

        #region Constructors (1) 

        public RegisterGroupTreeNode(IRegisterGroupSetup registerGroup, string relativeIconPath)
        {
            this._relativeIconPath = relativeIconPath;
            // The "RG_" prefix is what the clearing step looks for when it picks the nodes to
            // delete from the tree. For example, group 7 gets "RG_7".
            this.NodeId = string.Format("RG_{0}", registerGroup.RegisterGroupSetupKey);
            this.ID = string.Format("RG_{0}", registerGroup.RegisterGroupSetupKey);
            this.DisplayText = registerGroup.RegisterGroup;
            this.IconUrl = "folder";
        }
    

        #endregion Constructors 

        #region Public Methods (1) 

        /// <summary>
        /// Has no body, so a group never shows an over-limit flag itself. Only the drawer nodes
        /// and the tree's root show the error icon.
        /// </summary>
        public void SetHasDrawersOverLimit(bool hasDrawersOver)
        {
        }


    #endregion Public Methods 
    }

}
