// Stand-in for the web framework that hosts applets (its maker's, not to be had): the applet
// base, the view page, message boxes, local strings and the host-side raise of an event handler.
namespace Welririx.UI.Cab.Events
{
	using Welririx.Core;

	public delegate Result EventDelegate(params object[] args);
}

namespace Welririx.UI.Cab.Commands
{
	using Welririx.UI.Cab.Events;

	/// <summary>A message box that an applet opened; the host shows it and hands the answer to Callback.</summary>
	public class CmdShowMessageBox
	{
		public enum MessageBoxType { Information, Question }
		public enum MessageBoxButton { OK, YesNo }

		public string Text { get; set; }
		public MessageBoxType Type { get; set; }
		public MessageBoxButton Button { get; set; }
		public EventDelegate Callback { get; set; }
	}
}

namespace Welririx.UI.Cab
{
	using System.Collections.Generic;
	using Welririx.CodeDependency;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Security.Authentication;

	public abstract class Applet
	{
		// State values last as long as the applet, across requests.
		private readonly Dictionary<string, object> m_state = new Dictionary<string, object>();
		private readonly ComponentList m_compList = new ComponentList();
		private readonly User m_currentUser = new User();

		public object GetStateValue(string name)
		{
			object value;
			return m_state.TryGetValue(name, out value) ? value : null;
		}

		protected void SaveStateValue(string name, object value)
		{
			m_state[name] = value;
		}

		protected void ClearStateValue(string name)
		{
			m_state.Remove(name);
		}

		protected ComponentList CompList { get { return m_compList; } }

		protected User CurrentUser { get { return m_currentUser; } }

		protected object NewComponent(string moniker, User user)
		{
			return ComponentFactory.Create(moniker);
		}

		protected T NewComponent<T>() where T : class
		{
			return ComponentFactory.Create<T>();
		}

		protected virtual Result SetDefaultValues()
		{
			return Result.Success;
		}

		protected virtual void CleanUpStateSettings()
		{
		}
	}
}

namespace Welririx.UI.Web
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Text.RegularExpressions;
	using Welririx.CodeDependency;
	using Welririx.Core;
	using Welririx.UI.Cab;
	using Welririx.UI.Cab.Commands;
	using Welririx.UI.Cab.Events;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Data;

	public static class ServerApplication
	{
		public static StringTable Strings { get; set; } = new StringTable();

		public static void LogEntry(string source, Result result)
		{
			Console.Error.WriteLine(source + ": " + result);
		}
	}

	public abstract class VisualApplet : Applet
	{
		private Page m_page;

		protected abstract string PageUrl { get; }

		/// <summary>The folder that the pages are read from: the program's own.</summary>
		protected string PagePath { get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); } }

		/// <summary>The message box that the applet left for the host, if any.</summary>
		public CmdShowMessageBox MessageBox { get; internal set; }

		public virtual Result InitView()
		{
			return Result.Success;
		}

		/// <summary>
		/// Reads the page markup: Inherits names the page class, and each runat="server" tag
		/// becomes the control of that name, with its attributes, in the page field of its ID.
		/// </summary>
		protected Result SetViewPage(string url)
		{
			string markup = File.ReadAllText(url);
			Type pageType = ComponentFactory.FindType(Regex.Match(markup, "Inherits=\"([^\"]+)\"").Groups[1].Value);
			m_page = (Page)Activator.CreateInstance(pageType);
			foreach (Match tag in Regex.Matches(markup, "<\\w+:(\\w+)([^>]*runat=\"server\"[^>]*)>", RegexOptions.IgnoreCase))
			{
				System.Web.UI.Control control = (System.Web.UI.Control)Activator.CreateInstance(
					typeof(Page).Assembly.GetType(typeof(Page).Namespace + "." + tag.Groups[1].Value, true, true));
				foreach (Match attribute in Regex.Matches(tag.Groups[2].Value, "(\\w+)=\"([^\"]*)\""))
				{
					PropertyInfo property = control.GetType().GetProperty(attribute.Groups[1].Value,
						BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
					if (property != null && property.CanWrite)
						property.SetValue(control, attribute.Groups[2].Value);
				}
				Grid grid = control as Grid;
				if (grid != null)
					grid.State = new GridState(CompList, grid.ComponentID);
				FieldInfo field = pageType.GetField(control.ID, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
				if (field != null)
					field.SetValue(m_page, control);
				m_page.Controls.Add(control);
			}
			return Result.Success;
		}

		/// <summary>Shows the page: its Init and Load run.</summary>
		protected virtual Result InitialLoad()
		{
			m_page.Show();
			return Result.Success;
		}

		/// <summary>The state of the grid whose ID contains the name; null when there is none.</summary>
		public object GetControlValueContaining(string name)
		{
			return m_page.Controls.OfType<Grid>().Where(grid => grid.ID.Contains(name)).Select(grid => grid.State).FirstOrDefault();
		}

		protected Result OpenMessageBox(string text)
		{
			return OpenMessageBox(text, CmdShowMessageBox.MessageBoxType.Information, null, CmdShowMessageBox.MessageBoxButton.OK);
		}

		protected Result OpenMessageBox(string text, CmdShowMessageBox.MessageBoxType type, EventDelegate callback,
			CmdShowMessageBox.MessageBoxButton button)
		{
			MessageBox = new CmdShowMessageBox { Text = text, Type = type, Button = button, Callback = callback };
			return Result.Success;
		}

		protected string LoadLocalString(string id)
		{
			string text = id;
			ServerApplication.Strings.LoadLocalString(ref text, this, id);
			return text;
		}

		/// <summary>For the host: SetDefaultValues, InitView and InitialLoad, each while the last succeeded.</summary>
		public Result Open()
		{
			Result result = SetDefaultValues();
			if (result.IsSuccess)
				result += InitView();
			if (result.IsSuccess)
				result += InitialLoad();
			return result;
		}

		/// <summary>For the host: closes the applet.</summary>
		public void Close()
		{
			CleanUpStateSettings();
		}
	}
}

namespace Welririx.UI.Web.Data
{
	using System.Resources;
	using Welririx.Core;

	/// <summary>Local strings from the applet's own embedded string resource.</summary>
	public class StringTable
	{
		public Result LoadLocalString(ref string text, object applet, string id)
		{
			string value = new ResourceManager(applet.GetType()).GetString(id);
			if (value == null)
				return Result.NoDataFound;
			text = value;
			return Result.Success;
		}
	}
}

namespace Welririx.UI.Web.Events
{
	using System;
	using Welririx.Core;
	using Welririx.UI.Cab.Events;

	/// <summary>What a posted toolbar click or message-box answer does on the server.</summary>
	public static class AppletEvents
	{
		/// <summary>Raises the applet's event handler of that name.</summary>
		public static Result Raise(VisualApplet applet, string handler)
		{
			return Raise(applet, (EventDelegate)Delegate.CreateDelegate(typeof(EventDelegate), applet, handler));
		}

		/// <summary>Hands the answer to the callback of the open message box.</summary>
		public static Result Answer(VisualApplet applet, string answer)
		{
			if (applet.MessageBox == null || applet.MessageBox.Callback == null)
				return new Result(applet, 0, ResultSeverity.Error, "No question is open");
			return Raise(applet, applet.MessageBox.Callback, answer);
		}

		private static Result Raise(VisualApplet applet, EventDelegate handler, params object[] args)
		{
			applet.MessageBox = null;
			return handler(args);
		}
	}
}
