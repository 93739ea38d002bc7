/*
 * Describes one register transaction: its text fields and its drawer, register and cashier
 * records. CashDrawer loads these through RegisterTransactionCollection, which adds nothing to
 * ComponentCollection, and sums their Amount values.
 */
namespace Welririx.Cashiering
{
    using System.Globalization;
    using Welririx.Core.Business;
    using Welririx.Core.Data;
    using Welririx.UI.Web.Controls;

    public interface IRegisterTransaction
    {
        decimal Amount { get; }
    }

    /// <summary>
    /// A register transaction; Status is P (pending), S (suspended) or C (complete).
    /// </summary>
    public class RegisterTransaction : Component, IRegisterTransaction
    {
        public int RegisterTransactionNumber
        {
            get { return int.Parse(Get("RegisterTransactionNumber"), CultureInfo.InvariantCulture); }
        }

        public string Status
        {
            get { return Get("Status"); }
        }

        public string Tender
        {
            get { return Get("Tender"); }
        }

        public decimal Amount
        {
            // Parsed on every read with the invariant culture, so "12.50" reads the same under any
            // thread culture. An empty or non-numeric Amount throws FormatException, which also
            // stops any balance that includes this transaction.
            get { return decimal.Parse(Get("Amount"), CultureInfo.InvariantCulture); }
        }

        public ICashDrawer CashDrawer
        {
            get { return Related<ICashDrawer>("CashDrawerKey"); }
        }

        public ICashRegister CashRegister
        {
            get { return Related<ICashRegister>("CashRegisterKey"); }
        }

        public ICashier Cashier
        {
            get { return Related<ICashier>("CashierKey"); }
        }
    }

    public interface IRegisterTransactionCollection
    {
        Result Load(DBOperativeCollection operatives);
    }

    public class RegisterTransactionCollection : ComponentCollection, IRegisterTransactionCollection
    {
    }
}
