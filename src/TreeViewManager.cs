/*
 * Keeps tree-view bookkeeping for the monitor applet: the tree control id, the root node id and a
 * node table. Helpers read the tree's selection state from an applet. NodeInfo builds node ids
 * from a designator and a key. Tree-building actions receive the shared TreeInfo through
 * InvokeTreeAction.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Cashiering
{
	public class NodeInfo
	{
		public NodeInfo()
		{
			ObjectKey = 0;
		}
		public string ParentNodeId { get; set; }
		public int ObjectKey { get; set; }
		public string NodeDesignator { get; set; }
		/// <summary>
		/// Empty when there is no designator; otherwise the designator and key joined by an
		/// underscore, so RG and 7 give "RG_7".
		/// </summary>
		public string NodeId
		{
			get
			{
				return string.IsNullOrEmpty(NodeDesignator)
				       	? string.Empty
				       	: string.Format("{0}_{1}", NodeDesignator, ObjectKey.ToString());
			}
		}
	}

	public class TreeInfo
	{
		public string RootNodeId { get; set; }
		public string TreeControlId { get; set; }
		/// <summary>
		/// Node table that UpdateInformationPanel indexes by node id and reads as NodeInfo.
		/// </summary>
		public Hashtable NodeHeirarchy { get; set; }
	}

	public class TreeViewManager
	{
		public TreeInfo TreeInformation { get; set; }

		public TreeViewManager(string treeControlId, string rootNodeId)
		{
			TreeInfo info = new TreeInfo();
			info.TreeControlId = treeControlId;
			info.RootNodeId = rootNodeId;
			info.NodeHeirarchy = new Hashtable();
			TreeInformation = info;
		}

		#region Selection Retainment Methods
		/// <summary>
		/// Looks up the selection state by tree control id; a null applet gives null.
		/// </summary>
		public TreeSelectionState GetSelectionState(VisualApplet currentContext)
		{
			if(currentContext != null)
			{
				return currentContext.GetControlValContaining(TreeInformation.TreeControlId) as TreeSelectionState;
			}

			return null;
		}

		public string GetActionNodeId(VisualApplet currentContext)
		{
			TreeSelectionState selectionState = GetSelectionState(currentContext);
			return selectionState == null ? string.Empty : selectionState.ActionNodeId;
		}

		/// <summary>
		/// Returns the first selected id, or empty when there is no state or no selection.
		/// </summary>
		public string GetSelectedNodeId(VisualApplet currentContext)
		{
			TreeSelectionState selectionState = GetSelectionState(currentContext);
			return (selectionState == null || selectionState.SelectedNodeIds == null || selectionState.SelectedNodeIds.Count <= 0)
			       	? string.Empty
			       	: selectionState.SelectedNodeIds[0];
		}

		/// <summary>
		/// Without a selection state, a new empty collection is returned instead.
		/// </summary>
		public StringCollection GetSelectedNodeIds(VisualApplet currentContext)
		{
			TreeSelectionState selectionState = GetSelectionState(currentContext);
			return (selectionState == null) ? new StringCollection() : selectionState.SelectedNodeIds;
		}

		public StringCollection GetCheckedNodeIds(VisualApplet currentContext)
		{
			TreeSelectionState selectionState = GetSelectionState(currentContext);
			return (selectionState == null) ? new StringCollection() : selectionState.CheckedNodeIds;
		}

		public StringCollection GetUnCheckedNodeIds(VisualApplet currentContext)
		{
			TreeSelectionState selectionState = GetSelectionState(currentContext);
			return (selectionState == null) ? new StringCollection() : selectionState.UncheckedNodeIds;
		}

		public StringCollection GetUserThirdStateNodeIds(VisualApplet currentContext)
		{
			TreeSelectionState selectionState = GetSelectionState(currentContext);
			return (selectionState == null) ? new StringCollection() : selectionState.UserThirdStateNodeIds;
		}
		#endregion

		/// <summary>
		/// Hands the shared TreeInfo, the applet and the date string to the action and returns its
		/// result.
		/// </summary>
		public Result InvokeTreeAction(VisualApplet currentContext, ITreeAction treeAction, string displayDateString)
		{
			return treeAction.InvokeAction(TreeInformation, currentContext, displayDateString);
		}
	}
}
