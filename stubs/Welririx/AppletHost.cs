// Stand-in for the Welririx page host, not the platform itself: it takes one line of input at a
// time, does for the applets what the platform and the browser would, and returns the client
// commands, messages and child calls that the line caused as readable lines. There is no browser.
// Applets of other modules are not in this code: a call to one is recorded and comes back when
// the user says "return".
namespace Welririx.UI.Web
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Web.UI;
    using Welririx.Core;
    using Welririx.Core.AccessControl;
    using Welririx.Core.Data;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;
    using Page = Welririx.UI.Web.Controls.Page;

    public class AppletHost
    {
        private const string _toDoGridId = "grdToDoList";

        private readonly List<VisualApplet> _screens = new List<VisualApplet>();
        private readonly Stack<ChildCall> _children = new Stack<ChildCall>();
        private readonly IAccessUser _user = new SignedInUser();

        internal readonly List<string> Output = new List<string>();

        public AppletHost(string dataFile)
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
            ServerApplication.Open(dataFile);
        }

        /// <summary>
        /// Runs one input line and returns what it caused, a failing result's message last.
        /// </summary>
        public IList<string> Execute(string line)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            VisualApplet current = _screens.LastOrDefault();
            Result result = Result.Success;
            Output.Clear();
            int wordsNeeded = Array.IndexOf(new[] { "open", "set", "rule" }, words.FirstOrDefault()) >= 0 ? 2 : 1;
            switch (words.Length < wordsNeeded || (current == null && words[0] != "open") ? string.Empty : words[0])
            {
                case "open":
                    _screens.ForEach(screen => screen.Close());
                    _screens.Clear();
                    _children.Clear();
                    result = Open((VisualApplet)ServerApplication.CreateByMoniker(words[1]));
                    break;
                case "set":
                    Set(current, words[1], string.Join(" ", words, 2, words.Length - 2));
                    break;
                case "rule":
                    current.VContext.SourceID = words.Length > 2 ? words[2] : null;
                    result = Invoke(current, words[1], words.Skip(3).ToArray());
                    break;
                case "return":
                    result = Return(words.Skip(1).ToArray());
                    break;
                case "show":
                    Show(current, current.Page);
                    break;
                default:
                    Output.Add("say: open <moniker> | set <control id> <value> | rule <name> [<source id> [<argument> ...]] | return [<argument> ...] | show");
                    break;
            }
            if (!result.IsSuccess)
            {
                Output.Add("failed: " + result.Message);
            }
            return Output.ToList();
        }

        private Result Open(VisualApplet applet)
        {
            applet.Host = this;
            applet.CurrentUser = _user;
            _screens.Add(applet);
            IToDoList toDoList = applet as IToDoList;
            if (toDoList == null)
            {
                return applet.Open();
            }

            Grid grid = new Grid();
            grid.ID = _toDoGridId;
            applet.Attach(new Page());
            applet.Page.Controls.Add(grid);
            MenuCommandCollection commands = new MenuCommandCollection();
            Result result = toDoList.PopulateToDoListActionCommands(commands);
            foreach (MenuCommand command in commands)
            {
                Output.Add(string.Format("command {0} -> {1}", command.Text, command.Rule));
            }
            result += toDoList.InitializeToDoListGrid(grid, _user, new StringDictionary());
            Show(applet, grid);
            return result;
        }

        /// <summary>
        /// A tree takes its selected node ids, comma-separated; a grid its selected key.
        /// </summary>
        private static void Set(VisualApplet applet, string id, string text)
        {
            object value = text;
            Control control = applet.FindControl(id);
            if (control is Tree)
            {
                TreeSelectionState selection = new TreeSelectionState();
                selection.SelectedNodeIds.AddRange(text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                value = selection;
            }
            else if (control is Grid)
            {
                GridState state = new GridState();
                state.SelectedKey = text.Length > 0 ? text : null;
                value = state;
            }
            applet.VContext.ControlValues[id] = value;
        }

        private static Result Invoke(VisualApplet applet, string rule, object[] args)
        {
            foreach (MethodInfo method in applet.GetType().GetMethods())
            {
                ParameterInfo[] parameters = method.GetParameters();
                bool isParams = parameters.Length == 1 && parameters[0].IsDefined(typeof(ParamArrayAttribute), false);
                if (method.Name == rule && (isParams || parameters.Length == args.Length))
                {
                    return (Result)method.Invoke(applet, isParams ? new object[] { args } : args);
                }
            }
            return new Result(-1, string.Format("{0} has no rule {1}.", applet.GetType().Name, rule));
        }

        #region Child applets

        private class ChildCall
        {
            public string Moniker;
            public VisualApplet Applet;
            public EventDelegate Callback;
        }

        private class SignedInUser : IAccessUser
        {
        }

        /// <summary>
        /// Opens a child applet of this module for real; any other is recorded with its arguments.
        /// </summary>
        internal Result CallChild(string moniker, EventDelegate callback, object[] args)
        {
            Output.Add(string.Format("child applet {0}({1}){2}", moniker,
                args == null ? string.Empty : string.Join(", ", args), callback == null ? string.Empty : " with callback"));
            Type type = ServerApplication.FindType(moniker);
            ChildCall call = new ChildCall();
            call.Moniker = moniker;
            call.Applet = type == null ? null : (VisualApplet)Activator.CreateInstance(type);
            call.Callback = callback;
            _children.Push(call);
            return call.Applet == null ? Result.Success : Open(call.Applet);
        }

        private Result Return(object[] args)
        {
            if (_children.Count == 0)
            {
                return new Result(-1, "No child applet is open.");
            }
            ChildCall call = _children.Pop();
            Output.Add("returned from " + call.Moniker);
            if (call.Applet != null)
            {
                call.Applet.Close();
                _screens.Remove(call.Applet);
            }
            return call.Callback == null ? Result.Success : call.Callback(args);
        }

        #endregion

        #region Show

        private void Show(VisualApplet applet, Control control)
        {
            DropDownBox box = control as DropDownBox;
            Label label = control as Label;
            TextTemplate line = control as TextTemplate;
            Grid grid = control as Grid;
            if (box != null)
            {
                Output.Add(string.Format("drop-down {0}: {1}", box.ID, string.Join(" | ", box.Items.Select(item => item.Text))));
            }
            else if (label != null)
            {
                Output.Add(string.Format("label {0}: {1}{2}", label.ID, label.Bind == null ? label.Text : Bound(applet, label.Bind),
                    label.InfoViewerEnabled ? " -> " + label.InfoViewer : string.Empty));
            }
            else if (line != null)
            {
                Output.Add(string.Format("link {0} at {1}: {2} -> {3}", line.ID, line.Style[HtmlTextWriterStyle.Top],
                    string.Format(line.Template, line.Labels.Select(link => link.Text).ToArray()),
                    string.Join(", ", line.Labels.Select(link => link.InfoViewer))));
            }
            else if (control is TabPage)
            {
                Output.Add("tab " + control.ID);
            }
            else if (grid != null)
            {
                List<GridColumn> columns = grid.Columns.Where(column => !column.HideAlways).ToList();
                Output.Add(string.Format("grid {0} \"{1}\": {2}", grid.ID, grid.Title, string.Join(" | ", columns.Select(column => column.HeaderText))));
                foreach (object row in (IEnumerable)grid.CollectionData ?? (IEnumerable)Bound(applet, grid.Bind))
                {
                    Output.Add("  " + string.Join(" | ", columns.Select(column => Format(column, PropertyPath.Read(row, column.Bind)))));
                }
                if (!(applet.VContext.ControlValues[grid.ID] is GridState))
                {
                    applet.VContext.ControlValues[grid.ID] = new GridState();
                }
            }
            foreach (Control child in control.Controls)
            {
                Show(applet, child);
            }
        }

        private static object Bound(VisualApplet applet, string bind)
        {
            return PropertyPath.Read(applet.CompList.GetByID(bind.Split('.')[0]), bind);
        }

        private static string Format(GridColumn column, object value)
        {
            return column.Format == EditBox.TextFormats.Currency
                ? Convert.ToDecimal(value).ToString("C" + column.DecimalPlaces)
                : Convert.ToString(value);
        }

        #endregion
    }
}
