namespace Welririx.Cashiering
{
    #region Using Directives

    using System;
    using System.Collections.Specialized;
    using Welririx.Core;
    using Welririx.Core.AccessControl;
    using Welririx.Core.Business;
    using Welririx.Core.Data;

    using Welririx.UI;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;

    using Unit = System.Web.UI.WebControls.Unit;

    #endregion

    public class MonitorCashieringMyWelririxApplet 
        : VisualApplet
        , IToDoList
    {
        #region Resources
        /// <summary>
        /// Gets the current grid state ID.
        /// </summary>
        public string CurrentGridID
        {
            get
            {
                if (GetStateValue(_sCurrentGridID) == null)
                {
                    return string.Empty;
                }
                else
                {
                    return GetStateValue(_sCurrentGridID).ToString();
                }
            }
            set { SaveStateValue(_sCurrentGridID, value); }
        }

        /// <summary>
        /// Clean up state settings when we move between
        /// applets. The state settings are stored in the
        /// session, which is limited in size (4MB). Leaving
        /// this data in the state can cause a memory overflow.
        /// </summary>
        /// <remarks>The values are removed one by one here, because
        /// StateService.Remove clears out the whole state service as
        /// well as the control value store.</remarks>
        protected override void CleanUpStateSettings()
        {
            if (CurrentGridID != string.Empty)
            {
                ClearStateValue(_sCurrentGridID);
            }

            base.CleanUpStateSettings();
        }

        #endregion

        #region Constants

        /// <summary>
        /// To do list grid control.
        /// </summary>
        private const string _ctrl_GridID = "grdMonitorCashiering";

        /// <summary>
        ///   Monitor Cashiering child MonitorApplet applet
        /// </summary>
        private const string _mon_MonitorCashieringApplet = "Welririx.Cashiering.MonitorCashieringApplet";

        /// <summary>
        ///   CashDrawerDepositApplet child applet
        /// </summary>
        private const string _mon_CashDrawerDepositApplet = "Welririx.Cashiering.CashDrawerDepositApplet";


        /// <summary>
        ///   CashDrawerModifyViewerApplet child applet
        /// </summary>
        private const string _mon_CashDrawerModifyViewerApplet = "Welririx.Cashiering.CashDrawerModifyViewerApplet";

        /// <summary>
        /// RegisterInfoViewerApplet child applet
        /// </summary>
        private const string _mon_RegisterInfoViewerApplet = "Welririx.Cashiering.RegisterInfoViewerApplet";

        #endregion

        #region  IStateService Constants

        /// <summary>
        /// Holds the current selected grid state ID.
        /// </summary>
        private const string _sCurrentGridID = "CurrentGridID";

        #endregion

        #region IToDoList Members

        #region PopulateToDoListActionCommands

        /// <summary>
        /// Allows the applet to add commands to the toDoList control
        /// NOTE* this method does NOTHING to populate the list of
        /// action commands for the port for user entries. That
        /// functionality is done OUTSIDE of the TODOList
        /// </summary>
        /// <param name="commands"></param>
        /// <returns></returns>
        public Result PopulateToDoListActionCommands(MenuCommandCollection commands)
        {
            Result processResult = Result.Success;

            // The second argument names the handler method invoked by name; renaming
            // OnMonitorCashieringClicked or OnDrawerDepositClicked without updating these strings
            // breaks the menu commands.
            commands.Add(new MenuCommand("Open Monitor Cashiering", "OnMonitorCashieringClicked"));
            commands.Add(new MenuCommand("Drawer Deposit", "OnDrawerDepositClicked"));

            return processResult;
        }

        #endregion PopulateToDoListActionCommands

        #region UpdateToDoListGrid

        /// <summary>
        /// If this "IToDoList" is designed to update the grid each time
        /// it is called in, then this method will do it.
        /// </summary>
        public Result UpdateToDoListGrid(string gridId, GridState gstate,
                IAccessUser user, StringDictionary parameters)
        {
            Result processResult = Result.Success;


            return processResult;
        }

        #endregion UpdateToDoListGrid

        #region InitializeToDoListGrid

        /// <summary>
        /// If an applet implements IToDoList then it will be called back at this
        /// function when the To Do List is initializing the grid. For the other either
        /// an error message is produce or it pasts the call onto the application.
        /// </summary>
        /// <param name="grid"></param>
        /// <returns></returns>
        public Result InitializeToDoListGrid(Grid grid, IAccessUser user, StringDictionary parameters)
        {
            Result processResult = Result.Success;

            this.CurrentGridID = grid.ID;

            ICashDrawerCollection drawers;
            drawers = ServerApplication.NewComponent<ICashDrawerCollection>(user);

            // The transaction collection is created but never loaded or bound; the grid shows only
            // the drawers.
            IRegisterTransactionCollection pendingTransactions;
            pendingTransactions = ServerApplication.NewComponent<IRegisterTransactionCollection>(user);

            // Uses the same drawer status set as the pending transactions list, so both panels
            // cover the same drawers.
            processResult += drawers.LoadDrawersToMonitor(string.Empty,
                  CashDrawerStatus.New, CashDrawerStatus.Inprocess,
                  CashDrawerStatus.Available, CashDrawerStatus.Pending);

            // The drawer collection is bound directly, so each grid row is one monitored drawer.
            BuildMyWelririxGrid(grid, (ComponentCollection)drawers);

            return processResult;
        }

        #endregion InitializeToDoListGrid

        #region BuildMyWelririxGrid

        /// <summary>
        /// Build My Welririx To Do list.
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="bindingCollection"></param>
        private void BuildMyWelririxGrid(Grid grid, ComponentCollection bindingCollection)
        {
            GridColumn newCol;

            grid.CollectionData = bindingCollection;
            grid.MultiSelect = false;

            newCol = new GridColumn("gcIsOver", "Over Limit?", "CashDrawer.IsOverIconPath");
            newCol.Width = Unit.Pixel(50);
            grid.Columns.Add(newCol);

            // Shown as currency with two decimal places; for example, a balance of 1234.5 displays
            // with two decimals as 1,234.50 in the currency format.
            newCol = new GridColumn("gcTotalCash", "Total Cash", "CashDrawer.TotalBalance");
            newCol.Format = EditBox.TextFormats.Currency;
            newCol.DecimalPlaces = 2;
            newCol.Width = Unit.Pixel(80);
            grid.Columns.Add(newCol);

            // The drawer key is both the zoom column and the key column, so SelectedKey in the
            // deposit and zoom handlers is the cash drawer key.
            newCol = new GridColumn("gcCashDrawerKey", "Drawer #", "CashDrawer.CashDrawerKey");
            newCol.ZoomColumn = "gcCashDrawerKey";
            newCol.ZoomRule = "ZoomToDoListGrid";
            newCol.Width = Unit.Pixel(80);
            grid.Columns.Add(newCol);
            // KeyColumn is set after the column is added, so the name it refers to already exists
            // in the grid.
            grid.KeyColumn = "gcCashDrawerKey";

            newCol = new GridColumn("gcRegisterGroup", "Register Group", "CashDrawer.CurrentRegisterGroup");
            newCol.Width = Unit.Pixel(120);
            grid.Columns.Add(newCol);

            // The register key is always hidden and is carried only as row data; it is not the
            // grid's key column.
            newCol = new GridColumn("gcCashRegisterKey", "REGKEY", "CashDrawer.CashRegister.CashRegisterKey");
            newCol.HideAlways = true;
            grid.Columns.Add(newCol);

            newCol = new GridColumn("gcCashRegister", "Register", "CashDrawer.CashRegister.RegisterID");
            newCol.Width = Unit.Pixel(120);
            grid.Columns.Add(newCol);

            newCol = new GridColumn("gcCashier", "Cashier", "CashDrawer.Cashier.Name");
            newCol.Width = Unit.Pixel(120);
            grid.Columns.Add(newCol);

            newCol = new GridColumn("gcStatus", "Status", "CashDrawer.DrawerStatus");
            // The Status data type controls how the drawer status is rendered in this column.
            newCol.DataType = Welririx.UI.Web.Controls.DataType.Status;
            grid.Columns.Add(newCol);
        }

        #endregion BuildMyWelririxGrid

        #region OnValidate

        /// <summary>
        /// OnValidate in the generic ToDoList applet. This stub
        /// always returns ok/success.
        /// </summary>
        /// <returns></returns>
        public Result OnValidate()
        {
            Result processResult = Result.Success;

            return processResult;
        }

        #endregion OnValidate

        #endregion

        #region OnDrawerDepositClicked

        /// <summary>
        /// Perform cash drawer deposit.
        /// </summary>
        /// <returns></returns>
        public Result OnDrawerDepositClicked()
        {
            Result processResult = Result.Success;

            // The GridState comes from the grid ID stored at initialization; if it was never
            // stored, the lookup yields null and the next line fails.
            GridState gridState = GetControlValContaining(CurrentGridID) as GridState;

            object keyValue = gridState.SelectedKey;
            // Unlike the zoom handler, a missing selection returns a failing result with a message
            // instead of doing nothing.
            if (keyValue != null)
            {
                // The selected drawer key is passed as an int to the deposit applet.
                processResult += this.CallChildApplet(
                    _mon_CashDrawerDepositApplet,
                    null,
                    Converter.CastToInt(keyValue));
            }
            else
            {
                // The code -1 marks this as a failure, so the combined processResult does not
                // report success.
                processResult += new Result(-1, "Must select a cash drawer to deposit funds from.");
            }

            return processResult;
        }

        #endregion OnDrawerDepositClicked

        #region ZoomToDoListGrid

        /// <summary>
        /// Zoom-to from the ToDo List to the appropriate Applet.
        /// </summary>
        public Result ZoomToDoListGrid()
        {
            Result processResult = Result.Success;

            GridState gridState = GetControlValContaining(CurrentGridID) as GridState;

            object keyValue = gridState.SelectedKey;
            // With no selection the zoom silently does nothing and returns success.
            if (keyValue != null)
            {
                // Opens the drawer's detail applet for the selected drawer key.
                processResult += this.CallChildApplet(
                    _mon_CashDrawerModifyViewerApplet,
                    null,
                    Converter.CastToInt(keyValue));
            }

            return processResult;
        }

        #endregion ZoomToDoListGrid

        #region OnMonitorCashieringClicked

        /// <summary>
        /// Launch cashiering monitor screen.
        /// </summary>
        /// <returns></returns>
        public Result OnMonitorCashieringClicked()
        {
            Result processResult = Result.Success;

            // Opens the full monitor without arguments; it does not depend on a grid selection.
            processResult += this.CallChildApplet(_mon_MonitorCashieringApplet);

            return processResult;
        }

        #endregion OnMonitorCashieringClicked
    }
}
