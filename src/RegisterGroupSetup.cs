/*
 * Names a group of registers; RegisterGroup is the name that drawers are filed and filtered under.
 */
namespace Welririx.Cashiering
{
    using Welririx.Core.Business;
    using Welririx.UI.Web.Controls;

    public interface IRegisterGroupSetup
    {
        int RegisterGroupSetupKey { get; set; }
        string RegisterGroup { get; }
        bool IsLoaded { get; }
        Result LoadByKey();
    }

    /// <summary>
    /// A named group of registers, the tree's first level.
    /// </summary>
    public class RegisterGroupSetup : Component, IRegisterGroupSetup
    {
        public int RegisterGroupSetupKey
        {
            get { return Key; }
            set { Key = value; }
        }

        public string RegisterGroup
        {
            get { return Get("RegisterGroup"); }
        }
    }
}
