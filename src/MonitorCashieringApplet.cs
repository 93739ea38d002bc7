/*
 * Runs a cash-drawer monitoring screen with a tree of groups and drawers, a status filter and a
 * detail panel. The panel swaps between an all-drawers view, a group view and a single-drawer
 * view. The first load reads the cashiering setup, builds the tree through TreeViewManager and
 * fills the filter. Node selection and finished drawer actions both go through
 * UpdateInformationPanel, which loads the selected group or drawer before the swap. Page, swap
 * control, tab and tree manager are kept in applet state between requests. Business objects come
 * lazily from the component list that SetDefaultValues fills.
 */
using System;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Cashiering
{
	public class MonitorCashieringApplet : UI.Web.VisualApplet
	{
		#region identifiers
		/// <summary>
		/// State keys for values kept between requests; CleanUpStateSettings clears all four.
		/// </summary>
		private const string _sId_CurrentPage = "CurrentPage";
		private const string _sId_CurrentSwapControl = "CurrentSwapControl";
		private const string _sTreeViewManager = "TreeViewManager";
		private const string _sId_CurrentTab = "CurrentTab";
		#endregion

		#region citizen control identifiers
		/// <summary>
		/// Page and user-control paths, appended to PagePath when set as the view or swapped into
		/// the detail container.
		/// </summary>
		private const string _page_MonitorCashiering = @"/Pages/MonitorCashieringPage.aspx";
		private const string _page_AllCashDrawersView = @"/Pages/AllCashDrawersView.ascx";
		private const string _page_GroupCashDrawersView = @"/Pages/GroupCashDrawersView.ascx";
		private const string _page_CashDrawerView = @"/Pages/CashDrawerView.ascx";

		private const string _page_TransForDrawer = @"/Pages/TransactionsForDrawer.ascx";

		/// <summary>
		/// Tab names. OnTabFill and OnTabSelect cut one of these from a tab id, and
		/// LoadTransactionsForDrawer uses it to name the grid and build its CashDrawer bind path.
		/// </summary>
		private const string _tab_All = @"DrawerTransactions";
		private const string _tab_Cash = @"CashTransactions";
		private const string _tab_Check = @"CheckTransactions";
		private const string _tab_Credit = @"CreditTransactions";
		private const string _tab_Debit = @"DebitTransactions";
		private const string _tab_Escrow = @"EscrowTransactions";
		private const string _tab_Misc = @"MiscTransactions";


		/// <summary>
		/// Control ids used for lookups, for the tree manager and for matching the id passed to
		/// InitialLoad(string).
		/// </summary>
		private const string _ctrlID_StatusDropDownBox = "ddbDrawerStatus";
		private const string _ctrlID_Tree = "trMonitorCashiering";
		private const string _ctrlID_ControlContainer = "uccDetailInfo";

		private const string _ctrlID_DrawerTransactionsTab = "tpDrawerTransactions";
		private const string _ctrlID_DrawerTransGridTemplate = "grdDrawerTransTemplate";

		private const string _ctrlID_DrawerActionsGroupBox = "gaDrawerActions";
		#endregion

		#region identifiers for component list
		/// <summary>
		/// Component-list ids; SetDefaultValues registers each one, and the lazy properties below
		/// fetch by the same id.
		/// </summary>
		private const string _sCashieringSetup = "CashieringSetup";
		private const string _sCashDrawer = "CashDrawer";
		private const string _sAvailableCashDrawers = "AvailableCashDrawers";
		private const string _sCashDrawersByGroup = "CashDrawersByGroup";
		#endregion

		#region monikers
		/// <summary>
		/// Component monikers; the setup and collection monikers are passed to CompList.Add in
		/// SetDefaultValues.
		/// </summary>
		private const string _monCashieringSetup = "Welririx.Cashiering.CashieringSetup";
		private const string _monCashDrawer = "Welririx.Cashiering.CashDrawer";
		private const string _monCashDrawerCollection = "Welririx.Cashiering.CashDrawerCollection";
		private const string _monRegisterGroupSetupCollection = "Welririx.Cashiering.RegisterGroupSetupCollection";
		#endregion

		#region newer implementation
		/// <summary>
		/// Per-instance caches for the component-list objects, each filled on first access by its
		/// matching property.
		/// </summary>
		private Welririx.Cashiering.ICashieringSetup _cashieringSetup;
		private Welririx.Cashiering.ICashDrawer _cashDrawer;
		private Welririx.Cashiering.ICashDrawerCollection _availableCashDrawers;
		private Welririx.Cashiering.ICashDrawerCollection _cashDrawersByGroup;

		private TreeViewManager _treeViewManager;
		/// <summary>
		/// The setter stores the manager only in state. The getter reads it back from state while
		/// the cached field is still null, then keeps it for this instance.
		/// </summary>
		protected TreeViewManager _TreeViewManager
		{
			get
			{
				if (_treeViewManager == null)
				{
					_treeViewManager = GetStateValue(_sTreeViewManager) as TreeViewManager;
				}

				return _treeViewManager;
			}
			set { SaveStateValue(_sTreeViewManager, value); }
		}

		protected string _CurrentPage
		{
			get { return GetStateValue(_sId_CurrentPage) as string; }
			set { SaveStateValue(_sId_CurrentPage, value); }
		}

		/// <summary>
		/// Path of the control last swapped into the detail container; RenderQuickLinks builds
		/// action links only while this is the single-drawer view.
		/// </summary>
		protected string _CurrentSwapControl
		{
			get { return GetStateValue(_sId_CurrentSwapControl) as string; }
			set { SaveStateValue(_sId_CurrentSwapControl, value); }
		}

		/// <summary>
		/// Name of the last filled or selected transactions tab, as cut from the tab id in
		/// OnTabFill or OnTabSelect.
		/// </summary>
		protected string _CurrentTab
		{
			get { return GetStateValue(_sId_CurrentTab) as string; }
			set { SaveStateValue(_sId_CurrentTab, value); }
		}

		/// <summary>
		/// Fetched from the component list once and cached; the setter replaces only the cached
		/// reference, not the list entry.
		/// </summary>
		protected ICashieringSetup _CashieringSetup
		{
			get
			{
				if (_cashieringSetup == null)
				{
					_cashieringSetup = CompList.GetByID(_sCashieringSetup) as ICashieringSetup;
				}

				return _cashieringSetup;
			}

			set { _cashieringSetup = value; }
		}

		protected ICashDrawer _CashDrawer
		{
			get
			{
				if (_cashDrawer == null)
				{
					_cashDrawer = CompList.GetByID(_sCashDrawer) as ICashDrawer;
				}

				return _cashDrawer;
			}

			set { _cashDrawer = value; }
		}

		protected ICashDrawerCollection _CashDrawersByGroup
		{
			get
			{
				if (_cashDrawersByGroup == null)
				{
					_cashDrawersByGroup = CompList.GetByID(_sCashDrawersByGroup) as ICashDrawerCollection;
				}

				return _cashDrawersByGroup;
			}

			set { _cashDrawersByGroup = value; }
		}

		protected ICashDrawerCollection _AvailableCashDrawers
		{
			get
			{
				if (_availableCashDrawers == null)
				{
					_availableCashDrawers = CompList.GetByID(_sAvailableCashDrawers) as ICashDrawerCollection;
				}

				return _availableCashDrawers;
			}

			set { _availableCashDrawers = value; }
		}

		private string _registerGroupPath = "Cashiering/Register Groups";

		/// <summary>
		/// Formatted load date and time. InitView sets it and InitialLoad passes it to the tree
		/// refresh; it is empty until InitView runs.
		/// </summary>
		private string initialLoadDateString = "";
		#endregion

		/// <summary>
		/// Removes the four state values this applet stores before running the base cleanup.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			ClearStateValue(_sId_CurrentPage);
			ClearStateValue(_sId_CurrentSwapControl);
			ClearStateValue(_sTreeViewManager);
			ClearStateValue(_sId_CurrentTab);	
	
			base.CleanUpStateSettings();
		}

		/// <summary>
		/// Captures the load date string in the system short date and time formats, then sets the
		/// monitor page as the view.
		/// </summary>
		public override Result InitView()
		{
			//Save the Date when this applet loads
			DateTime dateNow = ServerApplication.GetDateNow();
			initialLoadDateString = 
				ServerApplication.SysConfig.FormatToShortDateString(dateNow) + " " + 
				ServerApplication.SysConfig.FormatToShortTimeString(dateNow);

			Result result = Result.Success;

			_CurrentPage = _page_MonitorCashiering;
            result = SetViewPage(PagePath + _CurrentPage);

            return result;
		}


		/// <summary>
		/// The result starts from the base load, and each later step adds its outcome with +=. The
		/// setup key is set before Load so that Load reads that record, and the setup is loaded
		/// before the tree refresh and the filter are built.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			result = base.InitialLoad();

			//Get the CashieringSetup
			_CashieringSetup.CashieringSetupKey = 1000;
			result += _CashieringSetup.Load();

			//Set the Tab Title
			result += Page.AddCommand(new CmdSetViewTabTitle("Monitor Cashiering", Page.ViewId));

			//Refresh the monitor cashiering
			result += OnRefreshMonitorCashiering(initialLoadDateString);

			//Populate the search type drop down box
			result += PopulateDrawerStatusDropDown();
			
			return result;
		}

		/// <summary>
		/// Fills the status filter with a Non Closed entry first, followed by each CashDrawerStatus
		/// name except None and Closed.
		/// </summary>
		private Result PopulateDrawerStatusDropDown()
		{
			Result result = Result.Success;
			DropDownBox box = FindControl(_ctrlID_StatusDropDownBox) as DropDownBox;

			//Add Non Closed as the default
			box.AddItem(new DropDownItem("Non Closed", "Non Closed", string.Empty));

			//Enumerate over all the possible statuses
			string[] statuses = Enum.GetNames(typeof(CashDrawerStatus));
			foreach (string statusString in statuses)
			{
				// Closed is never offered as a choice. Non Closed maps to a fixed set of statuses
				// in GetSelectedDrawerStatuses.
				if (statusString != CashDrawerStatus.None.ToString() && statusString != CashDrawerStatus.Closed.ToString())
				{
					box.AddItem(new DropDownItem(statusString, statusString, string.Empty));
				}
			}

			return result;
		}

		/// <summary>
		/// Adds one link per available action of the current drawer, only while the single-drawer
		/// view is in the detail container. The drawer state is refreshed first so the links match
		/// its current state.
		/// </summary>
		private Result RenderQuickLinks()
		{
			Result result = Result.Success;

			if(_CurrentSwapControl == _page_CashDrawerView)
			{
				//Get the Actions from the drawer
				ColorGroupArea placeholder = FindControl(_ctrlID_DrawerActionsGroupBox) as ColorGroupArea;

				_CashDrawer.RefreshState();

				//Refresh the available actions list
				int actionCount = 0;
				// actionCount advances only for recognised actions, so skipped ones leave no gap
				// in link positions or ids. For example, Close then Count In become rows 0 and 1.
				foreach (CashDrawerAction action in _CashDrawer.CurrentState.AvailableActions)
				{
					switch(action)
					{
						case CashDrawerAction.AdjustDrawer:
							placeholder.Controls.Add(CreateActionLink(actionCount, "Adjust Drawer", "OnAdjustClicked"));
							++actionCount;
							break;
						case CashDrawerAction.CloseDrawer:
							placeholder.Controls.Add(CreateActionLink(actionCount, "Close Drawer", "OnCloseClicked"));
							++actionCount;
							break;
						case CashDrawerAction.CountIn:
							placeholder.Controls.Add(CreateActionLink(actionCount, "Count In", "OnCountInClicked"));
							++actionCount;
							break;
						case CashDrawerAction.CountOut:
							placeholder.Controls.Add(CreateActionLink(actionCount, "Count Out", "OnCountOutClicked"));
							++actionCount;
							break;
						case CashDrawerAction.Deposit:
							placeholder.Controls.Add(CreateActionLink(actionCount, "Drawer Deposit", "OnDepositClicked"));
							++actionCount;
							break;
						case CashDrawerAction.LogOut:
							placeholder.Controls.Add(CreateActionLink(actionCount, "Force Log Out", "OnLogOutClicked"));
							++actionCount;
							break;
						case CashDrawerAction.PrintJournal:
							placeholder.Controls.Add(CreateActionLink(actionCount, "Print Journal", "OnPrintJournalClicked"));
							++actionCount;
							break;
						case CashDrawerAction.VoidDeposit:
							placeholder.Controls.Add(CreateActionLink(actionCount, "Void Deposit", "OnVoidDepositClicked"));
							++actionCount;
							break;
						case CashDrawerAction.Login:
							placeholder.Controls.Add(CreateActionLink(actionCount, "Log In", "OnLoginCashRegister"));
							++actionCount;
							break;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Each link's top offset is 25 + 24 × index pixels, so index 0 sits at 25px and index 2 at
		/// 73px. The index also keeps the template and label ids unique. The rule string is the
		/// name of a public handler on this applet, such as OnAdjustClicked.
		/// </summary>
		private TextTemplate CreateActionLink(int linkIndex, string displayText, string welririxRule)
		{
			//Create a text template for the entire line
			TextTemplate ttLine = new TextTemplate();
			ttLine.ID = string.Format("ttAction{0}", linkIndex);
			ttLine.Template = "{0}";
			ttLine.Style.Add(HtmlTextWriterStyle.Top, string.Format("{0}px", (25 + (linkIndex * 24))));
			ttLine.Style.Add(HtmlTextWriterStyle.Left, "20px");
			ttLine.Style.Add(HtmlTextWriterStyle.Position, "absolute");

			//Create the label for the link
			Label lblLink = new Label();
			lblLink.ID = string.Format("lblAction{0}", linkIndex);
			lblLink.InfoViewerEnabled = true;
			lblLink.Text = displayText;
			lblLink.InfoViewer = welririxRule;
			ttLine.Labels.Add(lblLink);

			//Return the text template
			return ttLine;
		}

		/// <summary>
		/// Opens the adjustment applet for the loaded drawer's key, with DrawerActionCallBack as
		/// the callback that redraws the detail panel.
		/// </summary>
		public Result OnAdjustClicked()
		{
			Result result = Result.Success;

			result = CallChildApplet(@"Welririx.Cashiering.CashDrawerAdjustmentApplet", new EventDelegate(DrawerActionCallBack),
				_CashDrawer.CashDrawerKey);

			return result;
		}

		/// <summary>
		/// Closes the drawer directly instead of through a child applet, then redraws the panel at
		/// once. The result of Close is added before the redraw's result.
		/// </summary>
		public Result OnCloseClicked()
		{
			Result result = Result.Success;
			result += _CashDrawer.Close();
			result += DrawerActionCallBack();
			return result;
		}

		/// <summary>
		/// Count in, count out, deposit and void deposit all follow the OnAdjustClicked pattern,
		/// each with its own child applet.
		/// </summary>
		public Result OnCountInClicked()
		{
			Result result = Result.Success;

			result = CallChildApplet(@"Welririx.Cashiering.CashDrawerCountInApplet",
									 new EventDelegate(DrawerActionCallBack), _CashDrawer.CashDrawerKey);

			return result;
		}

		public Result OnCountOutClicked()
		{
			Result result = Result.Success;

			result = CallChildApplet(@"Welririx.Cashiering.CashDrawerCountOutApplet",
									 new EventDelegate(DrawerActionCallBack), _CashDrawer.CashDrawerKey);
			
			return result;
		}

		public Result OnDepositClicked()
		{
			Result result = Result.Success;

			result = CallChildApplet(@"Welririx.Cashiering.CashDrawerDepositApplet",
									 new EventDelegate(DrawerActionCallBack), _CashDrawer.CashDrawerKey);
			
			return result;
		}

		public Result OnPrintJournalClicked()
		{
			Result result = Result.Success;
			result += OpenMessageBox("Not yet implemented.");

			return result;
		}

		public Result OnVoidDepositClicked()
		{
			Result result = Result.Success;

			result = CallChildApplet(@"Welririx.Cashiering.VoidDrawerDepositApplet",
									 new EventDelegate(DrawerActionCallBack), _CashDrawer.CashDrawerKey);

			return result;
		}

		/// <summary>
		/// Unlike the other actions, this passes no callback and no drawer key, so
		/// DrawerActionCallBack is not tied to it.
		/// </summary>
		public Result OnLoginCashRegister()
		{
			return CallChildApplet(@"Welririx.Cashiering.CashRegisterApplet", null, null);
		}

		/// <summary>
		/// Logs the drawer out directly, then redraws the panel so the action links follow the new
		/// state.
		/// </summary>
		public Result OnLogOutClicked()
		{
			Result result = Result.Success;
			result += _CashDrawer.LogOut();
			result += DrawerActionCallBack();
			return result;
		}

		/// <summary>
		/// Any arguments are ignored; the panel is rebuilt from the current tree selection.
		/// </summary>
		public Result DrawerActionCallBack (params object[] o)
		{
			Result result = Result.Success;
			result += UpdateInformationPanel();
			return result;
		}

		/// <summary>
		/// Runs as named controls load. For the transactions tab, it drops one grid column
		/// according to the setup style and loads the tab's grid. For the detail container, it adds
		/// the drawer action links. The base load runs last whatever id was given, including null
		/// or empty.
		/// </summary>
		protected override Result InitialLoad(string id)
		{
			Result result = Result.Success;

			if(!string.IsNullOrEmpty(id))
			{
				if(id.Contains(_ctrlID_DrawerTransactionsTab))
				{
					//remove the cash column if the drawers are register types
					Grid grid = FindControl(_ctrlID_DrawerTransGridTemplate) as Grid;
					if(grid != null)
					{
						// With the Register drawer style, the column with id gcCashier is removed;
						// otherwise gcRegister is removed.
						string desiredBind = _CashieringSetup.CashDrawerStyle == CashDrawerStyle.Register 
							? "gcCashier" : "gcRegister";
						//remove the column that does not apply
						foreach(GridColumn column in grid.Columns)
						{
							if(column.ID == desiredBind)
							{
								grid.Columns.Remove(column);
								// Stops at the first match so the enumeration does not go on over
								// the collection it just changed.
								break;
							}
						}
					}

					result += LoadTransactionsForDrawer();
				}
				else if(id.Contains(_ctrlID_ControlContainer))
				{
					result += RenderQuickLinks();
				}
			}
			result += base.InitialLoad(id);

			return result;
		}

		/// <summary>
		/// Registers the components that the lazy properties fetch, building both drawer
		/// collections from the same moniker under separate ids. Then stores a fresh tree manager
		/// rooted at "Root", plus empty page, swap-control and tab values.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;

			result += base.SetDefaultValues();

			//Populate the Component List
			CompList.Add(_monCashieringSetup, _sCashieringSetup);
			CompList.Add(ServerApplication.NewComponent<ICashDrawer>(CurrentUser), _sCashDrawer);
			CompList.Add(_monCashDrawerCollection, _sCashDrawersByGroup);
			CompList.Add(_monCashDrawerCollection, _sAvailableCashDrawers);

			_TreeViewManager = new TreeViewManager(_ctrlID_Tree, "Root");
			_CurrentPage = string.Empty;
			_CurrentSwapControl = string.Empty;
			_CurrentTab = string.Empty;

			return result;
		}

		/// <summary>
		/// Opens the drawer modify applet for the loaded drawer, with the panel redraw as its
		/// callback.
		/// </summary>
		public Result OnDrawerInfoviewerClicked()
		{
			Result result = Result.Success;
			result = CallChildApplet("Welririx.Cashiering.CashDrawerModifyViewerApplet",
									 new EventDelegate(DrawerActionCallBack), _CashDrawer.CashDrawerKey);
			return result;
		}

		/// <summary>
		/// Tree selection handler; the panel is rebuilt from whichever node is now selected.
		/// </summary>
		public Result OnSelectNode()
		{
			Result result = Result.Success;
			result += UpdateInformationPanel();
			return result;
		}

		/// <summary>
		/// args[0] is a tab id, and the text after its last underscore becomes the current tab:
		/// "x_CashTransactions" gives "CashTransactions". An id with no underscore is used whole,
		/// since LastIndexOf returns -1 and the substring starts at 0. The tab is then filled with
		/// the transactions control.
		/// </summary>
		public Result OnTabFill(params object[] args)
		{
			Result result = Result.Success;
			_CurrentTab = args[0].ToString().Substring(args[0].ToString().LastIndexOf("_") + 1);
			result += base.FillTab(VContext.SourceID, args[0].ToString(), PagePath + _page_TransForDrawer);
			return result;
		}

		/// <summary>
		/// Records the tab the same way as OnTabFill, without filling it.
		/// </summary>
		public Result OnTabSelect(params object[] args)
		{
			Result result = Result.Success;
			_CurrentTab = args[0].ToString().Substring(args[0].ToString().LastIndexOf("_") + 1);
			return result;
		}
		
		/// <summary>
		/// Does nothing when the grid is not found or no tab has been recorded.
		/// </summary>
		private Result LoadTransactionsForDrawer()
		{
			Result result = Result.Success;
			
			//Get the grid and set the contained attributes
			Grid grid = FindControl(_ctrlID_DrawerTransGridTemplate) as Grid;
			if(grid != null)
			{
				if(!string.IsNullOrEmpty(_CurrentTab))
				{
					// The tender column is kept only on the all-transactions tab.
					if(_CurrentTab != _tab_All)
					{
						if(grid.Columns["gcTender"] != null)
						{
							grid.Columns.Remove(grid.Columns["gcTender"]);
						}
					}

					// For CashTransactions, the grid becomes grdCashTransactions bound to
					// CashDrawer.CashTransactions, so each tab's grid gets its own id and list.
					grid.ID = string.Format("grd{0}", _CurrentTab);
					grid.Bind = string.Format("CashDrawer.{0}", _CurrentTab);

					UpdateGridTotals(grid);
				}
			}

			return result;
		}

		/// <summary>
		/// Titles the grid with the drawer balance for the current tab, using the "C" currency
		/// format of the current culture. A tab not listed here leaves the title unchanged.
		/// </summary>
		private void UpdateGridTotals(Grid grid)
		{
			switch(_CurrentTab)
			{
				case _tab_All:
					grid.Title = string.Format("Total Amount: {0}", _CashDrawer.TotalBalance.ToString("C"));
					break;
				case _tab_Cash:
					grid.Title = string.Format("Total Amount: {0}", _CashDrawer.CashBalance.ToString("C"));
					break;
				case _tab_Check:
					grid.Title = string.Format("Total Amount: {0}", _CashDrawer.CheckBalance.ToString("C"));
					break;
				case _tab_Credit:
					grid.Title = string.Format("Total Amount: {0}", _CashDrawer.CreditBalance.ToString("C"));
					break;
				case _tab_Debit:
					grid.Title = string.Format("Total Amount: {0}", _CashDrawer.DebitBalance.ToString("C"));
					break;
				case _tab_Escrow:
					grid.Title = string.Format("Total Amount: {0}", _CashDrawer.EscrowBalance.ToString("C"));
					break;
				case _tab_Misc:
					grid.Title = string.Format("Total Amount: {0}", _CashDrawer.MiscBalance.ToString("C"));
					break;
			}
		}

		/// <summary>
		/// Refreshes without a date string, passing an empty one on to the tree action.
		/// </summary>
		public Result OnRefreshMonitorCashiering()
		{
			return OnRefreshMonitorCashiering(string.Empty);
		}

		/// <summary>
		/// Drawers are loaded first so the tree action builds from the fresh collection. The detail
		/// panel then returns to the all-drawers view.
		/// </summary>
		public Result OnRefreshMonitorCashiering(string displayDateString)
		{
			Result result = Result.Success;

			//Load the cash drawers
			result += LoadAvailableCashDrawers();

			//Delegate the tree view actions to the manager
			result += _TreeViewManager.InvokeTreeAction(this, 
				new UpdateCashDrawersTree(_AvailableCashDrawers), displayDateString);

			//Update the All drawers view
			result += UpdateAllDrawersView();

			return result;
		}

		private Result LoadAvailableCashDrawers()
		{
			Result result = Result.Success;
			result += _AvailableCashDrawers.LoadDrawersToMonitor(string.Empty, GetSelectedDrawerStatuses());
			return result;
		}

		/// <summary>
		/// Null, empty or Non Closed give Idle, Open, NoDrawer and Problem. Any other value is
		/// parsed case-insensitively as a single status, and text that names no status makes
		/// Enum.Parse throw.
		/// </summary>
		private CashDrawerStatus[] GetSelectedDrawerStatuses()
		{
			object statusVal = GetControlValContaining(_ctrlID_StatusDropDownBox);
			if (statusVal == null || string.IsNullOrEmpty(statusVal.ToString()) || statusVal.ToString() == "Non Closed")
				return new CashDrawerStatus[] {CashDrawerStatus.Idle, CashDrawerStatus.Open, CashDrawerStatus.NoDrawer, CashDrawerStatus.Problem};
			else
				return new CashDrawerStatus[] {((CashDrawerStatus)Enum.Parse(typeof(CashDrawerStatus), statusVal.ToString(), true))};
		}

		/// <summary>
		/// Finds a selected node that still exists in the tree's node table and shows the view for
		/// it.
		/// </summary>
		private Result UpdateInformationPanel()
		{
			Result result = Result.Success;

			//Get the last selected node id (should be only 1)
			string nodeId;
			// Each pass takes the first selected id. An id missing from NodeHeirarchy is removed
			// from the stored selection and the next one is tried, until the selection is empty,
			// the root comes up or a known node is found.
			while (true)
			{
				nodeId = _TreeViewManager.GetSelectedNodeId(this);

				//The first node id should always be the root
				if (string.IsNullOrEmpty(nodeId) || nodeId == _TreeViewManager.TreeInformation.RootNodeId
				    || _TreeViewManager.TreeInformation.NodeHeirarchy[nodeId] != null)
				{
					break;
				}

				TreeSelectionState selectionState =
					VContext.ControlValues[_treeViewManager.TreeInformation.TreeControlId] as TreeSelectionState;
				selectionState.SelectedNodeIds.Remove(nodeId);
			}

			// No selection, or the root, shows the all-drawers view.
			if (string.IsNullOrEmpty(nodeId) || nodeId == _TreeViewManager.TreeInformation.RootNodeId)
			{
				result += UpdateAllDrawersView();
				return result;
			}

			NodeInfo nodeInfo = _TreeViewManager.TreeInformation.NodeHeirarchy[nodeId] as NodeInfo;
			// RG nodes show a register group and CD nodes a single drawer, both by the node's
			// ObjectKey; other designators leave the panel as it is.
			if(nodeInfo.NodeDesignator == "RG")
			{
				result += UpdateRegisterGroupView(nodeInfo.ObjectKey);
			}
			else if(nodeInfo.NodeDesignator == "CD")
			{
				result += UpdateCashDrawerView(nodeInfo.ObjectKey);
			}

			return result;
		}

		/// <summary>
		/// Records the all-drawers control as current and swaps it into the detail container; the
		/// returned swap command is not used further.
		/// </summary>
		private Result UpdateAllDrawersView()
		{
			Result result = Result.Success;
			_CurrentSwapControl = _page_AllCashDrawersView;
			CmdSwapView swapCmd;
			result += SwapView(_ctrlID_ControlContainer, PagePath + _CurrentSwapControl, out swapCmd);

			return result;
		}

		/// <summary>
		/// Loads the register group by key. Only when that succeeds and the setup reports loaded
		/// does it load the group's drawers with the current status filter and swap in the group
		/// view; otherwise the panel stays as it was.
		/// </summary>
		private Result UpdateRegisterGroupView(int registerGroupKey)
		{
			Result result = Result.Success;

			//Load the complete register group setup
			IRegisterGroupSetup regGroupSetup = ServerApplication.NewComponent<IRegisterGroupSetup>();
			regGroupSetup.RegisterGroupSetupKey = registerGroupKey;
			result += regGroupSetup.LoadByKey();

			//Make sure the load succeeded
			if (result.IsSuccess && regGroupSetup.IsLoaded)
			{
				//Load the cash drawers into the preloaded collection
				result += _CashDrawersByGroup.LoadDrawersToMonitor(regGroupSetup.RegisterGroup, GetSelectedDrawerStatuses());

				//Show the group view in the swap area
				_CurrentSwapControl = _page_GroupCashDrawersView;
				CmdSwapView swapCmd;
				result += SwapView(_ctrlID_ControlContainer, PagePath + _CurrentSwapControl, out swapCmd);
			}
			
			return result;
		}

		/// <summary>
		/// The swap-control value is set before the swap so RenderQuickLinks, which checks it,
		/// builds links for this drawer. The drawer is loaded by key into the shared component
		/// first.
		/// </summary>
		private Result UpdateCashDrawerView(int cashDrawerKey)
		{
			Result result = Result.Success;
			_CurrentSwapControl = _page_CashDrawerView;
				
			//Load the Cash Drawer with the info provided
			_CashDrawer.CashDrawerKey = cashDrawerKey;

			result += _CashDrawer.LoadByKey();

			//Show the cash drawer view in the swap area
			CmdSwapView swapCmd;
			result += SwapView(_ctrlID_ControlContainer, PagePath + _CurrentSwapControl, out swapCmd);

			return result;
		}
	}
}
