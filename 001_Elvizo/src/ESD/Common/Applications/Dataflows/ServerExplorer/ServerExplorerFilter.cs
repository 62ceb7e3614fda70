/*
 * Hides an explorer item only when neither its label nor its tooltip contains Text, ignoring case;
 * a null Text hides nothing.
 */
namespace Elvizo.ESD.Common.Applications.Dataflows.ServerExplorer
{
	public class ServerExplorerFilter : IServerExplorerFilterProvider
	{
		public string Text { get; set; }

        public bool IsFiltered(IExplorerItem item)
		{
            return IsFiltered(item.Label) && IsFiltered(item.Tooltip);
		}

		private bool IsFiltered(string st)
		{
			if (Text == null) return false;

			return string.IsNullOrWhiteSpace(st) || !st.ToLower().Contains(Text.ToLower());
		}
	}
}
