using Android.Text.Style;
using Android.Views;
using System;

namespace Bellanex.Client.AndroidClient.Spannables
{
	/// <summary>
	/// A span that does no work itself. Tapping it only raises Click for the owner to handle.
	/// </summary>
	public class ClickableDateTimeSpan : ClickableSpan
	{
		/// <summary>
		/// Triggered when the user clicks on this <see cref="ClickableSpan" />.
		/// </summary>
		public event EventHandler Click;

		/// <inheritdoc />
		public override void OnClick(View widget)
		{
			Click?.Invoke(this, EventArgs.Empty);
		}
	}
}
