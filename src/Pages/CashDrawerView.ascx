<%@ Control Language="C#" Inherits="Welririx.Cashiering.CashDrawerView" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:Label ID="lblCashDrawerKey" Bind="CashDrawer.CashDrawerKey" InfoViewerEnabled="true" InfoViewer="OnDrawerInfoviewerClicked" runat="server" />
<wx:Label ID="lblDrawerStatus" Bind="CashDrawer.DrawerStatus" runat="server" />
<wx:ColorGroupArea ID="gaDrawerActions" runat="server" />
<wx:TabPage ID="tpDrawerTransactions_DrawerTransactions" runat="server" />
<wx:TabPage ID="tpDrawerTransactions_CashTransactions" runat="server" />
<wx:TabPage ID="tpDrawerTransactions_CheckTransactions" runat="server" />
<wx:TabPage ID="tpDrawerTransactions_CreditTransactions" runat="server" />
<wx:TabPage ID="tpDrawerTransactions_DebitTransactions" runat="server" />
<wx:TabPage ID="tpDrawerTransactions_EscrowTransactions" runat="server" />
<wx:TabPage ID="tpDrawerTransactions_MiscTransactions" runat="server" />
