<%@ Control Language="C#" Inherits="Welririx.Cashiering.GroupCashDrawersView" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:Grid ID="grdGroupCashDrawers" Title="Register Group Cash Drawers" Bind="CashDrawersByGroup" runat="server">
  <wx:GridColumn ID="gcCashDrawerKey" HeaderText="Drawer #" Bind="CashDrawer.CashDrawerKey" />
  <wx:GridColumn ID="gcRegisterGroup" HeaderText="Register Group" Bind="CashDrawer.CurrentRegisterGroup" />
  <wx:GridColumn ID="gcRegister" HeaderText="Register" Bind="CashDrawer.CashRegister.RegisterID" />
  <wx:GridColumn ID="gcCashier" HeaderText="Cashier" Bind="CashDrawer.Cashier.Name" />
  <wx:GridColumn ID="gcStatus" HeaderText="Status" Bind="CashDrawer.DrawerStatus" />
  <wx:GridColumn ID="gcTotal" HeaderText="Total" Bind="CashDrawer.TotalBalance" Format="Currency" DecimalPlaces="2" />
</wx:Grid>
