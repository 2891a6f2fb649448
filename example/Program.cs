// The short host: does the web framework's part for the budget number definition applet on a
// console. Lines of standard input stand for a user's grid edits, toolbar clicks and answers.
namespace Welririx.Resources
{
	using System;
	using System.Linq;
	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	public static class Program
	{
		private static readonly string[] m_columns = { "gcBudgetSegmentDefKey", "gcPosition", "gcLength", "gcSeparator", "gcDescription" };

		public static void Main(string[] args)
		{
			Database.ConnectionString = "Data Source=" + args[0];
			BudgetNumberDefinitionMainApplet applet = new BudgetNumberDefinitionMainApplet();
			Show(applet, applet.Open());
			string line;
			while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			{
				try
				{
					Show(applet, Run(applet, line.Trim()));
				}
				catch (Exception e)
				{
					Console.WriteLine(e.GetBaseException().Message);
				}
			}
			applet.Close();
		}

		// add LENGTH|SEPARATOR|DESCRIPTION, update KEY|LENGTH|SEPARATOR|DESCRIPTION, delete KEY, yes, no
		private static Result Run(BudgetNumberDefinitionMainApplet applet, string line)
		{
			string[] words = line.Split(new[] { ' ' }, 2);
			string[] fields = words.Length > 1 ? words[1].Split('|') : new string[0];
			GridState grid = (GridState)applet.GetControlValueContaining("gridBudgetSegmentsDefinition");
			// Each line posts one edit: what an earlier post that failed left pending is dropped.
			grid.AcceptEdits();
			switch (words[0])
			{
				case "add":
					grid.AddedRows.Add(new GridState.GridRow().SetCell("gcLength", fields[0]).SetCell("gcSeparator", fields[1]).SetCell("gcDescription", fields[2]));
					return AppletEvents.Raise(applet, "OnClickAddBudgetSegmentDefinition");
				case "update":
					grid.UpdatedRows.Add(new GridState.GridRow().SetCell("gcBudgetSegmentDefKey", fields[0])
						.SetCell("gcLength", fields[1]).SetCell("gcSeparator", fields[2]).SetCell("gcDescription", fields[3]));
					return AppletEvents.Raise(applet, "OnClickUpdateBudgetSegmentDefinition");
				case "delete":
					grid.DeletedKeys.Add(fields[0]);
					return AppletEvents.Raise(applet, "OnClickDeleteBudgetSegmentDefinition");
				case "yes":
				case "no":
					return AppletEvents.Answer(applet, words[0].ToUpper());
				default:
					return new Result(null, 0, ResultSeverity.Error, "Unknown command: " + line);
			}
		}

		// Prints a failed result, the message box that the applet opened and the grid's rows.
		private static void Show(BudgetNumberDefinitionMainApplet applet, Result result)
		{
			if (!result.IsSuccess)
				Console.WriteLine(result);
			if (applet.MessageBox != null)
				Console.WriteLine("[" + applet.MessageBox.Type + ", " + applet.MessageBox.Button + "] " + applet.MessageBox.Text);
			GridState grid = (GridState)applet.GetControlValueContaining("gridBudgetSegmentsDefinition");
			foreach (GridState.GridRow row in grid.Rows)
				Console.WriteLine(string.Join(", ", m_columns.Select(column => row.Cells[column].Value)));
			Console.WriteLine();
		}
	}
}
