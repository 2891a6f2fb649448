namespace Welririx.Resources
{
	using System.Collections.Generic;
	using System.Data;
	using Welririx.Core;

	/// <summary>
	/// The budget numbers that exist; the applet asks before changing segments when there are any.
	/// </summary>
	public interface IBudgetNumberCollection
	{
		Result Load();
		int Count { get; }
	}

	/// <summary>
	/// All budget numbers of table BudgetNumber.
	/// </summary>
	public class BudgetNumberCollection : List<string>, IBudgetNumberCollection
	{
		public Result Load()
		{
			Clear();
			using (IDbConnection db = BudgetDatabase.Open())
			using (IDataReader reader = BudgetDatabase.Command(db, "SELECT BudgetNumber FROM BudgetNumber").ExecuteReader())
			{
				while (reader.Read())
					Add(reader.GetString(0));
			}
			return Result.Success;
		}
	}
}
