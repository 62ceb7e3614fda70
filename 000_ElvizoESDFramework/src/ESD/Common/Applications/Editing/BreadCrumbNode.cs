namespace Elvizo.ESD.Common.Applications.Editing
{
    /// <summary>
    /// One level of the breadcrumb that leads from the top-level flow down to the embedded flow being
    /// edited: its text and the level above it (null at the root).
    /// </summary>
    public class BreadCrumbNode
    {
        public BreadCrumbNode(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }

        public BreadCrumbNode Parent { get; set; }
    }
}
