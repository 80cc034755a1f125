/*
 * Builds a launcher shortcut that opens the Chat activity for one chat session.
 */
using System;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Bellanex.Client.AndroidClient.Activities;
using Bellanex.Interfaces;
using Android.Support.V4.App;

namespace Bellanex.Client.AndroidClient.Utilities
{
    internal static class ShortcutHelpers
    {
        public static ShortcutInfo BuildSessionShortcut(Context context, string name,
                                                        long sessionId, UidType sessionType)
        {
            // No shortcut is built without a name, since the name serves as both the short and the
            // long label.
            if (string.IsNullOrEmpty(name))
                return null;

            var intent = new Intent(context, typeof(Activities.Chat));
            intent.SetAction(Intent.ActionView)
                  .SetFlags(ActivityFlags.ClearTask)
                  .PutExtra("ID", sessionId)
                  .PutExtra("Type", (int) sessionType);
            // Adds the Chat activity's declared parent chain ahead of it, so leaving the chat
            // returns to those parent activities.
            var intents = TaskStackBuilder.Create(context).AddNextIntentWithParentStack(intent).GetIntents();
            // The session id becomes the shortcut id, so building again for the same session gives
            // the same id. The "ID" and "Type" extras carry the session to Chat.
            return new ShortcutInfo.Builder(context, sessionId.ToString())
                   .SetIntents(intents).SetShortLabel(name).SetLongLabel(name)
                   .SetIcon(Icon.CreateWithResource(context, Resource.Drawable.png_session)).Build();
        }
    }
}
