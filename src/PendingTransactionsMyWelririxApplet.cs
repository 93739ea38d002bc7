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

    public class PendingTransactionsMyWelririxApplet 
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
                // The state value is read twice; a missing value maps to an empty string so that
                // callers can compare against string.Empty instead of testing for null.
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
            // Only a grid ID that was actually stored is cleared; the base class then removes its
            // own settings.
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
        private const string _ctrl_GridID = "grdPendingTransactions";

        /// <summary>
        /// RegTransactionViewerApplet child applet
        /// </summary>
        private const string _mon_RegTransactionViewerApplet = "Welririx.Cashiering.RegTransactionViewerApplet";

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
            // No action commands are added for this list.
            Result processResult = Result.Success;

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

            // Store the id of the to do list grid. It can be used
            // for the zoom-to rule to test.
            this.CurrentGridID = grid.ID;

            ICashDrawerCollection drawers;
            drawers = ServerApplication.NewComponent<ICashDrawerCollection>(user);

            IRegisterTransactionCollection pendingTransactions;
            pendingTransactions = ServerApplication.NewComponent<IRegisterTransactionCollection>(user);

            // Only drawers in the New, In process, Available or Pending states are monitored; the
            // empty first argument is passed as it stands.
            processResult += drawers.LoadDrawersToMonitor(string.Empty,
                CashDrawerStatus.New, CashDrawerStatus.Inprocess,
                CashDrawerStatus.Available, CashDrawerStatus.Pending);

            // With no monitored drawers the transaction query is never run, so the grid is bound
            // to an empty collection rather than to every pending transaction.
            if (drawers.Count > 0)
            {
                // The filter built here reads as (Status = P OR Status = S) AND (drawer key = k1
                // OR drawer key = k2 ...). Each nested collection is joined with OR inside, and
                // the two nests are combined at the top level of operativeWhere.
                DBOperativeCollection operativeWhere, drawerKeyOperatives, statusOperatives;
                operativeWhere = new DBOperativeCollection();
                drawerKeyOperatives = new DBOperativeCollection();
                statusOperatives = new DBOperativeCollection();

                // Two status tests go into one nest so that a transaction matches either status;
                // adding them to operativeWhere directly would require both at once.
                statusOperatives.Add(new IDOperativeByCommonID("Cashiering",
                        "RegisterTransaction.Status", ComparisonOperator.EqualTo, "P"));

                statusOperatives.Add(new IDOperativeByCommonID("Cashiering",
                        "RegisterTransaction.Status", ComparisonOperator.EqualTo, "S"));

                operativeWhere.Add(new IDOpNestCollection(statusOperatives, Concatinator.Or));

                // One equality test per monitored drawer; for three drawers with keys 4, 9 and 12
                // the drawer nest becomes key = 4 OR key = 9 OR key = 12.
                foreach (ICashDrawerBase cashDrawer in drawers)
                {
                    drawerKeyOperatives.Add(new IDOperativeByCommonID("Cashiering",
                        "RegisterTransaction.CashDrawer.CashDrawerKey", ComparisonOperator.EqualTo, cashDrawer.CashDrawerKey));
                }

                operativeWhere.Add(new IDOpNestCollection(drawerKeyOperatives, Concatinator.Or));

                processResult += pendingTransactions.Load(operativeWhere);
            }

            // The grid is bound even when nothing was loaded, so the column layout is always built
            // and an empty list shows as an empty grid.
            BuildMyWelririxGrid(grid, (ComponentCollection)pendingTransactions);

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


            // This column is both the key column and the zoom column, so the selected key passed
            // to the zoom rule is the register transaction number.
            newCol = new GridColumn("gcRegTranno", "Register Tran #", "RegisterTransaction.RegisterTransactionNumber");
            newCol.ZoomColumn = "gcRegTranno";
            newCol.ZoomRule = "ZoomToDoListGrid";
            newCol.Width = Unit.Pixel(80);

            grid.Columns.Add(newCol);
            // KeyColumn must name a column already added, and it supplies GridState.SelectedKey in
            // ZoomToDoListGrid.
            grid.KeyColumn = "gcRegTranno";


            newCol = new GridColumn("gcStatus", "Status", "RegisterTransaction.Status");
            newCol.Width = Unit.Pixel(80);
            grid.Columns.Add(newCol);



            newCol = new GridColumn("gcCashDrawerKey", "Drawer #", "RegisterTransaction.CashDrawer.CashDrawerKey");
            newCol.Width = Unit.Pixel(80);
            grid.Columns.Add(newCol);

            newCol = new GridColumn("gcRegisterGroup", "Register Group", "RegisterTransaction.CashRegister.RegisterGroupSetupKey.RegisterGroup");
            newCol.Width = Unit.Pixel(120);
            grid.Columns.Add(newCol);

            newCol = new GridColumn("gcCashier", "Cashier", "RegisterTransaction.Cashier.Name");
            newCol.Width = Unit.Pixel(120);
            grid.Columns.Add(newCol);

            newCol = new GridColumn("gcCashRegister", "Register ID", "RegisterTransaction.CashRegister.RegisterID");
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

        #region ZoomToDoListGrid

        /// <summary>
        /// Zoom-to from the ToDo List to the appropriate Applet.
        /// </summary>
        public Result ZoomToDoListGrid()
        {
            Result processResult = Result.Success;

            // The GridState is found by the grid ID stored during initialization. If the grid was
            // never initialized or the state was cleared, the lookup yields null and the next line
            // fails.
            GridState gridState = GetControlValContaining(CurrentGridID) as GridState;

            object keyValue = gridState.SelectedKey;
            // If no row is selected, nothing is opened and the result stays at success.
            if (keyValue != null)
            {
                // The selected key must convert to an int, since it is passed as the transaction
                // key to the viewer applet.
                processResult += this.CallChildApplet(
                    _mon_RegTransactionViewerApplet,
                    null,
                    Converter.CastToInt(keyValue));
            }

            return processResult;
        }

        #endregion ZoomToDoListGrid

        #endregion

        #region OnVoidTransactionClicked

        /// <summary>
        /// Void transaction. Shows a message that it is not available here.
        /// </summary>
        /// <returns></returns>
        public Result OnVoidTransactionClicked()
        {
            Result processResult = Result.Success;

            GridState gridState = GetControlValContaining(CurrentGridID) as GridState;

            // The grid state is read but not used; the handler only shows a message box.
            processResult += OpenMessageBox("Void Transaction is NOT yet implemented here.");

            return processResult;
        }

        #endregion OnVoidTransactionClicked

    }
}
