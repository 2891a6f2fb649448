// Stand-in for the applet framework's core (its maker's, not to be had): results, conversion,
// the data layer on SQLite, the component list and factory, and the signed-in user.
namespace Welririx.Core
{
	using System;

	/// <summary>Severity of a result, least severe first.</summary>
	public enum ResultSeverity { Success, NoDataFound, Error }

	/// <summary>Outcome of a framework or component call.</summary>
	public class Result
	{
		public static readonly Result Success = new Result(null, 0, ResultSeverity.Success, null);
		/// <summary>What a component returns when the row it looks for is not there.</summary>
		public static readonly Result NoDataFound = new Result(null, 0, ResultSeverity.NoDataFound, "No data found");

		public Result(object source, long code, ResultSeverity severity, string message)
		{
			Code = code;
			Severity = severity;
			Message = message;
		}

		public long Code { get; private set; }
		public ResultSeverity Severity { get; private set; }
		public string Message { get; private set; }
		public bool IsSuccess { get { return Severity != ResultSeverity.Error; } }
		public bool IsNoDataFound { get { return Severity == ResultSeverity.NoDataFound; } }

		// Keeps the more severe of the two results, the first one on a tie.
		public static Result operator +(Result a, Result b)
		{
			return b.Severity > a.Severity ? b : a;
		}

		public override string ToString()
		{
			return Severity + " " + Code + ": " + Message;
		}
	}

	public class ResultException : Exception
	{
		public ResultException(Result result) : base(result.ToString())
		{
		}
	}

	public static class Converter
	{
		public static int CastToInt(object value)
		{
			int number;
			return int.TryParse(CastToString(value), out number) ? number : 0;
		}

		public static string CastToString(object value)
		{
			return value == null || value is DBNull ? string.Empty : value.ToString();
		}
	}
}

namespace Welririx.Core.Data
{
	using System.Data;
	using Mono.Data.Sqlite;

	public enum OrderByDirection { Ascending, Descending }

	/// <summary>The data layer: SQLite stands in for the product's database server.</summary>
	public static class Database
	{
		/// <summary>Set by the host, e.g. "Data Source=budget.db".</summary>
		public static string ConnectionString { get; set; }

		public static IDbConnection Open()
		{
			IDbConnection connection = new SqliteConnection(ConnectionString);
			connection.Open();
			return connection;
		}
	}
}

namespace Welririx.Core.Business
{
	using System.Collections.Generic;
	using Welririx.CodeDependency;

	/// <summary>The components an applet keeps, each under its id.</summary>
	public class ComponentList
	{
		private readonly Dictionary<string, object> m_components = new Dictionary<string, object>();

		public void Add(string moniker, string id)
		{
			m_components[id] = ComponentFactory.Create(moniker);
		}

		public object GetByID(string id)
		{
			object component;
			return m_components.TryGetValue(id, out component) ? component : null;
		}
	}
}

namespace Welririx.CodeDependency
{
	using System;
	using System.Linq;

	public static class ComponentFactory
	{
		/// <summary>Finds a loaded class by its full name; null when there is none.</summary>
		public static Type FindType(string fullName)
		{
			return AppDomain.CurrentDomain.GetAssemblies()
				.Select(assembly => assembly.GetType(fullName))
				.FirstOrDefault(type => type != null);
		}

		/// <summary>Creates the class that the moniker names by its full name; null when there is none.</summary>
		public static object Create(string moniker)
		{
			Type type = FindType(moniker);
			return type == null ? null : Activator.CreateInstance(type);
		}

		/// <summary>Creates the class that implements the interface T, from T's own assembly.</summary>
		public static T Create<T>() where T : class
		{
			Type type = typeof(T).Assembly.GetTypes()
				.First(candidate => candidate.IsClass && !candidate.IsAbstract && typeof(T).IsAssignableFrom(candidate));
			return (T)Activator.CreateInstance(type);
		}
	}
}

namespace Welririx.Security.Authentication
{
	/// <summary>Sign-in stand-in: the signed-in user that the applet hands to its components.</summary>
	public class User
	{
	}
}
