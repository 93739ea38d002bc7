/*
 * Holds the module's settings record, from which only the cash drawer style is read.
 */
namespace Welririx.Cashiering
{
    using Welririx.Core.Business;
    using Welririx.UI.Web.Controls;

    public interface ICashieringSetup
    {
        int CashieringSetupKey { get; set; }
        CashDrawerStyle CashDrawerStyle { get; }
        Result Load();
        Result LoadByKey();
    }

    /// <summary>
    /// The module's settings; key 1000 is the one in use.
    /// </summary>
    public class CashieringSetup : Component, ICashieringSetup
    {
        public int CashieringSetupKey
        {
            get { return Key; }
            set { Key = value; }
        }

        public CashDrawerStyle CashDrawerStyle
        {
            get { return GetEnum<CashDrawerStyle>("CashDrawerStyle"); }
        }

        public Result Load()
        {
            // Loads by whatever CashieringSetupKey holds, so set the key before calling this.
            return LoadByKey();
        }
    }
}
