using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellanex.ChatClient.VM;
using Bellanex.Interfaces;

namespace Bellanex.ChatClient
{
    public partial class ViewModelClient
    {
        /// <summary>The saved draft of a conversation, null if none; the pair of SaveDraft.</summary>
        public string LoadDraft(long id, UidType type, out CompositedMessageType compositedtype)
        {
            var draft = _sqliteConnection.Table<Draft>().Where(x => x.SessionId == id && x.SessionType == (byte)type).FirstOrDefault();
            if (draft == null)
            {
                compositedtype = CompositedMessageType.UnSpecified;
                return null;
            }
            compositedtype = (CompositedMessageType)draft.CompositedType;
            return draft.Message;
        }

        /// <summary>
        /// The mute state of a user (uid) or, with gid set, of a group changed on another device:
        /// the stored preferences take the server's value, and the highlight follows as in MuteSession.
        /// </summary>
        public void UpdateMuteStatus(long uid, long gid = 0)
        {
            var type = gid != 0 ? UidType.GroupChat : UidType.User;
            var id = gid != 0 ? gid : uid;
            var figure = WebApis.GetUsersFigure(Uid, SessionKey)?.FirstOrDefault(x => x.Id == id && x.IdType == type);
            if (figure == null)
                return;
            var current = GetSessionPreferences(type, id);
            var updated = SessionPreferences.FromWebResponse(figure);
            if (current != null)
                updated.ShowFrom = current.ShowFrom;
            _sqliteConnection.InsertOrReplace(updated);
            SetHighlight(id, (int)type, !updated.IsMuted);
        }

        /// <summary>Stores the signed-in user's own profile as the server has it.</summary>
        public async Task UpdateMyProfileCache()
        {
            using (var cancellation = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
            {
                var ret = await AccessPointClient.User.GetProfileAsync(new global::AccessPoint.API.V1.Models.APIGetUserProfile { Uid = Uid }, cancellation.Token).ConfigureAwait(false);
                if (ret?.Result != null)
                    _sqliteConnection.InsertOrReplace(UserInfo.FromWebResponse(ret.Result));
            }
        }
    }
}
