// Stand-in for the Welririx platform (Welririx.Core and its data layer), not the platform itself:
// only the members the Cashiering module calls. The data store is an XML file read once into
// memory; writes change the rows there for the life of the process and are never written back.
namespace Welririx.Core
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using Welririx.Core.AccessControl;

    /// <summary>
    /// Creates components by moniker and holds the data store opened at start.
    /// </summary>
    public static class ServerApplication
    {
        private static Dictionary<string, List<IDictionary<string, string>>> _tables =
            new Dictionary<string, List<IDictionary<string, string>>>();

        private static readonly SystemConfiguration _sysConfig = new SystemConfiguration();

        public static SystemConfiguration SysConfig
        {
            get { return _sysConfig; }
        }

        /// <summary>
        /// Reads the data file: each element under the root is a row of the table it is named
        /// after, its attributes the columns.
        /// </summary>
        public static void Open(string dataFile)
        {
            _tables = XElement.Load(dataFile).Elements()
                .GroupBy(row => row.Name.LocalName)
                .ToDictionary(table => table.Key, table => table
                    .Select(row => (IDictionary<string, string>)row.Attributes()
                        .ToDictionary(column => column.Name.LocalName, column => column.Value))
                    .ToList());
        }

        internal static IEnumerable<IDictionary<string, string>> Rows(string table)
        {
            List<IDictionary<string, string>> rows;
            return _tables.TryGetValue(table, out rows) ? rows : new List<IDictionary<string, string>>();
        }

        public static DateTime GetDateNow()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// Creates the class that the interface names: ICashDrawer gives CashDrawer in the
        /// interface's namespace.
        /// </summary>
        public static T NewComponent<T>()
        {
            Type type = typeof(T);
            return (T)CreateByMoniker(type.IsInterface ? type.Namespace + "." + type.Name.Substring(1) : type.FullName);
        }

        public static T NewComponent<T>(IAccessUser user)
        {
            return NewComponent<T>();
        }

        /// <summary>
        /// Finds a class by its full name, in the platform or in the assembly named after its
        /// namespace; null when there is none.
        /// </summary>
        public static Type FindType(string moniker)
        {
            int dot = moniker.LastIndexOf('.');
            return Type.GetType(moniker) ?? (dot > 0 ? Type.GetType(moniker + ", " + moniker.Substring(0, dot)) : null);
        }

        internal static object CreateByMoniker(string moniker)
        {
            return Activator.CreateInstance(FindType(moniker));
        }
    }

    public class SystemConfiguration
    {
        public string FormatToShortDateString(DateTime date)
        {
            return date.ToShortDateString();
        }

        public string FormatToShortTimeString(DateTime date)
        {
            return date.ToShortTimeString();
        }
    }

    public static class Converter
    {
        /// <summary>
        /// An int, or the number a text holds; 0 for anything else.
        /// </summary>
        public static int CastToInt(object value)
        {
            int number;
            return value is int ? (int)value
                : int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out number) ? number : 0;
        }
    }
}

namespace Welririx.Core.AccessControl
{
    /// <summary>
    /// The signed-in user that the host hands in.
    /// </summary>
    public interface IAccessUser
    {
    }
}

