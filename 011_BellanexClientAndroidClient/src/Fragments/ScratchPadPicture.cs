/*
 * Shows the picture taken in the hosting ScratchPad activity and lets the user retake it, cancel,
 * or confirm it. The image path is read from the activity once it exists, and the preview is
 * loaded from it. Confirm finishes the activity with an Ok result that carries the path under
 * "Path". Cancel finishes it with Canceled, and Retake hands control back through
 * ScratchPad.Continue.
 */
using Android.OS;
using Android.Views;
using Bellanex.Client.AndroidClient.Activities;
using System;
using Android.Widget;
using Binding;
using Android.Content;
using Android.Net;
using Android.App;

namespace Bellanex.Client.AndroidClient.Fragments
{
    public class ScratchPadPicture : Android.Support.V4.App.Fragment
    {
        internal scratchpad_picture R;
        private string path;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = inflater.Inflate(Resource.Layout.scratchpad_picture, container, false);
            R = new scratchpad_picture(layout);
            // Retake and cancel are wired when the view is created. Confirm waits until the
            // activity is known to be a ScratchPad, so path is set before confirm can run.
            R.RetakeButton.Click += OnRetakeClicked;
            R.CancelButton.Click += OnCancelClicked;
            return layout;
        }

        private void OnRetakeClicked(object sender, EventArgs e)
        {
            if (Activity is ScratchPad pad)
            {
                pad.Continue();
            }
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            if (Activity is ScratchPad pad)
            {
                path = pad.Path;
                // The path is parsed as a URI, so it must be in a form Uri.Parse accepts.
                R.ImagePreview.SetImageURI(Android.Net.Uri.Parse(path));
                R.ConfirmButton.Click += OnConfirmClicked;
            }
        }

        private void OnCancelClicked(object sender, EventArgs e)
        {
            // The result must be set before Finish so the calling activity receives it.
            Activity.SetResult(Result.Canceled);
            Activity.Finish();
        }

        private void OnConfirmClicked(object sender, EventArgs e)
        {
            // The extra key "Path" is what the caller reads to get the confirmed image.
            Activity.SetResult(Result.Ok, new Intent().PutExtra("Path", path));
            Activity.Finish();
        }

        public override void OnDestroy()
        {
            this.R.RetakeButton.Click -= OnRetakeClicked;
            this.R.ConfirmButton.Click -= OnConfirmClicked;
            base.OnDestroy();
        }
    }
}
