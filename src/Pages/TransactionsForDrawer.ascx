<%@ Control Language="C#" Inherits="Welririx.Cashiering.TransactionsForDrawer" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:Grid ID="grdDrawerTransTemplate" runat="server">
  <wx:GridColumn ID="gcTranNo" HeaderText="Tran #" Bind="RegisterTransaction.RegisterTransactionNumber" />
  <wx:GridColumn ID="gcTender" HeaderText="Tender" Bind="RegisterTransaction.Tender" />
  <wx:GridColumn ID="gcAmount" HeaderText="Amount" Bind="RegisterTransaction.Amount" Format="Currency" DecimalPlaces="2" />
  <wx:GridColumn ID="gcStatus" HeaderText="Status" Bind="RegisterTransaction.Status" />
  <wx:GridColumn ID="gcCashier" HeaderText="Cashier" Bind="RegisterTransaction.Cashier.Name" />
  <wx:GridColumn ID="gcRegister" HeaderText="Register" Bind="RegisterTransaction.CashRegister.RegisterID" />
</wx:Grid>
