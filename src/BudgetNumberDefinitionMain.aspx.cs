namespace Welririx.Resources
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.CodeDependency;
	using Welririx.UI.Cab;
	using Welririx.UI.Cab.Events;
	using Welririx.UI.Cab.Commands;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Data;
	using Welririx.UI.Web.Events;

	/// <summary>
	/// Page half of the budget number definition applet; the applet opens it through its PageUrl,
	/// and the grid and navigation bar are declared here for the applet to read by name.
	/// </summary>
	public class BudgetNumberDefinitionMain : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.Grid gridBudgetSegmentsDefinition;
		protected Welririx.UI.Web.Controls.NavigationBar navBar;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		///		Raises the Init event.
		/// </summary>
		/// <param name="e">An <see cref="System.EventArgs">EventArgs</see> that contains the event data.</param>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit so that Page_Load is attached before the
			// Load event can be raised.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
