/*
 * Drives BudgetNumberDefinitionMainApplet as a host would, each test on its own temporary SQLite
 * file named by Database.ConnectionString. Helpers queue an added, updated or deleted row on the
 * grid's GridState and raise the applet's click handler by name through AppletEvents, and answers
 * to an open question go through AppletEvents.Answer. Calling Open again builds a new applet, so
 * Rows then shows what is stored. The last two tests call BudgetSegmentDef directly to check its
 * length and count rules.
 */
namespace Welririx.Resources.Tests
{
	using System;
	using System.Data;
	using System.IO;
	using System.Linq;
	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.UI.Cab.Commands;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
	using Xunit;

	// Drives the applet as a host would, on a fresh database file for each test.
	public class BudgetNumberDefinitionTests : IDisposable
	{
		/// <summary>
		/// GetTempFileName creates an empty file, which SQLite opens as a new database; Dispose
		/// deletes it.
		/// </summary>
		private readonly string m_file = Path.GetTempFileName();
		private BudgetNumberDefinitionMainApplet m_applet;

		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets its own file; the
		/// connection string is static and must be set before the applet opens.
		/// </summary>
		public BudgetNumberDefinitionTests()
		{
			Database.ConnectionString = "Data Source=" + m_file;
			Open();
		}

		public void Dispose()
		{
			File.Delete(m_file);
		}

		/// <summary>
		/// Replaces the applet, dropping its message box and state values along with the old grid.
		/// </summary>
		private void Open()
		{
			m_applet = new BudgetNumberDefinitionMainApplet();
			Assert.True(m_applet.Open().IsSuccess);
		}

		private GridState Grid
		{
			get { return (GridState)m_applet.GetControlValueContaining("gridBudgetSegmentsDefinition"); }
		}

		/// <summary>
		/// One string per grid row, as "Position:Length:Separator:Description", for example
		/// "1:4:-:Fund"; the key is left out because the database assigns it.
		/// </summary>
		private string[] Rows()
		{
			return Grid.Rows.Select(row => string.Join(":", new[] { "gcPosition", "gcLength", "gcSeparator", "gcDescription" }
				.Select(cell => row.Cells[cell].Value))).ToArray();
		}

		private object Key(int row)
		{
			return Grid.Rows[row].Cells["gcBudgetSegmentDefKey"].Value;
		}

		/// <summary>
		/// The length is an object so a test can post an int, a numeric string or an empty string,
		/// as a grid cell could hold.
		/// </summary>
		private Result Add(object length, string separator, string description)
		{
			Grid.AddedRows.Add(new GridState.GridRow().SetCell("gcLength", length).SetCell("gcSeparator", separator).SetCell("gcDescription", description));
			return AppletEvents.Raise(m_applet, "OnClickAddBudgetSegmentDefinition");
		}

		private Result Update(object key, object length, string separator, string description)
		{
			Grid.UpdatedRows.Add(new GridState.GridRow().SetCell("gcBudgetSegmentDefKey", key)
				.SetCell("gcLength", length).SetCell("gcSeparator", separator).SetCell("gcDescription", description));
			return AppletEvents.Raise(m_applet, "OnClickUpdateBudgetSegmentDefinition");
		}

		private Result Delete(object key)
		{
			Grid.DeletedKeys.Add(key);
			return AppletEvents.Raise(m_applet, "OnClickDeleteBudgetSegmentDefinition");
		}

		private static void Execute(string sql)
		{
			using (IDbConnection db = Database.Open())
			{
				IDbCommand command = db.CreateCommand();
				command.CommandText = sql;
				command.ExecuteNonQuery();
			}
		}

		private static void AssertSuccess(Result result)
		{
			Assert.True(result.IsSuccess, result.ToString());
		}

		[Fact]
		public void OpenFillsTheGridInPositionOrder()
		{
			// Stored out of order, with position 2 first, to show that the grid is sorted by
			// position and not by insertion.
			Execute("INSERT INTO BudgetSegmentDef (Position, Length, Separator, Description) VALUES (2, 3, '.', 'Department'), (1, 4, '-', 'Fund')");
			Open();
			Assert.Equal(new[] { "1:4:-:Fund", "2:3:.:Department" }, Rows());
		}

		[Fact]
		public void AddStoresTheSegmentAfterTheLast()
		{
			AssertSuccess(Add(4, "-", "Fund"));
			AssertSuccess(Add("3", ".", "Department"));
			Open();
			Assert.Equal(new[] { "1:4:-:Fund", "2:3:.:Department" }, Rows());
		}

		[Fact]
		public void UpdateChangesTheSegmentOfTheKey()
		{
			Add(4, "-", "Fund");
			AssertSuccess(Update(Key(0), "6", "/", "Fund code"));
			Open();
			Assert.Equal(new[] { "1:6:/:Fund code" }, Rows());
		}

		[Fact]
		public void DeleteRemovesTheSegmentOfTheKey()
		{
			Add(4, "-", "Fund");
			Add(3, ".", "Department");
			AssertSuccess(Delete(Key(0)));
			Open();
			Assert.Equal(new[] { "2:3:.:Department" }, Rows());
		}

		[Fact]
		public void MissingKeysAreSkipped()
		{
			Add(4, "-", "Fund");
			// Key 999 is not stored, so both calls are expected to succeed without opening a
			// message box.
			AssertSuccess(Update("999", 6, "/", "Gone"));
			AssertSuccess(Delete("999"));
			Assert.Equal(new[] { "1:4:-:Fund" }, Rows());
			Assert.Null(m_applet.MessageBox);
		}

