namespace DraviBex.Common
{
    /// <summary>
    /// An Outlook folder as the wizard shows it: its display name and its full folder path.
    /// </summary>
    public class DisplaynameWithFullPath
    {
        public string Displayname = string.Empty;
        /// <summary>
        /// Two folders can share a Displayname; FullPath tells them apart.
        /// </summary>
        public string FullPath = string.Empty;
    }
}
