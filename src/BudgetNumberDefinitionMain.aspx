<%@ Page language="c#" Codebehind="BudgetNumberDefinitionMain.aspx.cs" AutoEventWireup="false" Inherits="Welririx.Resources.BudgetNumberDefinitionMain" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:NavigationBar id="navBar" runat="server" />
<wx:Grid id="gridBudgetSegmentsDefinition" ComponentID="BudgetSegmentDefCollection" runat="server" />
