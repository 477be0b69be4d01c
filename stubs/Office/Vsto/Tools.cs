// Stands in for the VSTO runtime's Microsoft.Office.Tools.CustomTaskPaneCollection: the add-in's task panes.
// This add-in adds none, so the collection only takes part in the add-in's initialization and shutdown,
// with nothing to lay out or to free.
namespace Microsoft.Office.Tools
{
    public class CustomTaskPaneCollection
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void Dispose()
        {
        }
    }
}
