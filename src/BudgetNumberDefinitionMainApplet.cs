namespace Welririx.Resources
{
	using System;
	using System.ComponentModel;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.CodeDependency;
	using Welririx.Security.Authentication;
	using Welririx.UI.Cab;
	using Welririx.UI.Cab.Events;
	using Welririx.UI.Cab.Commands;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
	using System.Web.UI.WebControls;

	
	/// <summary>
	/// Lets staff add, edit and delete budget segment definitions in a grid, asking for
	/// confirmation first whenever budget numbers already exist.
	/// </summary>
	public class BudgetNumberDefinitionMainApplet : Welririx.UI.Web.VisualApplet
	{

		#region Constants

		// Applet Constants
		private const string m_BUDGET_SEGMENT_DEFINITIONS = "BudgetSegmentDefCollection";
		/// <summary>
		/// Registered in SetDefaultValues under the id m_BUDGET_SEGMENT_DEFINITIONS;
		/// RenderBudgetSegmentDefinitions fetches it back by that id.
		/// </summary>
		private const string m_BUDGET_SEGMENT_DEFINITIONSMoniker = "Welririx.Resources.BudgetSegmentDefCollection";
		private const string m_BUDGET_SEGMENT_DEFINITIONMoniker = "Welririx.Resources.BudgetSegmentDef";

		// Page Constants
		private const string m_BUDGET_NUMBER_DEFINITIONPage = "/BudgetNumberDefinitionMain.aspx";

		#endregion

		#region public Properties

		protected override string PageUrl
		{
			// PagePath comes from the base applet; the page file name is joined onto it.
			get { return PagePath + m_BUDGET_NUMBER_DEFINITIONPage; }
		}

		#endregion

		#region protected Properties

		// Current row selected in grid
		protected Welririx.UI.Web.Controls.GridState.GridRow CurrentRow
		{
			// Held in applet state rather than a local because the confirmation dialog returns on
			// a later request, and Add and Update read the row only then.
			get {return GetStateValue("CurrentRow") as Welririx.UI.Web.Controls.GridState.GridRow; }
			set {SaveStateValue("CurrentRow", value); }
		}

		// Primary key of selected row to delete
		protected Int32 CurrentGridKey
		{
			// Same reason as CurrentRow: the deleted key has to survive until the user answers the
			// dialog.
			get {return Welririx.Core.Converter.CastToInt(GetStateValue("CurrentGridKey")); }
			set {SaveStateValue("CurrentGridKey", value); }
		}

		#endregion


        #region ResultCodes

        /// <summary>
        /// Error codes for this class
        /// </summary>
        public struct ResultCodesApplet
        {
            /// <summary>
            /// Used as the result code for every "component is null" error built in this class.
            /// </summary>
            public static long NULLComponent = 0;

            static ResultCodesApplet()
            {
            } //static ResultCodesApplet
        }// public struct ResultCodesApplet

        #endregion

		#region public Methods

		// set default values
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			// The collection is registered only when base setup succeeds, so a failed base result
			// leaves CompList without it.
			result += base.SetDefaultValues();

			if (result.IsSuccess)
			{
				//set moniker and component id
				base.CompList.Add(m_BUDGET_SEGMENT_DEFINITIONSMoniker, m_BUDGET_SEGMENT_DEFINITIONS);
			}

			return result;
		}

		/// <summary>
		/// CleanUpStateSetting
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			//cleanup of state variables done here	
			ClearStateValue("CurrentRow");
			// Both confirmation values are cleared here so a stale row or key cannot feed a later
			// Add, Update or Delete.
			ClearStateValue("CurrentGridKey");
		}

		// initialize the page
		public override Result InitView()
		{
			// Set default return result
			Result result = Result.Success;

			// view main page
			result += SetViewPage(PageUrl);

			return result;
		}

		// Before the page is displayed, gridBudgetSegmentsDefinition is
		// filled by the components through calling RenderBudgetSegmentDefinitions()
		protected override Result InitialLoad()
		{
			// Set default return result
			Result result = Result.Success;

			// Display main page
			result += base.InitialLoad();

			// Only proceed with rendering if initial loading of page 
			// components has succeeded.
			if (result.IsSuccess)
				// calling RenderBudgetSegmentDefinitions()
				result += RenderBudgetSegmentDefinitions();
			// Rendering is skipped when base.InitialLoad fails, so the grid stays unbound on that
			// path.
			return result;
		}

		/// <summary>
		/// OnClickAddBudgetSegmentDefinition - event fires when the Add toolbar button is selected
		/// </summary>
		/// <param name="obj">Multi-purpose parameter. If null then called from the Add button on toolbar</param>
		/// <returns>OpenMessageBox possible result codes</returns>
		public Result OnClickAddBudgetSegmentDefinition(params object[] obj)
		{
			// Set default return result
			Result result = Result.Success;
			bool validatePass = false;

			// Empty arguments mean the toolbar button raised the call; otherwise this is the
			// message box callback and obj[0] carries the answer.
			if (obj == null || obj.Length == 0)
			{
				//get BudgetSegmentDefinition grid
				GridState gridBudgetSegmentDefinition = GetControlValueContaining("gridBudgetSegmentsDefinition") as GridState;
				// Only the first added row is taken; more than one added row in a single post is
				// not handled, and an empty list throws.
				CurrentRow = gridBudgetSegmentDefinition.AddedRows[0];
				// This returns true only when no budget numbers exist; otherwise a question box
				// opens with this method as its callback and false is returned, so the add runs on
				// the callback instead.
				validatePass=ValidatePageControls(new EventDelegate(OnClickAddBudgetSegmentDefinition));
			}
			else
			{
				// Any answer other than "YES" (ignoring case) counts as No; the grid is then
				// refreshed to drop the pending edit.
				validatePass = obj[0].ToString().ToUpper()=="YES";
				if (!validatePass)
				{
					GridState gridBudgetSegmentDefinition = GetControlValueContaining("gridBudgetSegmentsDefinition") as GridState;
					result = gridBudgetSegmentDefinition.Refresh(true);
				}
			}

			if (validatePass)
			{
				// Add BudgetSegmentDefinition
				result += AddBudgetSegmentDefinition();
			}

			return result;
		}
		/// <summary>
		/// Same two-pass confirmation flow as the add handler, but it takes the first updated row.
		/// </summary>
		public Result OnClickUpdateBudgetSegmentDefinition(params object[] obj)
		{
			// Set default return result
			Result result = Result.Success;
			bool validatePass = false;

			if (obj == null || obj.Length == 0)
			{
				//get BudgetSegmentDefinition grid
				GridState gridBudgetSegmentDefinition = GetControlValueContaining("gridBudgetSegmentsDefinition") as GridState;
				CurrentRow = gridBudgetSegmentDefinition.UpdatedRows[0];
				validatePass=ValidatePageControls(new EventDelegate(OnClickUpdateBudgetSegmentDefinition));
			}
			else
			{
				validatePass = obj[0].ToString().ToUpper()=="YES";
				if (!validatePass)
				{
					GridState gridBudgetSegmentDefinition = GetControlValueContaining("gridBudgetSegmentsDefinition") as GridState;
					result = gridBudgetSegmentDefinition.Refresh(true);

				}
			}

			if (validatePass)
			{
				// Update BudgetSegmentDefinition
				result += UpdateBudgetSegmentDefinition();
			}

			return result;
		}

		/// <summary>
		/// OnClickDeleteBudgetSegmentDefinition - event fires when the Delete toolbar button is selected
		/// </summary>
		/// <returns>OpenMessageBox possible result codes</returns>
		public Result OnClickDeleteBudgetSegmentDefinition(params object[] obj)
		{
			// Set default return result
			Result result = Result.Success;
			// Same two-pass flow; the delete path stores only the key, not the whole row.
			bool validatePass = false;

			// First check to determine message box displayed or 
			// previously displayed message box returned 'DataChanged' response
			if (obj == null || obj.Length == 0)
			{
				// Set variables to use after message box is confirmed
				GridState gridBudgetSegmentDefinition = GetControlValueContaining("gridBudgetSegmentsDefinition") as GridState;
				// Only the first deleted key is used.
				CurrentGridKey = Converter.CastToInt(gridBudgetSegmentDefinition.DeletedKeys[0]);
				validatePass=ValidatePageControls(new EventDelegate(OnClickDeleteBudgetSegmentDefinition));
			}
			else
			{
				validatePass = obj[0].ToString().ToUpper()=="YES";
				// refresh Grid
				if (!validatePass)
				{
					GridState gridBudgetSegmentDefinition = GetControlValueContaining("gridBudgetSegmentsDefinition") as GridState;
					result = gridBudgetSegmentDefinition.Refresh(true);

				}
			}

			if (validatePass)
			{
				// Delete BudgetSegmentDefinition
				result += DeleteBudgetSegmentDefinition();
			}

			return result;
		}

		/// <summary>
		/// Returns true when the change can go ahead at once, and false when a confirmation box was
		/// opened instead or when budget numbers exist.
		/// </summary>
		public bool ValidatePageControls(EventDelegate callbackMethod)
		{
			//check if BudgetNumber is created. If yes, ask if continue
			//get BudgetNumberCollection
			bool validatePass = false;
			Result result = Result.Success;
			IBudgetNumberCollection budgetNumberCollection = NewComponent<IBudgetNumberCollection>();
			result = budgetNumberCollection.Load();
			// A failed load opens no box, and the throw below surfaces the failure as an exception
			// instead of a false return.
			if (result.IsSuccess && budgetNumberCollection.Count>0)
			{
				// Open Question Message Box
				result = OpenMessageBox(LoadLocalString("BudgetNumberExistWarning"),
					CmdShowMessageBox.MessageBoxType.Question,
					callbackMethod,
					CmdShowMessageBox.MessageBoxButton.YesNo
					);
			}
			else if (result.IsSuccess)
			{
				// No budget numbers exist - continue without asking
				validatePass = true;
			}

			// Determine if result is success using extensibilty
			if (!result.IsSuccess)
				throw new ResultException(result);

			return validatePass;
		}



		#endregion

        #region private Methods

        // Populates the BudgetSegmentDefinition Grid with data
		private Result RenderBudgetSegmentDefinitions()
		{
			// Set default return result
			Result result = Result.Success;
			// A null here means the component was never registered or is of another type; either
			// way it is reported as a NULLComponent error.
			IBudgetSegmentDefCollection budgetSegmentDefCollection = CompList.GetByID(m_BUDGET_SEGMENT_DEFINITIONS) as IBudgetSegmentDefCollection;
			if (budgetSegmentDefCollection !=null)
			{
				// The order must be set before Load, so rows come back sorted by Position.
				result += budgetSegmentDefCollection.SetOrderBy("Position", OrderByDirection.Ascending);
				result += budgetSegmentDefCollection.Load();
			}
			else
			{
				// Return an application specific result if the collection is not available
				result += new Result(this,
					ResultCodesApplet.NULLComponent,
					ResultSeverity.Error,	"BudgetSegmentDefCollection component is null in RenderBudgetSegmentDefinitions");
			}

			//Rebind the grid
			if (result.IsSuccess)
			{
				GridState gridBudgetSegmentDefinition = GetControlValueContaining("gridBudgetSegmentsDefinition") as GridState;
				if (gridBudgetSegmentDefinition != null)
				{
					// Pending grid edits are accepted before the refresh so the reloaded rows
					// replace them rather than being merged.
					result += gridBudgetSegmentDefinition.AcceptEdits();
					result += gridBudgetSegmentDefinition.Refresh(true);
				}
			}

			return result;
		}

		/// <summary>
		/// AddBudgetSegmentDefinition - create a new component  
		/// </summary>
		/// <returns>Integrate Logic possible result codes</returns>
		private Result AddBudgetSegmentDefinition()
		{
			// Set default return result
			Result result = Result.Success;

			// Control whether rendering of grid occurs - used when erroring
			// if error is displayable, rendering needs to occur to display error,
			// otherwise, no rendering should occur.
			bool bRender = true;

			// Get rows from Grid control and set fields of data access component
			GridState.GridRow currentRow = CurrentRow;

			// Get component by type-casting to the component type of interest
			IBudgetSegmentDef budgetSegmentDef = NewComponent(m_BUDGET_SEGMENT_DEFINITIONMoniker, CurrentUser) as IBudgetSegmentDef;

			if (budgetSegmentDef != null)
			{
				// Only Length, Separator and Description come from the grid; the key and any
				// position are left to the component.
				budgetSegmentDef.Length = Converter.CastToInt(currentRow.Cells["gcLength"].Value);
				budgetSegmentDef.Separator = Converter.CastToString(currentRow.Cells["gcSeparator"].Value);
				budgetSegmentDef.Description = Converter.CastToString(currentRow.Cells["gcDescription"].Value);

                result += budgetSegmentDef.Add();
			}
			else
			{
				// Return an application specific result if the budgetSegmentDef is not instantiated
				result += new Result(this,
					ResultCodesApplet.NULLComponent,
					ResultSeverity.Error,	"BudgetSegmentDef component is null in AddBudgetSegmentDefinition");
			}

			// Check if valid result. If so, call DisplayLocalErrorMessages method to check
			// for error's to display to the user via an error dialog.  If there are no 
			// application specific errors, then display error to the end user via the ErrorHandler
			if (!result.IsSuccess)
			{
				// Don't render if not successful result of update because error will
				// be returned to an error dialog box that the user must accept.
				bRender = false;

				// Determine if error generated by data-base should be displayed
				// to the user in an error dialog.
				bool bHandled = false;
				// The error code is read before result is overwritten, and the messages' own
				// result is added onto the original failure.
				result += DisplayLocalErrorMessages(result.Code, out bHandled);
				// A known code is logged and turned into success so the user sees a dialog and not
				// an error page; an unknown code stays as a failure for the framework to handle.
				if (bHandled)
				{
					// Log error message to error console for symbol for developer to debug
					ServerApplication.LogEntry("AddBudgetSegmentDefinition", result);

					// Set return result to success to indicate that the error will
					// return to the end user in a dialog, not an error page.
					result = Result.Success;
				}
			} // if (!result.IsSuccess)

			// Render success by rendering container control
			if (bRender)
				result += RenderBudgetSegmentDefinitions();

			return result;
		}

		/// <summary>
		/// UpdateBudgetSegmentDefinition - event: update-BudgetSegmentDefinition occurred 
		/// </summary>
		/// <returns>possible result codes</returns>
		private Result UpdateBudgetSegmentDefinition()
		{
			// Set default return result
			Result result = Result.Success;

			// Control whether rendering of grid occurs - used when erroring
			// if error is displayable, rendering needs to occur to display error,
			// otherwise, no rendering should occur.
			bool bRender = true;

			// Get rows from Grid control and set fields of data access component
			GridState.GridRow currentRow = CurrentRow;

			// Get component by type-casting to the component type of interest.
			IBudgetSegmentDef budgetSegmentDef = NewComponent(m_BUDGET_SEGMENT_DEFINITIONMoniker, CurrentUser) as IBudgetSegmentDef;

			if (budgetSegmentDef != null)
			{
				// The key comes from a hidden grid column; the record is reloaded so that fields
				// not on the grid keep their stored values.
				budgetSegmentDef.BudgetSegmentDefKey = Converter.CastToInt(currentRow.Cells["gcBudgetSegmentDefKey"].Value);
				result += budgetSegmentDef.LoadByKey();
				// When no row is found for the key, the update is silently skipped and the grid is
				// still re-rendered.
				if ((result.IsSuccess) && (!result.IsNoDataFound))
				{
					budgetSegmentDef.Length = Converter.CastToInt(currentRow.Cells["gcLength"].Value);
					budgetSegmentDef.Separator = Converter.CastToString(currentRow.Cells["gcSeparator"].Value);
					budgetSegmentDef.Description = Converter.CastToString(currentRow.Cells["gcDescription"].Value);

					result += budgetSegmentDef.Update();

				}
			}
			else
			{
				// Return an application specific result if the budgetSegmentDef is not instantiated
				result += new Result(this,
					ResultCodesApplet.NULLComponent,
					ResultSeverity.Error,	"BudgetSegmentDef component is null in UpdateBudgetSegmentDefinition");
			}

			// Check if valid result. If so, call DisplayLocalErrorMessages method to check
			// for error's to display to the user via an error dialog.  If there are no 
			// application specific errors, then display error to the end user via the ErrorHandler
			if (!result.IsSuccess)
			{
				// Don't render if not successful result of update because error will
				// be returned to an error dialog box that the user must accept.
				bRender = false;

				// Determine if error generated by data-base should be displayed
				// to the user in an error dialog.
				bool bHandled = false;
				result += DisplayLocalErrorMessages(result.Code, out bHandled);
				if (bHandled)
				{
					// Log error message to error console for symbol for developer to debug
					ServerApplication.LogEntry("UpdateBudgetSegmentDefinition", result);

					// Set return result to success to indicate that the error will
					// return to the end user in a dialog, not an error page.
					result = Result.Success;
				}
			} // if (!result.IsSuccess)

			// Render success by rendering container control
			if (bRender)
				result += RenderBudgetSegmentDefinitions();

			return result;
		}

		/// <summary>
		/// DeleteBudgetSegmentDefinition - event: delete-BudgetSegmentDefinition occurred 
		/// </summary>
		/// <returns>Delete-BudgetSegmentDefinition possible result codes</returns>
		private Result DeleteBudgetSegmentDefinition()
		{
			// Set default return result
			Result result = Result.Success;

			// Control whether rendering of grid occurs - used when erroring
			// if error is displayable, rendering needs to occur to display error,
			// otherwise, no rendering should occur.
			bool bRender = true;

			// Get component by type-casting to the component type of interest.
			IBudgetSegmentDef budgetSegmentDef = NewComponent(m_BUDGET_SEGMENT_DEFINITIONMoniker, CurrentUser) as IBudgetSegmentDef;
			if (budgetSegmentDef != null)
			{

				budgetSegmentDef.BudgetSegmentDefKey = CurrentGridKey;
				//Load component
				result += budgetSegmentDef.LoadByKey();

				// When the row no longer exists, nothing is deleted and no error is shown.
				if ((result.IsSuccess) && (!result.IsNoDataFound))
				{
					//delete it
					result += budgetSegmentDef.Delete();
				}
			}
			else
			{
				// Return an application specific result if the budgetSegmentDef is not instantiated
				result += new Result(this,
					ResultCodesApplet.NULLComponent,
					ResultSeverity.Error,	"BudgetSegmentDef component is null in DeleteBudgetSegmentDefinition");
			}

			// Check if valid result. If so, call DisplayLocalErrorMessages method to check
			// for error's to display to the user via an error dialog.  If there are no 
			// application specific errors, then display error to the end user via the ErrorHandler
			if (!result.IsSuccess)
			{
				// Don't render if not successful result of update because error will
				// be returned to an error dialog box that the user must accept.
				bRender = false;

				// Determine if error generated by data-base should be displayed
				// to the user in an error dialog.
				bool bHandled = false;
				result += DisplayLocalErrorMessages(result.Code, out bHandled);
				if (bHandled)
				{
					// Log error message to error console for symbol for developer to debug
					ServerApplication.LogEntry("DeleteBudgetSegmentDefinition", result);

					// Set return result to success to indicate that the error will
					// return to the end user in a dialog, not an error page.
					result = Result.Success;
				}
			} // if (!result.IsSuccess)

			// Render success by rendering container control
			if (bRender)
				result += RenderBudgetSegmentDefinitions();

			return result;
		}

        private Result DisplayLocalErrorMessages(long p_lResultCode, out bool p_bHandled)
        {
            Result result = Result.Success;

            // By default, set the handled portion indicating that the errors
            // handled by this method should be displayed to the end user (via
            // an error dialog) (Handled = true) or used by the framework's error
            // handling to display via either an error dialog or an error page.
            p_bHandled = true;

            // Each known component error code maps to a local string id; any other code leaves
            // p_bHandled false.
            if (p_lResultCode == 6793000L)
            {
                result += DisplayMessage("InvalidBudgetSegmentLength");
            }
            else if (p_lResultCode == 6793993L)
            {
                result += DisplayMessage("BudgetNumberLengthExceeded");
            }
            else if (p_lResultCode == 6793998L)
            {
                result += DisplayMessage("MaxAllowedSegmentsExceeded");
            }
            else if (p_lResultCode == 6793994L)
            {
                result += DisplayMessage("SegmentLengthExceeded");
            }
            else if (p_lResultCode == 6793996L)
            {
                result += DisplayMessage("BudgetNumberExists");
            }
            else if (p_lResultCode == 6793995L)
            {
                result += DisplayMessage("SegmentCodeExists");
            }
            else
            {
                p_bHandled = false;
            }
            return result;
        }// private Result DisplayLocalErrorMessages(long p_lResultCode, out bool p_bHandled)

		// Displays information message to end user. Only called from the
		// DisplayLocalErrorMessages method.
		private Result DisplayMessage(string p_sMsgID)
		{
			// Set default return result
			Result result = Result.Success;

			// Retrieve localized string from server resource file
			string localizedString = p_sMsgID;
			// Without a string table, the message id itself is shown as the text.
			if (ServerApplication.Strings != null)
				result += ServerApplication.Strings.LoadLocalString(ref localizedString,
					this, p_sMsgID);

			// An empty localized string opens no box, yet the error still counts as handled.
			if (result.IsSuccess && localizedString!= null && localizedString.Length>0)
			{
				// Display error message to end user
				result += OpenMessageBox(localizedString);
			}

			return result;
		}
		#endregion
            }
}
