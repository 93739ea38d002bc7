/*
 * Models a cash drawer as a data component: its status, register, cashier and group come from the
 * component's fields and related records. Its balances are sums of register transactions, loaded
 * afresh on each read, either all of the drawer's or those of one tender. Close and LogOut check
 * the stored status against the fixed action table in CashDrawerState before writing a new status.
 * CurrentState holds a value only after RefreshState or a status change has run.
 */
namespace Welririx.Cashiering
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Welririx.Core.Business;
    using Welririx.Core.Data;
    using Welririx.UI.Web.Controls;

    public interface ICashDrawerBase
    {
        int CashDrawerKey { get; set; }
    }

    public interface ICashDrawer : ICashDrawerBase
    {
        CashDrawerStatus DrawerStatus { get; }
        ICashRegister CashRegister { get; }
        ICashier Cashier { get; }
        IRegisterGroupSetup DefaultRegisterGroup { get; }
        bool IsOverCashAmount { get; }
        decimal TotalBalance { get; }
        decimal CashBalance { get; }
        decimal CheckBalance { get; }
        decimal CreditBalance { get; }
        decimal DebitBalance { get; }
        decimal EscrowBalance { get; }
        decimal MiscBalance { get; }
        CashDrawerState CurrentState { get; }
        void RefreshState();
        Result Close();
        Result LogOut();
        Result LoadByKey();
    }

    /// <summary>
    /// A cash drawer: its status, its register and cashier, and the balances of its register
    /// transactions by tender.
    /// </summary>
    public class CashDrawer : Component, ICashDrawer
    {
        #region Properties

        public int CashDrawerKey
        {
            get { return Key; }
            set { Key = value; }
        }

        public CashDrawerStatus DrawerStatus
        {
            get { return GetEnum<CashDrawerStatus>("DrawerStatus"); }
        }

        public ICashRegister CashRegister
        {
            get { return Related<ICashRegister>("CashRegisterKey"); }
        }

        public ICashier Cashier
        {
            get { return Related<ICashier>("CashierKey"); }
        }

        public IRegisterGroupSetup DefaultRegisterGroup
        {
            get { return Related<IRegisterGroupSetup>("DefaultRegisterGroupSetupKey"); }
        }

        /// <summary>
        /// The name of the group the tree files the drawer under: its register's group when that
        /// key is over 1, else its default group.
        /// </summary>
        public string CurrentRegisterGroup
        {
            get
            {
                // Two lookups run on each read: the register through CashRegisterKey, then the
                // register's group. Example: a group key of 4 gives that group's name, while a key
                // of 0 or 1 falls back to DefaultRegisterGroup.
                IRegisterGroupSetup registerGroup = CashRegister.RegisterGroupSetupKey;
                return (registerGroup.RegisterGroupSetupKey > 1 ? registerGroup : DefaultRegisterGroup).RegisterGroup;
            }
        }

        /// <summary>
        /// True when the drawer has a maximum cash amount and its cash balance exceeds it.
        /// </summary>
        public bool IsOverCashAmount
        {
            // An empty MaxCashAmount means no limit, and the && keeps decimal.Parse from ever
            // seeing it. The test is strict: with a limit of 500, a cash balance of exactly 500 is
            // not over but 500.01 is. Each read loads the cash transactions again.
            get { return Get("MaxCashAmount") != string.Empty && CashBalance > decimal.Parse(Get("MaxCashAmount"), CultureInfo.InvariantCulture); }
        }

        public string IsOverIconPath
        {
            get { return IsOverCashAmount ? "error" : string.Empty; }
        }

        #endregion

        #region Transactions and balances

        /// <summary>
        /// Each of these builds and loads a new collection on every read, so TotalBalance and each
        /// tender balance are separate loads. Data that changes between reads can make them
        /// disagree.
        /// </summary>
        public RegisterTransactionCollection DrawerTransactions { get { return Transactions(null); } }
        public RegisterTransactionCollection CashTransactions { get { return Transactions("Cash"); } }
        public RegisterTransactionCollection CheckTransactions { get { return Transactions("Check"); } }
        public RegisterTransactionCollection CreditTransactions { get { return Transactions("Credit"); } }
        public RegisterTransactionCollection DebitTransactions { get { return Transactions("Debit"); } }
        public RegisterTransactionCollection EscrowTransactions { get { return Transactions("Escrow"); } }
        public RegisterTransactionCollection MiscTransactions { get { return Transactions("Misc"); } }

        /// <summary>
        /// Balances add every loaded transaction whatever its Status, so pending and suspended
        /// transactions count as well as complete ones.
        /// </summary>
        public decimal TotalBalance { get { return Balance(DrawerTransactions); } }
        public decimal CashBalance { get { return Balance(CashTransactions); } }
        public decimal CheckBalance { get { return Balance(CheckTransactions); } }
        public decimal CreditBalance { get { return Balance(CreditTransactions); } }
        public decimal DebitBalance { get { return Balance(DebitTransactions); } }
        public decimal EscrowBalance { get { return Balance(EscrowTransactions); } }
        public decimal MiscBalance { get { return Balance(MiscTransactions); } }

        /// <summary>
        /// The drawer's register transactions of that tender, or of every tender when it is null.
        /// </summary>
        private RegisterTransactionCollection Transactions(string tender)
        {
            // The first condition keeps only this drawer's transactions by CashDrawerKey. A tender
            // such as "Cash" adds a condition on RegisterTransaction.Tender, while null adds none;
            // that is how DrawerTransactions gets every tender.
            DBOperativeCollection operatives = new DBOperativeCollection();
            operatives.Add(new IDOperativeByCommonID("Cashiering",
                "RegisterTransaction.CashDrawer.CashDrawerKey", ComparisonOperator.EqualTo, CashDrawerKey));
            if (tender != null)
            {
                operatives.Add(new IDOperativeByCommonID("Cashiering",
                    "RegisterTransaction.Tender", ComparisonOperator.EqualTo, tender));
            }
            RegisterTransactionCollection transactions = new RegisterTransactionCollection();
            transactions.Load(operatives);
            return transactions;
        }

        private static decimal Balance(RegisterTransactionCollection transactions)
        {
            // An empty collection gives 0. Example: amounts 20.00, 15.25 and -5.50 sum to 29.75.
            decimal balance = 0;
            foreach (IRegisterTransaction transaction in transactions)
            {
                balance += transaction.Amount;
            }
            return balance;
        }

        #endregion

        #region State

        public CashDrawerState CurrentState { get; private set; }

        public void RefreshState()
        {
            CurrentState = new CashDrawerState(DrawerStatus);
        }

        /// <summary>
        /// Makes the drawer Closed, where its state offers closing.
        /// </summary>
        public Result Close()
        {
            // Only Pending and Problem offer CloseDrawer, so only those statuses can reach Closed
            // here.
            return ChangeStatus(CashDrawerAction.CloseDrawer, CashDrawerStatus.Closed);
        }

        /// <summary>
        /// Logs the cashier out, making the drawer Idle, where its state offers that.
        /// </summary>
        public Result LogOut()
        {
            // Only Open and Inprocess offer LogOut, so only those statuses can move to Idle here.
            return ChangeStatus(CashDrawerAction.LogOut, CashDrawerStatus.Idle);
        }

        private Result ChangeStatus(CashDrawerAction action, CashDrawerStatus status)
        {
            // Refreshing first makes the check use the status stored now rather than a state built
            // earlier.
            RefreshState();
            // An action missing from the list fails with code -1 and leaves the status as it was.
            // Example: Close on an Open drawer with key 7 gives "Cash drawer 7 is Open, which does
            // not allow CloseDrawer.".
            if (Array.IndexOf(CurrentState.AvailableActions, action) < 0)
            {
                return new Result(-1, string.Format("Cash drawer {0} is {1}, which does not allow {2}.", CashDrawerKey, DrawerStatus, action));
            }
            Set("DrawerStatus", status);
            // Refreshing again keeps CurrentState in step with the new status; without it, the
            // state would still offer the old status's actions.
            RefreshState();
            return Result.Success;
        }

        #endregion
    }

    /// <summary>
    /// The actions a drawer status offers.
    /// </summary>
    public class CashDrawerState
    {
        /// <summary>
        /// Has one entry for each of the ten CashDrawerStatus values. None offers no action and
        /// NoDrawer offers only Login.
        /// </summary>
        private static readonly Dictionary<CashDrawerStatus, CashDrawerAction[]> _actions = new Dictionary<CashDrawerStatus, CashDrawerAction[]>
        {
            { CashDrawerStatus.None, new CashDrawerAction[0] },
            { CashDrawerStatus.New, new[] { CashDrawerAction.CountIn, CashDrawerAction.PrintJournal } },
            { CashDrawerStatus.Available, new[] { CashDrawerAction.Login, CashDrawerAction.CountOut, CashDrawerAction.AdjustDrawer, CashDrawerAction.PrintJournal } },
            { CashDrawerStatus.Idle, new[] { CashDrawerAction.Login, CashDrawerAction.CountOut, CashDrawerAction.AdjustDrawer, CashDrawerAction.PrintJournal } },
            { CashDrawerStatus.Open, new[] { CashDrawerAction.LogOut, CashDrawerAction.AdjustDrawer, CashDrawerAction.PrintJournal } },
            { CashDrawerStatus.Inprocess, new[] { CashDrawerAction.LogOut, CashDrawerAction.AdjustDrawer, CashDrawerAction.PrintJournal } },
            { CashDrawerStatus.Pending, new[] { CashDrawerAction.Deposit, CashDrawerAction.AdjustDrawer, CashDrawerAction.CloseDrawer, CashDrawerAction.PrintJournal } },
            { CashDrawerStatus.Problem, new[] { CashDrawerAction.AdjustDrawer, CashDrawerAction.CountOut, CashDrawerAction.CloseDrawer, CashDrawerAction.PrintJournal } },
            { CashDrawerStatus.NoDrawer, new[] { CashDrawerAction.Login } },
            { CashDrawerStatus.Closed, new[] { CashDrawerAction.VoidDeposit, CashDrawerAction.PrintJournal } }
        };

        public CashDrawerState(CashDrawerStatus status)
        {
            // A value outside the table, such as an integer cast to CashDrawerStatus, makes this
            // lookup throw KeyNotFoundException.
            AvailableActions = _actions[status];
        }

        /// <summary>
        /// This is the table's own array, not a copy, so changing it would change the actions of
        /// every later state for that status.
        /// </summary>
        public CashDrawerAction[] AvailableActions { get; private set; }
    }
}
