/*
 * Drives the Monitor Cashiering screen through a Session of text commands and compares the text
 * that comes back, then checks the drawer rules those screens rest on by calling components
 * directly. Session.Run takes one or more commands and returns what they produced as one string.
 * Tests that call components still create a Session first and discard it. Components attach the
 * very row dictionaries held in ServerApplication's static tables, so a status written through one
 * drawer object is seen by any drawer loaded later in the same process.
 */
namespace Welririx.Cashiering.Tests
{
    using System.Linq;
    using Welririx.Core;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Xunit;

    public class MonitorCashieringTests
    {
        /// <summary>
        /// The command that opens the screen: "open" followed by the applet's full class name.
        /// </summary>
        private const string Open = "open Welririx.Cashiering.MonitorCashieringApplet";

        #region Jobs, through the host

        [Fact]
        public void OpeningShowsTheTreeOfNonClosedDrawersAndAllDrawers()
        {
            Session session = new Session();
            string opened = session.Run(Open);

            Assert.Contains("tab title of MonitorCashieringApplet: Monitor Cashiering", opened);
            // A node is written as id, quoted text, icon in brackets, an optional message in
            // parentheses and its children in braces, separated by semicolons. Drawer 11 carries
            // the error icon because its cash balance is over its maximum, as the balance test
            // below checks.
            Assert.Contains("add node to trMonitorCashiering under Root: RG_2 \"Front Counter\" [folder] { CD_11 \"11 - REG-03\" [error] (Cash drawer has exceeded maximum cash limit.); CD_12 \"12 - REG-04\" [page] }", opened);
            // Drawer 14's register is in group 1, so it is filed under its default group, 3.
            Assert.Contains("RG_3 \"Drive Up\" [folder] { CD_13 \"13 - REG-05\" [page]; CD_14 \"14 - REG-06\" [page] }", opened);
            // Only the prefix is compared, because the time that follows comes from DateTime.Now.
            Assert.Contains("text of Root in trMonitorCashiering: Drawers (as of ", opened);
            // The path keeps its leading slash because LoadInto cuts off only PagePath, whose
            // trailing separators were trimmed.
            Assert.EndsWith("load /Pages/AllCashDrawersView.ascx into uccDetailInfo", opened);
            // Each total is the sum of the drawer's transactions over all tenders; for drawer 11,
            // 420.00 + 120.00 + 75.25 + 310.00 = $925.25. Drawer 14 has no cashier, so that cell
            // is empty.
            Assert.Equal(
                "drop-down ddbDrawerStatus: Non Closed | New | Available | Idle | Open | Inprocess | Pending | NoDrawer | Problem\n" +
                "grid grdAllCashDrawers \"All Cash Drawers\": Drawer # | Register Group | Register | Cashier | Status | Total\n" +
                "  11 | Front Counter | REG-03 | Ann Lee | Open | $925.25\n" +
                "  12 | Front Counter | REG-04 | Raj Patel | Idle | $80.00\n" +
                "  13 | Drive Up | REG-05 | Mia Ortiz | Problem | $25.00\n" +
                "  14 | Drive Up | REG-06 |  | NoDrawer | $0.00",
                session.Run("show"));
        }

        [Fact]
        public void RefreshRebuildsTheTreeWithTheChosenStatus()
        {
            Session session = new Session();
            session.Run(Open, "set ddbDrawerStatus Pending");

            // The second word is the rule to invoke and the third the id of the control that
            // raised it.
            string refreshed = session.Run("rule OnRefreshMonitorCashiering btnRefresh");

            // The old group nodes are deleted before anything is added back.
            Assert.StartsWith("delete node RG_", refreshed);
            Assert.Contains("delete node RG_3", refreshed);
            // Only drawer 15 is Pending, so Front Counter comes back with that one drawer, and the
            // next line already sets Root's icon: no Drive Up group is added back.
            Assert.Contains("RG_2 \"Front Counter\" [folder] { CD_15 \"15 - REG-03\" [page] }\nicon of Root", refreshed);
            Assert.DoesNotContain("CD_11", refreshed);
        }

