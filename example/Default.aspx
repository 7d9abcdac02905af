<%@ Page Language="C#" %>
<%@ Register TagPrefix="cc" Namespace="WebControls" Assembly="WebControls" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        Pager.RecordCount = 42;
    }
</script>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>PagerBar</title></head>
<body>
    <cc:PagerBar ID="Pager" runat="server" PageSize="5" PagerCssClass="pager" />
</body>
</html>
