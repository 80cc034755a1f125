using Android.Content;
using Android.Text.Style;
using Android.Views;

namespace Bellanex.Client.AndroidClient.Spannables
{
	/// <summary>
	/// Opens a link in whatever app handles ACTION_VIEW for it.
	/// </summary>
	public class ClickableLinkSpan : ClickableSpan
	{
		/// <summary>
		/// Initialises an instance of the <see cref="ClickableLinkSpan"/> class.
		/// </summary>
		/// <param name="context">The application context.</param>
		/// <param name="link">The link to be opened when clicked.</param>
		public ClickableLinkSpan(Context context, string link)
		{
			Context = context;
			Link = link;
		}

		private Context Context { get; }

		private string Link { get; }

		/// <inheritdoc />
		public override void OnClick(View widget)
		{
			var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(Link));
			// StartActivity throws when no app can handle the intent, so this check leaves the tap
			// doing nothing instead.
			if (intent.ResolveActivity(Context.PackageManager) != null)
				Context.StartActivity(intent);
		}
	}
}
