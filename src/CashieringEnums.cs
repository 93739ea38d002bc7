namespace Welririx.Cashiering
{
    /// <summary>
    /// Where a cash drawer stands; each status offers its own actions (see CashDrawerState).
    /// </summary>
    public enum CashDrawerStatus
    {
        None,
        New,
        Available,
        Idle,
        Open,
        Inprocess,
        Pending,
        NoDrawer,
        Problem,
        Closed
    }

    public enum CashDrawerAction
    {
        AdjustDrawer,
        CloseDrawer,
        CountIn,
        CountOut,
        Deposit,
        LogOut,
        PrintJournal,
        VoidDeposit,
        Login
    }

    /// <summary>
    /// Whether drawers are kept by register, or by register and cashier.
    /// </summary>
    public enum CashDrawerStyle
    {
        Register,
        CashDrawerByRegisterCashierStyle
    }
}
