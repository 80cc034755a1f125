/*
 * Holds text together with the positions, IDs and types of the clickable elements inside it.
 */
using System.Collections.Generic;

namespace Bellanex.Client.AndroidClient.Models
{
	public struct Clickable
	{
		public int Position { get; set; }

		public long Id { get; set; }

		public ClickableType Type { get; set; }
	}

	public class ClickableMessage
	{
		public string Text { get; set; }

		public List<Clickable> RichElements { get; set; }
	}
}
