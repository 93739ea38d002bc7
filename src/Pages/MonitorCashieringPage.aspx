<%@ Page Language="C#" Inherits="Welririx.Cashiering.MonitorCashieringPage" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<html>
<body>
  <form runat="server">
    <wx:DropDownBox ID="ddbDrawerStatus" runat="server" />
    <wx:Tree ID="trMonitorCashiering" runat="server" />
    <wx:UserControlContainer ID="uccDetailInfo" runat="server" />
  </form>
</body>
</html>