		[Fact]
		public void ChangesAskFirstWhenBudgetNumbersExist()
		{
			Add(4, "-", "Fund");
			Execute("INSERT INTO BudgetNumber (BudgetNumber) VALUES ('0001-')");

			// With a budget number stored, Add still succeeds but only opens a Yes/No question;
			// the change waits for the answer.
			AssertSuccess(Add(3, ".", "Department"));
			Assert.Equal(CmdShowMessageBox.MessageBoxType.Question, m_applet.MessageBox.Type);
			Assert.Equal(CmdShowMessageBox.MessageBoxButton.YesNo, m_applet.MessageBox.Button);
			Assert.StartsWith("Budget numbers already exist.", m_applet.MessageBox.Text);
			AssertSuccess(AppletEvents.Answer(m_applet, "NO"));
			Assert.Empty(Grid.AddedRows);
			Assert.Equal(new[] { "1:4:-:Fund" }, Rows());

			Add(3, ".", "Department");
			// A lowercase answer is accepted as well as "YES".
			AssertSuccess(AppletEvents.Answer(m_applet, "yes"));
			Assert.Equal(new[] { "1:4:-:Fund", "2:3:.:Department" }, Rows());

			Update(Key(1), 2, ".", "Dept");
			Assert.Equal(new[] { "1:4:-:Fund", "2:3:.:Department" }, Rows());
			AssertSuccess(AppletEvents.Answer(m_applet, "YES"));
			Assert.Equal(new[] { "1:4:-:Fund", "2:2:.:Dept" }, Rows());

			Delete(Key(0));
			Assert.Equal(2, Rows().Length);
			AssertSuccess(AppletEvents.Answer(m_applet, "YES"));
			Assert.Equal(new[] { "2:2:.:Dept" }, Rows());
		}

		[Fact]
		public void ComponentErrorsShowTheirMessageAndAreLogged()
		{
			// Console.Error is captured to read the logged results and is restored in finally, so
			// a failed assertion cannot leave it redirected.
			TextWriter error = Console.Error;
			StringWriter log = new StringWriter();
			Console.SetError(log);
			try
			{
				AssertSuccess(Add("", "-", "Fund"));
				Assert.Equal("The segment length must be at least 1.", m_applet.MessageBox.Text);
				// The failed row stays pending in AddedRows.
				Assert.Single(Grid.AddedRows);

				// Drops that pending row so the next Add posts only its own.
				Grid.AcceptEdits();
				Add(4, "-", "Fund");
				AssertSuccess(Update(Key(0), 11, "-", "Fund"));
				Assert.Equal("A segment may be at most 10 characters long.", m_applet.MessageBox.Text);
				Assert.Single(Grid.UpdatedRows);
			}
			finally
			{
				Console.SetError(error);
			}
			// Logged lines hold Result.ToString, "Severity Code: Message", hence "Error 6793000".
			Assert.Contains("AddBudgetSegmentDefinition: Error 6793000", log.ToString());
			Assert.Contains("UpdateBudgetSegmentDefinition: Error 6793994", log.ToString());
			Assert.Equal(new[] { "1:4:-:Fund" }, Rows());
		}

		[Fact]
		public void CloseClearsThePendingChange()
		{
			Execute("INSERT INTO BudgetNumber (BudgetNumber) VALUES ('0001-')");
			Add(4, "-", "Fund");
			Delete("1");
			// The unanswered question keeps the pending change in these state values, and Close is
			// expected to remove them.
			Assert.NotNull(m_applet.GetStateValue("CurrentRow"));
			Assert.NotNull(m_applet.GetStateValue("CurrentGridKey"));
			m_applet.Close();
			Assert.Null(m_applet.GetStateValue("CurrentRow"));
			Assert.Null(m_applet.GetStateValue("CurrentGridKey"));
		}

		[Fact]
		public void SegmentLengthRules()
		{
			// Length 0 is under 1, giving 6793000; length 11 is over 10, giving 6793994.
			Assert.Equal(6793000L, new BudgetSegmentDef { Length = 0 }.Add().Code);
			Assert.Equal(6793994L, new BudgetSegmentDef { Length = 11 }.Add().Code);
			// Created first but added last, so it takes position 3 and Add sets its key for the
			// later Update.
			BudgetSegmentDef last = new BudgetSegmentDef { Length = 10 };
			// 9 + 1 separator, twice, plus 10 with no separator makes 30.
			AssertSuccess(new BudgetSegmentDef { Length = 9, Separator = "-" }.Add());
			AssertSuccess(new BudgetSegmentDef { Length = 9, Separator = "-" }.Add());
			AssertSuccess(last.Add());
			// 30 characters in all with the separators: one more is too many, while a segment's
			// own length does not count twice on its update.
			Assert.Equal(6793993L, new BudgetSegmentDef { Length = 1 }.Add().Code);
			// Validate excludes the segment's own key, so it counts 20 + 10 = 30, which is not
			// over the limit.
			AssertSuccess(last.Update());
		}

		[Fact]
		public void AtMostTenSegments()
		{
			// Ten segments of one character each stay far under 30, so the eleventh fails on the
			// count of 10, not on length.
			for (int i = 0; i < 10; i++)
				AssertSuccess(new BudgetSegmentDef { Length = 1 }.Add());
			Assert.Equal(6793998L, new BudgetSegmentDef { Length = 1 }.Add().Code);
		}
	}
}
