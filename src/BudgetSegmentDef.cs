namespace Welririx.Resources
{
	using System;
	using System.Data;
	using System.IO;
	using Welririx.Core;
	using Welririx.Core.Data;

	/// <summary>
	/// One budget segment definition, as the applet adds, updates and deletes it.
	/// </summary>
	public interface IBudgetSegmentDef
	{
		int BudgetSegmentDefKey { get; set; }
		int Length { get; set; }
		string Separator { get; set; }
		string Description { get; set; }
		Result LoadByKey();
		Result Add();
		Result Update();
		Result Delete();
	}

	/// <summary>
	/// Business component of one row of table BudgetSegmentDef; Add and Update keep the segment
	/// rules and return the result codes that the applet maps to its local messages.
	/// </summary>
	public class BudgetSegmentDef : IBudgetSegmentDef
	{
		private const int m_MAX_SEGMENTS = 10;
		private const int m_MAX_SEGMENT_LENGTH = 10;
		private const int m_BUDGET_NUMBER_LENGTH = 30;
		internal const string m_COLUMNS = "BudgetSegmentDefKey, Position, Length, Separator, Description";

		public int BudgetSegmentDefKey { get; set; }
		public int Position { get; set; }
		public int Length { get; set; }
		public string Separator { get; set; } = string.Empty;
		public string Description { get; set; } = string.Empty;

		// Reads a row selected with the columns m_COLUMNS.
		internal void Fill(IDataRecord record)
		{
			BudgetSegmentDefKey = Convert.ToInt32(record[0]);
			Position = Convert.ToInt32(record[1]);
			Length = Convert.ToInt32(record[2]);
			Separator = Converter.CastToString(record[3]);
			Description = Converter.CastToString(record[4]);
		}

		// Loads the row of BudgetSegmentDefKey; a no-data result when there is none.
		public Result LoadByKey()
		{
			using (IDbConnection db = BudgetDatabase.Open())
			using (IDataReader reader = BudgetDatabase.Command(db, "SELECT " + m_COLUMNS +
				" FROM BudgetSegmentDef WHERE BudgetSegmentDefKey = @p0", BudgetSegmentDefKey).ExecuteReader())
			{
				if (!reader.Read())
					return Result.NoDataFound;
				Fill(reader);
			}
			return Result.Success;
		}

		// Adds the segment after the last one and takes its new key.
		public Result Add()
		{
			using (IDbConnection db = BudgetDatabase.Open())
			{
				Result result = Validate(db, true);
				if (result.IsSuccess)
				{
					Position = Convert.ToInt32(BudgetDatabase.Command(db,
						"SELECT IFNULL(MAX(Position), 0) + 1 FROM BudgetSegmentDef").ExecuteScalar());
					BudgetSegmentDefKey = Convert.ToInt32(BudgetDatabase.Command(db,
						"INSERT INTO BudgetSegmentDef (Position, Length, Separator, Description) VALUES (@p0, @p1, @p2, @p3); SELECT last_insert_rowid()",
						Position, Length, Separator, Description).ExecuteScalar());
				}
				return result;
			}
		}

		public Result Update()
		{
			using (IDbConnection db = BudgetDatabase.Open())
			{
				Result result = Validate(db, false);
				if (result.IsSuccess)
					BudgetDatabase.Command(db, "UPDATE BudgetSegmentDef SET Length = @p1, Separator = @p2, Description = @p3 WHERE BudgetSegmentDefKey = @p0",
						BudgetSegmentDefKey, Length, Separator, Description).ExecuteNonQuery();
				return result;
			}
		}

		public Result Delete()
		{
			using (IDbConnection db = BudgetDatabase.Open())
				BudgetDatabase.Command(db, "DELETE FROM BudgetSegmentDef WHERE BudgetSegmentDefKey = @p0", BudgetSegmentDefKey).ExecuteNonQuery();
			return Result.Success;
		}

		// The segment rules, checked against all other segments.
		private Result Validate(IDbConnection db, bool adding)
		{
			if (Length < 1)
				return new Result(this, 6793000L, ResultSeverity.Error, "InvalidBudgetSegmentLength");
			if (Length > m_MAX_SEGMENT_LENGTH)
				return new Result(this, 6793994L, ResultSeverity.Error, "SegmentLengthExceeded");
			using (IDataReader others = BudgetDatabase.Command(db, "SELECT COUNT(*), IFNULL(SUM(Length + LENGTH(Separator)), 0)" +
				" FROM BudgetSegmentDef WHERE BudgetSegmentDefKey <> @p0", BudgetSegmentDefKey).ExecuteReader())
			{
				others.Read();
				if (adding && Convert.ToInt32(others[0]) >= m_MAX_SEGMENTS)
					return new Result(this, 6793998L, ResultSeverity.Error, "MaxAllowedSegmentsExceeded");
				if (Convert.ToInt32(others[1]) + Length + Separator.Length > m_BUDGET_NUMBER_LENGTH)
					return new Result(this, 6793993L, ResultSeverity.Error, "BudgetNumberLengthExceeded");
			}
			return Result.Success;
		}
	}

	/// <summary>
	/// Opens the database for the budget components, with the tables of BudgetNumberDefinition.sql.
	/// </summary>
	internal static class BudgetDatabase
	{
		public static IDbConnection Open()
		{
			IDbConnection connection = Database.Open();
			using (StreamReader schema = new StreamReader(typeof(BudgetDatabase).Assembly.GetManifestResourceStream("BudgetNumberDefinition.sql")))
				Command(connection, schema.ReadToEnd()).ExecuteNonQuery();
			return connection;
		}

		// A command whose values are the parameters @p0, @p1, ...
		public static IDbCommand Command(IDbConnection connection, string sql, params object[] values)
		{
			IDbCommand command = connection.CreateCommand();
			command.CommandText = sql;
			for (int i = 0; i < values.Length; i++)
			{
				IDbDataParameter parameter = command.CreateParameter();
				parameter.ParameterName = "@p" + i;
				parameter.Value = values[i];
				command.Parameters.Add(parameter);
			}
			return command;
		}
	}
}
