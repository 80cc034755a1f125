/*
 * Text editing screen that returns the edited text to its caller. The caller may pass starting
 * text under ExtraSource. Confirming returns the current text under ResultMarkdown with an Ok
 * result. Up navigation goes back without setting a result here.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Support.V7.App;
using Android.Text;
using Android.Views;
using Bellanex.Client.AndroidClient.Utilities;
using System;

namespace Bellanex.Client.AndroidClient.Activities
{
    [Activity(Name = "com.bellanex.android.RichTextEditor", Label = "@string/app_name",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public partial class TextEditor : AppCompatActivity
    {
        /// <summary>
        /// Key under which the confirmed text is put in the result intent.
        /// </summary>
        public const string ResultMarkdown = "Markdown";
        public const string ExtraSource = "Source";
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.preview_editor);
            SupportActionBar.EnableNavigableActionBar(Resource.String.label_writeRichText);
            EditBlock.TextChanged += OnTextEdited;
            string text = Intent.GetStringExtra(ExtraSource);
            // A missing extra leaves the editor empty.
            if (text != null)
            {
                EditBlock.Text = text;
            }
        }

        private void OnTextEdited(object sender, TextChangedEventArgs e)
        {
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.generic_confirm, menu);
            // The shared confirm menu also holds a search action, which this screen hides.
            menu.FindItem(Resource.Id.action_search).SetVisible(false);
            return true;
        }
        public override Boolean OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;
                case Resource.Id.action_confirm:
                    // The text is returned exactly as typed, with no conversion on the way out.
                    SetResult(Result.Ok, data: new Intent().PutExtra(ResultMarkdown, EditBlock.Text));
                    Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
    }
}
