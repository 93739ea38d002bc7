/*
 * Exposes a cashier's name, read from the component's Name field.
 */
namespace Welririx.Cashiering
{
    using Welririx.Core.Business;

    public interface ICashier
    {
        string Name { get; }
    }

    public class Cashier : Component, ICashier
    {
        public string Name
        {
            get { return Get("Name"); }
        }
    }
}
