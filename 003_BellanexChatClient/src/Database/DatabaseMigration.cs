/*
 * Opens vm.db with ReadWrite but without Create, so a missing file throws and Migrate returns
 * false instead of creating an empty database. A database already at release 13 or newer is left
 * untouched. All schema steps, the seed rows and the version stamp run in one transaction, so the
 * file ends up either fully migrated or unchanged. After a failed run the next call starts over
 * from the same user_version.
 */
using System;
using System.Linq;
using Bellanex.ChatClient.VM;
using NLog;
using SQLite;

namespace Bellanex.ChatClient.Database
{
    /// <summary>
    /// Brings an existing vm.db up to the current schema release (13, as InitTables writes it):
    /// every table gets the columns the VM types now have, the properties row of the release and
    /// the announcements home entry are added where missing, and user_version is set.
    /// </summary>
    public class DatabaseMigration
    {
        public const int CurrentRelease = 13;
        static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        readonly string _dbPath;

        public DatabaseMigration(string dbPath)
        {
            _dbPath = dbPath;
        }

        public bool Migrate()
        {
            try
            {
                // FullMutex serializes use of this connection. The using block disposes it before
                // the result is returned, on both success and failure.
                using (var db = new SQLiteConnection(_dbPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.FullMutex))
                {
                    int version = db.GetUserVersion();
                    // A higher version (a database written by a later release) is accepted as is;
                    // nothing is downgraded.
                    if (version >= CurrentRelease)
                        return true;
                    // RunInTransaction rolls back and rethrows if any step throws, so the catch
                    // below sees the failure and no partial schema remains.
                    db.RunInTransaction(() =>
                    {
                        // sqlite-net's CreateTable creates a table that is missing and adds any
                        // columns the class has that an existing table lacks. It does not drop or
                        // change existing columns.
                        db.CreateTable<HomePageItem>();
                        db.CreateTable<SQLiteChatMessage>();
                        db.CreateTable<ContactItem>();
                        db.CreateTable<PromptNum>();
                        db.CreateTable<AddFriendsRequest>();
                        db.CreateTable<UserInfo>();
                        db.CreateTable<MessageSequence>();
                        db.CreateTable<SendingQueue>();
                        db.CreateTable<School>();
                        db.CreateTable<ChatGroupInfo>();
                        db.CreateTable<Draft>();
                        db.CreateTable<ZhihuiInfo>();
                        db.CreateTable<AnnouncementUserResponse>();
                        db.CreateTable<GroupMember>();
                        db.CreateTable<DatabaseProperties>();
                        db.CreateTable<SessionPreferences>();
                        db.CreateTable<AccountPreferences>();

                        // Find looks the row up by its primary key. Only when no row for release
                        // 13 exists yet is one inserted, so a repeated run adds no duplicate.
                        if (db.Find<DatabaseProperties>(CurrentRelease) == null)
                        {
                            // The counters of the older release carry over, so nothing is fetched twice.
                            var old = db.Table<DatabaseProperties>().OrderByDescending(x => x.Release).FirstOrDefault();
                            // With an old row for release 12 holding Contacts = 40, the new row
                            // keeps 40; with no older row at all, Database becomes the current
                            // file time and both counters become 0.
                            db.Insert(new DatabaseProperties
                            {
                                Release = CurrentRelease,
                                Database = old?.Database ?? DateTime.Now.ToFileTimeUtc(),
                                Contacts = old?.Contacts ?? 0,
                                Schools = old?.Schools ?? 0
                            });
                        }
                        // TypedID -1 marks the single announcements list entry;
                        // HomePage.CreateAnnouncementEntry looks it up by this same type and id.
                        int listType = (int)HomeItemType.YaoqunzhihuiList;
                        if (!db.Table<HomePageItem>().Where(x => x.Type == listType && x.TypedID == -1).Any())
                        {
                            db.Insert(new HomePageItem
                            {
                                Type = listType,
                                TypedID = -1,
                                Title = "知会",
                                Content = "您收到的知会将被收集到这里",
                                IsScoreHighlight = true,
                                UpdateTime = DateTime.Now.ToFileTimeUtc()
                            });
                        }
                        // Written last, inside the transaction, so the version only advances when
                        // every step before it succeeded.
                        db.SetUserVersion(CurrentRelease);
                    });
                }
                return true;
            }
            catch (Exception ex)
            {
                // Errors are logged and turned into false, not rethrown, so the caller decides
                // what to do with an unmigrated database.
                Logger.Error(ex, "Database migration failed.");
                return false;
            }
        }
    }
}
