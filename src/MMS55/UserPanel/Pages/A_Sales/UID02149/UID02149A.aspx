<%@ Page Language="C#" %>
<%@ Import Namespace="Ixlelin.UserPanel" %>
<script runat="server">
protected override void Render(HtmlTextWriter objTextWriter)
{
    UID02149AUI objUID02149AUI = new UID02149AUI();
    objUID02149AUI.OnInit(Context);
    objUID02149AUI.Process();
    objUID02149AUI.Render(objTextWriter);
}
</script>
