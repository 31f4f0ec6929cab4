<%@ Page Language="C#" %>
<%@ Import Namespace="Ixlelin.UserPanel" %>
<script runat="server">
    UID02152AUI _UID02152AUI;

    protected override void OnInit(EventArgs e)
    {
        base.OnInit(e);
        _UID02152AUI = new UID02152AUI();
        _UID02152AUI.OnInit(Context);
        _UID02152AUI.Process();
    }

    protected override void Render(HtmlTextWriter writer)
    {
        _UID02152AUI.Render(writer);
    }
</script>