namespace Welririx.Core.Business
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using Welririx.Core.Data;
    using Welririx.UI.Web.Controls;

    /// <summary>
    /// A business component over one row of the table named after its class; its key is the
    /// column named after the class with "Key" added.
    /// </summary>
    public abstract class Component
    {
        private IDictionary<string, string> _row = new Dictionary<string, string>();

        public bool IsLoaded { get; private set; }

        private string KeyColumn
        {
            get { return GetType().Name + "Key"; }
        }

        /// <summary>
        /// Setting the key lets go of the loaded row, so that LoadByKey finds the new one.
        /// </summary>
        protected int Key
        {
            get { return Converter.CastToInt(Get(KeyColumn)); }
            set
            {
                _row = new Dictionary<string, string>();
                IsLoaded = false;
                Set(KeyColumn, value);
            }
        }

        public Result LoadByKey()
        {
            foreach (IDictionary<string, string> row in ServerApplication.Rows(GetType().Name))
            {
                if (row.ContainsKey(KeyColumn) && row[KeyColumn] == Get(KeyColumn))
                {
                    Attach(row);
                    return Result.Success;
                }
            }
            return new Result(-1, string.Format("{0} {1} was not found.", GetType().Name, Key));
        }

        internal void Attach(IDictionary<string, string> row)
        {
            _row = row;
            IsLoaded = true;
        }

        protected string Get(string column)
        {
            string value;
            return _row.TryGetValue(column, out value) ? value : string.Empty;
        }

        /// <summary>
        /// The column's value as a member of the enum; its first member when the column is empty.
        /// </summary>
        protected T GetEnum<T>(string column)
        {
            return Get(column) == string.Empty ? default(T) : (T)Enum.Parse(typeof(T), Get(column));
        }

        protected void Set(string column, object value)
        {
            _row[column] = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The component whose key this row holds in the column; unloaded when there is none.
        /// </summary>
        protected T Related<T>(string column)
        {
            T related = ServerApplication.NewComponent<T>();
            Component component = (Component)(object)related;
            component.Key = Converter.CastToInt(Get(column));
            component.LoadByKey();
            return related;
        }
    }

    /// <summary>
    /// The components of the class named by this collection's class less "Collection".
    /// </summary>
    public abstract class ComponentCollection : IEnumerable
    {
        private readonly List<Component> _items = new List<Component>();

        public int Count
        {
            get { return _items.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        /// <summary>
        /// Loads every row whose component meets all the operatives.
        /// </summary>
        public Result Load(DBOperativeCollection operatives)
        {
            string itemMoniker = GetType().FullName.Substring(0, GetType().FullName.Length - "Collection".Length);
            _items.Clear();
            foreach (IDictionary<string, string> row in ServerApplication.Rows(itemMoniker.Substring(itemMoniker.LastIndexOf('.') + 1)))
            {
                Component item = (Component)ServerApplication.CreateByMoniker(itemMoniker);
                item.Attach(row);
                if (operatives.TrueForAll(operative => operative.Matches(item)))
                {
                    _items.Add(item);
                }
            }
            return Result.Success;
        }
    }

    /// <summary>
    /// An applet's components by id.
    /// </summary>
    public class CompList
    {
        private readonly Dictionary<string, object> _components = new Dictionary<string, object>();

        public void Add(string moniker, string id)
        {
            Add(ServerApplication.CreateByMoniker(moniker), id);
        }

        public void Add(object component, string id)
        {
            _components[id] = component;
        }

        public object GetByID(string id)
        {
            object component;
            return _components.TryGetValue(id, out component) ? component : null;
        }
    }
}

namespace Welririx.Core.Data
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public enum ComparisonOperator
    {
        EqualTo
    }

    public enum Concatinator
    {
        And,
        Or
    }

    public abstract class DBOperative
    {
        internal abstract bool Matches(object item);
    }

    public class DBOperativeCollection : List<DBOperative>
    {
    }

    /// <summary>
    /// Compares the value found along a common id such as
    /// "RegisterTransaction.CashDrawer.CashDrawerKey" with a value.
    /// </summary>
    public class IDOperativeByCommonID : DBOperative
    {
        private readonly string _commonId;
        private readonly object _value;

        public IDOperativeByCommonID(string application, string commonId, ComparisonOperator comparison, object value)
        {
            _commonId = commonId;
            _value = value;
        }

        internal override bool Matches(object item)
        {
            return Convert.ToString(PropertyPath.Read(item, _commonId), CultureInfo.InvariantCulture)
                == Convert.ToString(_value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Joins its own operatives with its concatinator.
    /// </summary>
    public class IDOpNestCollection : DBOperative
    {
        private readonly DBOperativeCollection _operatives;
        private readonly Concatinator _concatinator;

        public IDOpNestCollection(DBOperativeCollection operatives, Concatinator concatinator)
        {
            _operatives = operatives;
            _concatinator = concatinator;
        }

        internal override bool Matches(object item)
        {
            return _concatinator == Concatinator.Or
                ? _operatives.Exists(operative => operative.Matches(item))
                : _operatives.TrueForAll(operative => operative.Matches(item));
        }
    }

    /// <summary>
    /// Reads a path such as "CashDrawer.CashRegister.RegisterID" off an item: the first segment
    /// names the item itself, each one after it a property.
    /// </summary>
    internal static class PropertyPath
    {
        internal static object Read(object item, string path)
        {
            string[] names = path.Split('.');
            for (int i = 1; i < names.Length && item != null; i++)
            {
                item = item.GetType().GetProperty(names[i]).GetValue(item, null);
            }
            return item;
        }
    }
}
