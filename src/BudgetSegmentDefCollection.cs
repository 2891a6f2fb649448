namespace Welririx.Resources
{
	using System.Collections.Generic;
	using System.Data;
	using Welririx.Core;
	using Welririx.Core.Data;

	/// <summary>
	/// The budget segment definitions that the applet's grid shows.
	/// </summary>
	public interface IBudgetSegmentDefCollection
	{
		Result SetOrderBy(string column, OrderByDirection direction);
		Result Load();
	}

	/// <summary>
	/// All rows of table BudgetSegmentDef, in the order set by SetOrderBy.
	/// </summary>
	public class BudgetSegmentDefCollection : List<BudgetSegmentDef>, IBudgetSegmentDefCollection
	{
		private string m_orderBy = "BudgetSegmentDefKey";

		public Result SetOrderBy(string column, OrderByDirection direction)
		{
			// A column name can't be a parameter, so it is quoted as an identifier.
			m_orderBy = "\"" + column.Replace("\"", "\"\"") + "\"" + (direction == OrderByDirection.Descending ? " DESC" : "");
			return Result.Success;
		}

		public Result Load()
		{
			Clear();
			using (IDbConnection db = BudgetDatabase.Open())
			using (IDataReader reader = BudgetDatabase.Command(db, "SELECT " + BudgetSegmentDef.m_COLUMNS +
				" FROM BudgetSegmentDef ORDER BY " + m_orderBy).ExecuteReader())
			{
				while (reader.Read())
				{
					BudgetSegmentDef item = new BudgetSegmentDef();
					item.Fill(reader);
					Add(item);
				}
			}
			return Result.Success;
		}
	}
}
