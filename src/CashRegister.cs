/*
 * Exposes a register's key, its RegisterID text and its group record, each read from the
 * underlying component. CashDrawer.CurrentRegisterGroup reads that group's key to choose between
 * it and the drawer's default group.
 */
namespace Welririx.Cashiering
{
    using Welririx.Core.Business;

    public interface ICashRegister
    {
        int CashRegisterKey { get; }
        string RegisterID { get; }
        IRegisterGroupSetup RegisterGroupSetupKey { get; }
    }

    public class CashRegister : Component, ICashRegister
    {
        public int CashRegisterKey
        {
            get { return Key; }
        }

        public string RegisterID
        {
            get { return Get("RegisterID"); }
        }

        /// <summary>
        /// The register's group; unloaded, with key 0, when it has none.
        /// </summary>
        public IRegisterGroupSetup RegisterGroupSetupKey
        {
            get { return Related<IRegisterGroupSetup>("RegisterGroupSetupKey"); }
        }
    }
}
