// Stand-in for the Welririx platform's web controls (Welririx.UI.Web.Controls), not the platform
// itself: the members the Cashiering module calls, on real System.Web controls, and the client
// commands, which the host prints one readable line each instead of sending them to a browser.
namespace Welririx.UI.Web.Controls
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Web.UI.WebControls;
    using Welririx.Core.Business;

    /// <summary>
    /// The outcome of a call: a negative code fails. Adding two keeps every failure and its message.
    /// </summary>
    public class Result
    {
        private readonly int _code;

        public Result(int code, string message)
        {
            _code = code;
            Message = message;
        }

        public static Result Success
        {
            get { return new Result(0, string.Empty); }
        }

        public string Message { get; private set; }

        public bool IsSuccess
        {
            get { return _code >= 0; }
        }

        public static Result operator +(Result first, Result second)
        {
            if (second == null || second.IsSuccess)
            {
                return first ?? second;
            }
            if (first == null || first.IsSuccess)
            {
                return second;
            }
            return new Result(first._code, first.Message + " " + second.Message);
        }
    }

    public class Page : System.Web.UI.Page
    {
        internal List<string> Output = new List<string>();

        public string ViewId { get; set; }

        public string ImagePath { get; set; }

        public Result AddCommand(ClientCommand command)
        {
            Output.Add(command.ToString());
            return Result.Success;
        }
    }

    #region Client commands

    public abstract class ClientCommand
    {
        private readonly string _line;

        protected ClientCommand(string format, params object[] args)
        {
            _line = string.Format(format, args);
        }

        public override string ToString()
        {
            return _line;
        }
    }

    public class CmdSetViewTabTitle : ClientCommand
    {
        public CmdSetViewTabTitle(string title, string viewId)
            : base("tab title of {1}: {0}", title, viewId)
        {
        }
    }

    public class CmdAddTreeNode : ClientCommand
    {
        public CmdAddTreeNode(string treeId, string parentNodeId, TreeNodeWeb node)
            : base("add node to {0} under {1}: {2}", treeId, parentNodeId, Describe(node))
        {
        }

        private static string Describe(TreeNodeWeb node)
        {
            return string.Format("{0} \"{1}\" [{2}]{3}{4}", node.NodeId, node.DisplayText, node.IconUrl,
                string.IsNullOrEmpty(node.ToolTip) ? string.Empty : " (" + node.ToolTip + ")",
                node.Children.Count == 0 ? string.Empty : " { " + string.Join("; ", node.Children.Select(Describe)) + " }");
        }
    }

    public class CmdSetTreeNodeIcon : ClientCommand
    {
        public CmdSetTreeNodeIcon(string treeId, string nodeId, string icon)
            : base("icon of {1} in {0}: {2}", treeId, nodeId, icon)
        {
        }
    }

    public class CmdTreeSetNodeText : ClientCommand
    {
        public CmdTreeSetNodeText(string treeId, string nodeId, string text)
            : base("text of {1} in {0}: {2}", treeId, nodeId, text)
        {
        }
    }

    public class CmdTreeDeleteNode : ClientCommand
    {
        public CmdTreeDeleteNode(string treeId, string nodeId)
            : base("delete node {1} from {0}", treeId, nodeId)
        {
        }
    }

    public class CmdSwapView : ClientCommand
    {
        public CmdSwapView(string containerId, string view)
            : base("load {1} into {0}", containerId, view)
        {
        }
    }

    #endregion

    #region Controls

    public class TreeNodeWeb : WebControl
    {
        public TreeNodeWeb()
        {
            Children = new List<TreeNodeWeb>();
        }

        public string NodeId { get; set; }

        public string DisplayText { get; set; }

        public string IconUrl { get; set; }

        public bool MightHaveChildren { get; set; }

        public List<TreeNodeWeb> Children { get; private set; }
    }

    public class Tree : WebControl
    {
    }

    public class UserControlContainer : WebControl
    {
    }

    public class TabPage : WebControl
    {
    }

    public class ColorGroupArea : WebControl
    {
    }

    public class DropDownBox : WebControl
    {
        public DropDownBox()
        {
            Items = new List<DropDownItem>();
        }

        public List<DropDownItem> Items { get; private set; }

        public void AddItem(DropDownItem item)
        {
            Items.Add(item);
        }
    }

    public class DropDownItem
    {
        public DropDownItem(string text, string value, string imageUrl)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }

    /// <summary>
    /// A label; InfoViewer names the rule a click on it runs, Bind the value it shows.
    /// </summary>
    public class Label : System.Web.UI.WebControls.Label
    {
        public bool InfoViewerEnabled { get; set; }

        public string InfoViewer { get; set; }

        public string Bind { get; set; }
    }

    /// <summary>
    /// A line that shows its labels through Template.
    /// </summary>
    public class TextTemplate : WebControl
    {
        public TextTemplate()
        {
            Labels = new List<Label>();
        }

        public string Template { get; set; }

        public List<Label> Labels { get; private set; }
    }

    /// <summary>
    /// A grid whose rows come from CollectionData or, where that is not set, from Bind: a CompList
    /// id, optionally with a property path ("CashDrawer.CashTransactions").
    /// </summary>
    public class Grid : WebControl
    {
        public Grid()
        {
            Columns = new GridColumnCollection();
        }

        public GridColumnCollection Columns { get; private set; }

        public string Bind { get; set; }

        public string Title { get; set; }

        public ComponentCollection CollectionData { get; set; }

        public bool MultiSelect { get; set; }

        public string KeyColumn { get; set; }
    }

    public class GridColumnCollection : List<GridColumn>
    {
        /// <summary>
        /// The column with that id, or null.
        /// </summary>
        public GridColumn this[string id]
        {
            get { return Find(column => column.ID == id); }
        }
    }

    /// <summary>
    /// A grid column; Bind is the path read off each row ("CashDrawer.TotalBalance").
    /// </summary>
    public class GridColumn : WebControl
    {
        public GridColumn()
        {
        }

        public GridColumn(string id, string headerText, string bind)
        {
            ID = id;
            HeaderText = headerText;
            Bind = bind;
        }

        public string HeaderText { get; set; }

        public string Bind { get; set; }

        public EditBox.TextFormats Format { get; set; }

        public int DecimalPlaces { get; set; }

        public string ZoomColumn { get; set; }

        public string ZoomRule { get; set; }

        public bool HideAlways { get; set; }

        public DataType DataType { get; set; }
    }

    public static class EditBox
    {
        public enum TextFormats
        {
            Text,
            Currency
        }
    }

    public enum DataType
    {
        Text,
        Status
    }

    #endregion

    #region Control values

    /// <summary>
    /// The tree's value: the node ids the user selected, checked or unchecked.
    /// </summary>
    public class TreeSelectionState
    {
        public TreeSelectionState()
        {
            SelectedNodeIds = new StringCollection();
            CheckedNodeIds = new StringCollection();
            UncheckedNodeIds = new StringCollection();
            UserThirdStateNodeIds = new StringCollection();
        }

        public string ActionNodeId { get; set; }

        public StringCollection SelectedNodeIds { get; private set; }

        public StringCollection CheckedNodeIds { get; private set; }

        public StringCollection UncheckedNodeIds { get; private set; }

        public StringCollection UserThirdStateNodeIds { get; private set; }
    }

    /// <summary>
    /// A grid's value: the key column's value of the selected row, null until one is selected.
    /// </summary>
    public class GridState
    {
        public object SelectedKey { get; set; }
    }

    public class MenuCommand
    {
        public MenuCommand(string text, string rule)
        {
            Text = text;
            Rule = rule;
        }

        public string Text { get; private set; }

        public string Rule { get; private set; }
    }

    public class MenuCommandCollection : List<MenuCommand>
    {
    }

    #endregion
}
