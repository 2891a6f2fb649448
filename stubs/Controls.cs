// Stand-in for the web framework's controls (its maker's, not to be had): the page base, the
// grid with its state, and the navigation bar.
namespace Welririx.UI.Web.Controls
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Reflection;
	using Welririx.Core;
	using Welririx.Core.Business;

	public class Page : System.Web.UI.Page
	{
		/// <summary>Raises the page's Init and Load events, as a request would.</summary>
		internal void Show()
		{
			OnInit(EventArgs.Empty);
			OnLoad(EventArgs.Empty);
		}
	}

	public class NavigationBar : System.Web.UI.Control
	{
	}

	public class Grid : System.Web.UI.Control
	{
		/// <summary>The id in the applet's CompList of the component whose items are the rows.</summary>
		public string ComponentID { get; set; }

		public GridState State { get; set; }
	}

	/// <summary>The rows of a grid and the edits that a user made to them.</summary>
	public class GridState
	{
		private readonly ComponentList m_components;
		private readonly string m_componentID;

		public GridState(ComponentList components, string componentID)
		{
			m_components = components;
			m_componentID = componentID;
		}

		public List<GridRow> Rows { get; } = new List<GridRow>();
		public List<GridRow> AddedRows { get; } = new List<GridRow>();
		public List<GridRow> UpdatedRows { get; } = new List<GridRow>();
		public List<object> DeletedKeys { get; } = new List<object>();

		/// <summary>Takes the pending edits as done; the stored rows come back on the next Refresh.</summary>
		public Result AcceptEdits()
		{
			AddedRows.Clear();
			UpdatedRows.Clear();
			DeletedKeys.Clear();
			return Result.Success;
		}

		/// <summary>Rebuilds the rows from the component's items, one cell "gc" + property each, and drops pending edits.</summary>
		public Result Refresh(bool rebind)
		{
			if (rebind)
			{
				Rows.Clear();
				foreach (object item in (IEnumerable)m_components.GetByID(m_componentID))
				{
					GridRow row = new GridRow();
					foreach (PropertyInfo property in item.GetType().GetProperties())
						row.SetCell("gc" + property.Name, property.GetValue(item));
					Rows.Add(row);
				}
			}
			return AcceptEdits();
		}

		public class GridRow
		{
			public Dictionary<string, GridCell> Cells { get; } = new Dictionary<string, GridCell>();

			public GridRow SetCell(string name, object value)
			{
				Cells[name] = new GridCell { Value = value };
				return this;
			}
		}

		public class GridCell
		{
			public object Value { get; set; }
		}
	}
}
