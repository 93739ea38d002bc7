/*
 * Loads the cash drawers that a monitor lists, chosen by status and, optionally, by the register
 * group each drawer is filed under.
 */
namespace Welririx.Cashiering
{
    using System.Collections;
    using Welririx.Core.Business;
    using Welririx.Core.Data;
    using Welririx.UI.Web.Controls;

    public interface ICashDrawerCollection : IEnumerable
    {
        int Count { get; }
        Result LoadDrawersToMonitor(string registerGroup, params CashDrawerStatus[] statuses);
    }

    public class CashDrawerCollection : ComponentCollection, ICashDrawerCollection
    {
        /// <summary>
        /// Loads the drawers whose status is one of those given and, when the register group is
        /// not empty, that the tree files under that group.
        /// </summary>
        public Result LoadDrawersToMonitor(string registerGroup, params CashDrawerStatus[] statuses)
        {
            // The statuses go into a nested group joined by Or, so a drawer in any one of them
            // qualifies. The register group condition sits beside that group and is added only
            // when registerGroup is neither null nor empty. Example: Open and Inprocess with group
            // "Front" selects drawers in either status filed under Front, while a null group takes
            // drawers of every group.
            DBOperativeCollection operatives = new DBOperativeCollection();
            DBOperativeCollection statusOperatives = new DBOperativeCollection();
            foreach (CashDrawerStatus status in statuses)
            {
                statusOperatives.Add(new IDOperativeByCommonID("Cashiering",
                    "CashDrawer.DrawerStatus", ComparisonOperator.EqualTo, status));
            }
            operatives.Add(new IDOpNestCollection(statusOperatives, Concatinator.Or));
            if (!string.IsNullOrEmpty(registerGroup))
            {
                operatives.Add(new IDOperativeByCommonID("Cashiering",
                    "CashDrawer.CurrentRegisterGroup", ComparisonOperator.EqualTo, registerGroup));
            }
            return Load(operatives);
        }
    }
}
