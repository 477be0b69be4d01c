// Stands in for Outlook's windows (Microsoft.Office.Interop.Outlook.Explorer, Inspector), which the add-in's form region
// collections name; the host shows no Outlook window, so nothing hands one out.
namespace Microsoft.Office.Interop.Outlook
{
    public interface Explorer
    {
    }

    public interface Inspector
    {
    }
}