        [Fact]
        public void SelectingANodeShowsItsView()
        {
            Session session = new Session();
            session.Run(Open);

            // Choosing a group node loads the group view, and its grid lists only that group's
            // drawers.
            Assert.Equal("load /Pages/GroupCashDrawersView.ascx into uccDetailInfo",
                session.Run("set trMonitorCashiering RG_3", "rule OnSelectNode trMonitorCashiering"));
            string group = session.Run("show");
            Assert.Contains("  13 | Drive Up", group);
            Assert.Contains("  14 | Drive Up", group);
            Assert.DoesNotContain("  11 |", group);

            // Choosing Root goes back to the view of all drawers.
            Assert.Equal("load /Pages/AllCashDrawersView.ascx into uccDetailInfo",
                session.Run("set trMonitorCashiering Root", "rule OnSelectNode trMonitorCashiering"));

            // CD_15 is not in the tree under the default filter, so it is dropped for CD_12.
            session.Run("set trMonitorCashiering CD_15,CD_12", "rule OnSelectNode trMonitorCashiering");
            // The label shows the chosen drawer's key and names the rule its link raises.
            Assert.Contains("label lblCashDrawerKey: 12 -> OnDrawerInfoviewerClicked", session.Run("show"));
        }

        [Fact]
        public void TheDrawerPanelOffersTheActionsOfTheDrawersState()
        {
            Session session = new Session();
            session.Run(Open, "set ddbDrawerStatus Pending", "rule OnRefreshMonitorCashiering",
                "set trMonitorCashiering CD_15", "rule OnSelectNode trMonitorCashiering");
            // The links follow the Pending actions in order, each 24px below the one before: 25,
            // 49, 73, 97.
            Assert.Contains(
                "link ttAction0 at 25px: Drawer Deposit -> OnDepositClicked\n" +
                "link ttAction1 at 49px: Adjust Drawer -> OnAdjustClicked\n" +
                "link ttAction2 at 73px: Close Drawer -> OnCloseClicked\n" +
                "link ttAction3 at 97px: Print Journal -> OnPrintJournalClicked\n", session.Run("show"));

            // Closing reloads the drawer view, which now shows the Closed status and its actions.
            Assert.Equal("load /Pages/CashDrawerView.ascx into uccDetailInfo", session.Run("rule OnCloseClicked lblAction2"));
            Assert.Contains("label lblDrawerStatus: Closed\nlink ttAction0 at 25px: Void Deposit -> OnVoidDepositClicked\nlink ttAction1", session.Run("show"));

            // Closed offers VoidDeposit and PrintJournal only, so LogOut fails with a message and
            // the status stays Closed.
            Assert.EndsWith("failed: Cash drawer 15 is Closed, which does not allow LogOut.", session.Run("rule OnLogOutClicked lblAction0"));
            Assert.Contains("label lblDrawerStatus: Closed", session.Run("show"));

            // The drawer key is passed to the child applet, and a callback is registered.
            Assert.Equal("child applet Welririx.Cashiering.VoidDrawerDepositApplet(15) with callback", session.Run("rule OnVoidDepositClicked lblAction0"));
            // "return" runs that callback, which reloads the drawer view.
            Assert.Equal("returned from Welririx.Cashiering.VoidDrawerDepositApplet\nload /Pages/CashDrawerView.ascx into uccDetailInfo", session.Run("return"));
            // With no callback and no arguments, the output has empty parentheses and no "with
            // callback".
            Assert.Equal("child applet Welririx.Cashiering.CashRegisterApplet()", session.Run("rule OnLoginCashRegister lblAction0"));
            Assert.Equal("returned from Welririx.Cashiering.CashRegisterApplet", session.Run("return"));
            Assert.Equal("message: Not yet implemented.", session.Run("rule OnPrintJournalClicked lblAction1"));
        }

