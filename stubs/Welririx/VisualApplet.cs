// Stand-in for the Welririx platform's applet base (Welririx.UI.Web), not the platform itself:
// state values, the component list, the views loaded from .aspx/.ascx files and the calls the
// applets make to their host.
namespace Welririx.UI.Web
{
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.IO;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Web.UI;
    using System.Xml.Linq;
    using Welririx.Core;
    using Welririx.Core.AccessControl;
    using Welririx.Core.Business;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;
    using Page = Welririx.UI.Web.Controls.Page;

    /// <summary>
    /// What the current event brings: the page, the id of the control that raised it and the
    /// controls' values by control id.
    /// </summary>
    public class VContext
    {
        public VContext()
        {
            ControlValues = new Hashtable();
        }

        public Page Page { get; internal set; }

        public string SourceID { get; internal set; }

        public Hashtable ControlValues { get; private set; }
    }

    /// <summary>
    /// A dashboard to-do list: the host creates its grid and hands it in.
    /// </summary>
    public interface IToDoList
    {
        Result PopulateToDoListActionCommands(MenuCommandCollection commands);

        Result InitializeToDoListGrid(Grid grid, IAccessUser user, StringDictionary parameters);
    }

    /// <summary>
    /// A screen. Opening it runs SetDefaultValues, InitView and InitialLoad(); its rules are its
    /// public methods, invoked by name.
    /// </summary>
    public class VisualApplet
    {
        private readonly Hashtable _state = new Hashtable();

        public VisualApplet()
        {
            CompList = new CompList();
            VContext = new VContext();
            PagePath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
        }

        internal AppletHost Host { get; set; }

        public CompList CompList { get; private set; }

        public VContext VContext { get; private set; }

        public IAccessUser CurrentUser { get; internal set; }

        public Page Page
        {
            get { return VContext.Page; }
        }

        /// <summary>
        /// The folder that holds Pages/.
        /// </summary>
        public string PagePath { get; private set; }

        #region State values

        public object GetStateValue(string key)
        {
            return _state[key];
        }

        public void SaveStateValue(string key, object value)
        {
            _state[key] = value;
        }

        public void ClearStateValue(string key)
        {
            _state.Remove(key);
        }

        protected virtual void CleanUpStateSettings()
        {
            _state.Clear();
        }

        #endregion

        #region Life cycle

        protected virtual Result SetDefaultValues()
        {
            return Result.Success;
        }

        public virtual Result InitView()
        {
            return Result.Success;
        }

        protected virtual Result InitialLoad()
        {
            return Result.Success;
        }

        /// <summary>
        /// Runs after a view was loaded into the control with that id.
        /// </summary>
        protected virtual Result InitialLoad(string id)
        {
            return Result.Success;
        }

        internal Result Open()
        {
            Result result = SetDefaultValues();
            result += InitView();
            result += InitialLoad();
            return result;
        }

        internal void Close()
        {
            CleanUpStateSettings();
        }

        #endregion

        #region Views

        internal void Attach(Page page)
        {
            page.ViewId = GetType().Name;
            page.ImagePath = "Images/";
            page.Output = Host.Output;
            VContext.Page = page;
        }

        protected Result SetViewPage(string path)
        {
            Attach((Page)LoadView(path));
            return Result.Success;
        }

        protected Result SwapView(string containerId, string path, out CmdSwapView swapCommand)
        {
            swapCommand = new CmdSwapView(containerId, LoadInto(containerId, path));
            Result result = Page.AddCommand(swapCommand);
            result += InitialLoad(containerId);
            return result;
        }

        protected Result FillTab(string sourceId, string tabId, string path)
        {
            Result result = Page.AddCommand(new CmdSwapView(tabId, LoadInto(tabId, path)));
            result += InitialLoad(tabId);
            return result;
        }

        private string LoadInto(string controlId, string path)
        {
            Control control = FindControl(controlId);
            control.Controls.Clear();
            control.Controls.Add(LoadView(path));
            return path.Substring(PagePath.Length);
        }

        /// <summary>
        /// Creates the view's code-behind class (its directive's Inherits) and, under it, a control
        /// for each wx: tag, its attributes set on the same-named properties.
        /// </summary>
        private static Control LoadView(string path)
        {
            string text = File.ReadAllText(path);
            Control view = (Control)Activator.CreateInstance(
                ServerApplication.FindType(Regex.Match(text, "Inherits=\"([^\"]+)\"").Groups[1].Value));
            AddControls(view, XElement.Parse("<view xmlns:wx=\"wx\">"
                + Regex.Replace(text, "<%.*?%>", string.Empty, RegexOptions.Singleline) + "</view>"));
            return view;
        }

        private static void AddControls(Control parent, XElement element)
        {
            foreach (XElement tag in element.Elements())
            {
                if (tag.Name.NamespaceName != "wx")
                {
                    AddControls(parent, tag);
                    continue;
                }
                Control control = (Control)Activator.CreateInstance(
                    ServerApplication.FindType(typeof(Grid).Namespace + "." + tag.Name.LocalName));
                foreach (XAttribute attribute in tag.Attributes())
                {
                    PropertyInfo property = control.GetType().GetProperty(attribute.Name.LocalName);
                    if (property != null)
                    {
                        property.SetValue(control, TypeDescriptor.GetConverter(property.PropertyType)
                            .ConvertFromInvariantString(attribute.Value), null);
                    }
                }
                if (control is GridColumn)
                {
                    ((Grid)parent).Columns.Add((GridColumn)control);
                }
                else
                {
                    parent.Controls.Add(control);
                    AddControls(control, tag);
                }
            }
        }

        /// <summary>
        /// The control with that id in any loaded view, nested or not.
        /// </summary>
        public Control FindControl(string id)
        {
            return Page == null ? null : FindControl(Page, id);
        }

        private static Control FindControl(Control parent, string id)
        {
            foreach (Control control in parent.Controls)
            {
                Control found = control.ID == id ? control : FindControl(control, id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The first control value whose control id contains the text.
        /// </summary>
        public object GetControlValContaining(string text)
        {
            foreach (DictionaryEntry entry in VContext.ControlValues)
            {
                if (entry.Key.ToString().Contains(text))
                {
                    return entry.Value;
                }
            }
            return null;
        }

        #endregion

        #region Host calls

        protected Result CallChildApplet(string moniker)
        {
            return CallChildApplet(moniker, null);
        }

        /// <summary>
        /// Opens the applet the moniker names; when it returns, the host runs the callback.
        /// </summary>
        protected Result CallChildApplet(string moniker, EventDelegate callback, params object[] args)
        {
            return Host.CallChild(moniker, callback, args);
        }

        protected Result OpenMessageBox(string message)
        {
            Host.Output.Add("message: " + message);
            return Result.Success;
        }

        #endregion
    }
}

namespace Welririx.UI.Web.Events
{
    using Welririx.UI.Web.Controls;

    public delegate Result EventDelegate(params object[] args);
}
