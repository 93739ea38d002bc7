/*
 * These tests drive two to-do list applets through a Session, which loads the sample data into a
 * fresh host, optionally rewritten by text-replacement pairs, then feeds it command lines and
 * compares the joined printed output. Each test builds its own Session, so state carries only
 * across calls within one test. A grid selection made with "set" must come before the rules that
 * act on the selected row.
 */
namespace Welririx.Cashiering.Tests
{
    using Xunit;

    public class ToDoListTests
    {
        private const string OpenMonitored = "open Welririx.Cashiering.MonitorCashieringMyWelririxApplet";
        private const string OpenPending = "open Welririx.Cashiering.PendingTransactionsMyWelririxApplet";

        [Fact]
        public void TheMonitoredDrawersListShowsItsCommandsAndTheNewInprocessAvailableAndPendingDrawers()
        {
            // Commands print before the grid, and the header lists the columns in display order.
            // Of these rows, only drawer 17's row carries a value, "error", in the first column.
            Assert.Equal(
                "command Open Monitor Cashiering -> OnMonitorCashieringClicked\n" +
                "command Drawer Deposit -> OnDrawerDepositClicked\n" +
                "grid grdToDoList \"\": Over Limit? | Total Cash | Drawer # | Register Group | Register | Cashier | Status\n" +
                "   | $1,057.50 | 15 | Front Counter | REG-03 | Raj Patel | Pending\n" +
                "   | $0.00 | 16 | Front Counter | REG-04 | Mia Ortiz | New\n" +
                "  error | $60.00 | 17 | Drive Up | REG-05 | Ann Lee | Available\n" +
                "   | $0.00 | 18 | Drive Up | REG-05 | Raj Patel | Inprocess",
                new Session().Run(OpenMonitored));
        }

        [Fact]
        public void TheMonitoredDrawersCommandsAndZoomOpenTheirApplets()
        {
            Session session = new Session();
            session.Run(OpenMonitored);

            // With no row selected, deposit fails with a message and zoom prints nothing. After
            // drawer 17 is selected, both rules open child applets keyed by that drawer number.
            Assert.Equal("failed: Must select a cash drawer to deposit funds from.", session.Run("rule OnDrawerDepositClicked"));
            Assert.Equal(string.Empty, session.Run("rule ZoomToDoListGrid"));
            session.Run("set grdToDoList 17");
            Assert.Equal("child applet Welririx.Cashiering.CashDrawerDepositApplet(17)", session.Run("rule OnDrawerDepositClicked"));
            Assert.Equal("child applet Welririx.Cashiering.CashDrawerModifyViewerApplet(17)", session.Run("rule ZoomToDoListGrid"));

            // Opening the monitor applet prints the child line, its tab title and its own listing.
            // "return" goes back to the parent, and "show" then prints the to-do grid again.
            string monitor = session.Run("rule OnMonitorCashieringClicked");
            Assert.StartsWith("child applet Welririx.Cashiering.MonitorCashieringApplet()\ntab title of MonitorCashieringApplet: Monitor Cashiering\n", monitor);
            Assert.Contains("CD_11 \"11 - REG-03\" [error]", monitor);
            Assert.Equal("returned from Welririx.Cashiering.MonitorCashieringApplet", session.Run("return"));
            Assert.StartsWith("grid grdToDoList", session.Run("show"));
        }

        [Fact]
        public void ThePendingListShowsPendingAndSuspendedTransactionsOfMonitoredDrawers()
        {
            Session session = new Session();

            // 508 is complete; 510 and 511 are on drawers that are not monitored (Problem, Closed).
            Assert.Equal(
                "grid grdToDoList \"\": Register Tran # | Status | Drawer # | Register Group | Cashier | Register ID\n" +
                "  506 | P | 15 | Front Counter | Raj Patel | REG-03\n" +
                "  507 | S | 15 | Front Counter | Raj Patel | REG-03\n" +
                "  509 | S | 17 | Drive Up | Ann Lee | REG-05",
                session.Run(OpenPending));
            Assert.Equal(string.Empty, session.Run("rule ZoomToDoListGrid"));
            // Run takes several lines at once. Here "set" contributes no output, so the result is
            // only the zoom's child applet line.
            Assert.Equal("child applet Welririx.Cashiering.RegTransactionViewerApplet(507)", session.Run("set grdToDoList 507", "rule ZoomToDoListGrid"));
            Assert.Equal("message: Void Transaction is NOT yet implemented here.", session.Run("rule OnVoidTransactionClicked"));
        }

        [Fact]
        public void ThePendingListIsEmptyWhenNoDrawerIsMonitored()
        {
            // The arguments are replacement pairs, and each replaces every quoted occurrence. The
            // four statuses seen in the monitored list all become "Closed", so no drawer is
            // monitored and only the grid header prints.
            Session session = new Session("\"Pending\"", "\"Closed\"", "\"New\"", "\"Closed\"", "\"Available\"", "\"Closed\"", "\"Inprocess\"", "\"Closed\"");

            Assert.Equal("grid grdToDoList \"\": Register Tran # | Status | Drawer # | Register Group | Cashier | Register ID", session.Run(OpenPending));
        }
    }
}