        [Fact]
        public void ATabShowsTheDrawersTransactionsOfItsTender()
        {
            Session session = new Session();
            session.Run(Open, "set trMonitorCashiering CD_11", "rule OnSelectNode trMonitorCashiering");

            // A tab is filled by loading its view into the tab page whose id the rule receives.
            Assert.Equal("load /Pages/TransactionsForDrawer.ascx into tpDrawerTransactions_CashTransactions",
                session.Run("rule OnTabFill tsDrawerTransactions tpDrawerTransactions_CashTransactions"));
            session.Run("rule OnTabFill tsDrawerTransactions tpDrawerTransactions_DrawerTransactions");
            string tabs = session.Run("show");

            Assert.Contains("tab tpDrawerTransactions_DrawerTransactions\n" +
                "grid grdDrawerTransactions \"Total Amount: $925.25\": Tran # | Tender | Amount | Status | Register\n" +
                "  501 | Cash | $420.00 | C | REG-03\n  502 | Cash | $120.00 | P | REG-03\n" +
                "  503 | Check | $75.25 | C | REG-03\n  504 | Credit | $310.00 | C | REG-03\n", tabs);
            // The cash tab holds only cash transactions: 420.00 + 120.00 = $540.00. Another tab
            // follows it in the output.
            Assert.Contains("tab tpDrawerTransactions_CashTransactions\n" +
                "grid grdCashTransactions \"Total Amount: $540.00\": Tran # | Amount | Status | Register\n" +
                "  501 | $420.00 | C | REG-03\n  502 | $120.00 | P | REG-03\ntab ", tabs);
        }

        [Fact]
        public void TheCashierStyleNamesDrawersByCashierAndKeepsTheCashierColumn()
        {
            // Here the data sets the cashier drawer style instead of Register. Drawers are then
            // named by cashier, and the check grid's last column is Cashier rather than Register.
            Session session = new Session("CashDrawerStyle=\"Register\"", "CashDrawerStyle=\"CashDrawerByRegisterCashierStyle\"");

            Assert.Contains("CD_11 \"11 - Ann Lee\" [error]", session.Run(Open));
            session.Run("set trMonitorCashiering CD_11", "rule OnSelectNode trMonitorCashiering",
                "rule OnTabFill tsDrawerTransactions tpDrawerTransactions_CheckTransactions");
            Assert.Contains("grid grdCheckTransactions \"Total Amount: $75.25\": Tran # | Amount | Status | Cashier\n  503 | $75.25 | C | Ann Lee", session.Run("show"));
        }

        #endregion

        #region Rules the jobs rest on

        [Theory]
        [InlineData(CashDrawerStatus.None, "")]
        [InlineData(CashDrawerStatus.New, "CountIn PrintJournal")]
        [InlineData(CashDrawerStatus.Available, "Login CountOut AdjustDrawer PrintJournal")]
        [InlineData(CashDrawerStatus.Idle, "Login CountOut AdjustDrawer PrintJournal")]
        [InlineData(CashDrawerStatus.Open, "LogOut AdjustDrawer PrintJournal")]
        [InlineData(CashDrawerStatus.Inprocess, "LogOut AdjustDrawer PrintJournal")]
        [InlineData(CashDrawerStatus.Pending, "Deposit AdjustDrawer CloseDrawer PrintJournal")]
        [InlineData(CashDrawerStatus.Problem, "AdjustDrawer CountOut CloseDrawer PrintJournal")]
        [InlineData(CashDrawerStatus.NoDrawer, "Login")]
        [InlineData(CashDrawerStatus.Closed, "VoidDeposit PrintJournal")]
        public void EachStatusOffersItsActions(CashDrawerStatus status, string actions)
        {
            // Actions are compared in the order they are offered, joined by single spaces; None
            // offers none, so the text is empty.
            Assert.Equal(actions, string.Join(" ", new CashDrawerState(status).AvailableActions));
        }

        [Fact]
        public void CloseAndLogOutChangeOnlyAStatusThatOffersThem()
        {
            new Session();
            ICashDrawer drawer = Load(11);

            // Drawer 11 is Open, which offers LogOut but not CloseDrawer, so Close fails and a
            // fresh load still reads Open.
            Assert.False(drawer.Close().IsSuccess);
            Assert.Equal(CashDrawerStatus.Open, Load(11).DrawerStatus);
            Assert.True(drawer.LogOut().IsSuccess);
            Assert.Equal(CashDrawerStatus.Idle, Load(11).DrawerStatus);
            // After logging out the drawer is Idle, which offers Login and not LogOut, so a second
            // LogOut fails.
            Assert.False(drawer.LogOut().IsSuccess);
        }

        [Fact]
        public void BalancesAreSummedByTenderAndTheCashBalanceIsHeldToTheMaximum()
        {
            new Session();
            ICashDrawer drawer = Load(11);

            // The total is the sum of the tender balances: 540 + 75.25 + 310 = 925.25.
            Assert.Equal(new[] { 925.25m, 540m, 75.25m, 310m, 0m, 0m, 0m },
                new[] { drawer.TotalBalance, drawer.CashBalance, drawer.CheckBalance, drawer.CreditBalance, drawer.DebitBalance, drawer.EscrowBalance, drawer.MiscBalance });
            Assert.Equal(new[] { 0m, 0m, 45.5m, 1000m, 12m }, new[] { Load(15).CashBalance, Load(15).CreditBalance, Load(15).DebitBalance, Load(15).EscrowBalance, Load(15).MiscBalance });
            Assert.True(drawer.IsOverCashAmount);
            Assert.False(Load(12).IsOverCashAmount);
            // Drawer 15 has no maximum, so even its large escrow balance is never over.
            Assert.False(Load(15).IsOverCashAmount);
        }

        [Fact]
        public void DrawersToMonitorAreFilteredByStatusAndGroup()
        {
            new Session();
            ICashDrawerCollection drawers = ServerApplication.NewComponent<ICashDrawerCollection>();

            // The group name comes first, then any number of statuses; a drawer must be in one of
            // the statuses.
            drawers.LoadDrawersToMonitor("Drive Up", CashDrawerStatus.NoDrawer, CashDrawerStatus.Inprocess, CashDrawerStatus.Open);
            Assert.Equal(new[] { 14, 18 }, Keys(drawers));
            // An empty group name matches drawers of every group.
            drawers.LoadDrawersToMonitor(string.Empty, CashDrawerStatus.Open, CashDrawerStatus.Pending);
            Assert.Equal(new[] { 11, 15 }, Keys(drawers));
            // With no statuses at all, no drawer matches and the collection is empty.
            drawers.LoadDrawersToMonitor(string.Empty);
            Assert.Empty(drawers);
        }

        [Fact]
        public void TheTreeReadsEachNodeSetFromItsOwnSelectionList()
        {
            // A bare applet is enough, because the manager reads only VContext.ControlValues,
            // whose entry under the tree's control id holds the selection.
            VisualApplet applet = new VisualApplet();
            TreeSelectionState selection = new TreeSelectionState();
            selection.UncheckedNodeIds.Add("CD_11");
            selection.UserThirdStateNodeIds.Add("RG_2");
            applet.VContext.ControlValues["trMonitorCashiering"] = selection;
            TreeViewManager manager = new TreeViewManager("trMonitorCashiering", "Root");

            // The id lists come back untyped, so they are cast to strings for the comparison.
            Assert.Equal(new[] { "CD_11" }, manager.GetUnCheckedNodeIds(applet).Cast<string>());
            Assert.Equal(new[] { "RG_2" }, manager.GetUserThirdStateNodeIds(applet).Cast<string>());
        }

        #endregion

        private static ICashDrawer Load(int key)
        {
            // NewComponent maps ICashDrawer to the CashDrawer class in the same namespace.
            ICashDrawer drawer = ServerApplication.NewComponent<ICashDrawer>();
            drawer.CashDrawerKey = key;
            // The result is ignored, so an unknown key gives an unloaded drawer rather than a
            // failure.
            drawer.LoadByKey();
            return drawer;
        }

        private static int[] Keys(ICashDrawerCollection drawers)
        {
            // Keys come out in the order of the data's rows, which the array comparisons depend
            // on.
            return drawers.Cast<ICashDrawer>().Select(drawer => drawer.CashDrawerKey).ToArray();
        }
    }
}
