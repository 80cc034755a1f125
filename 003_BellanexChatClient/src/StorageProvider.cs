/*
 * Wraps one local SQLite file caching users, groups, contacts, home-page items, chat messages and
 * schools. The constructor opens or creates the file and builds the schema only when the file did
 * not exist yet, stamping it with DatabaseVersion so ShouldMigrate can detect older files. Each
 * entity kind has find, list and save methods; bulk saves run in a transaction, and saves replace
 * any row with the same primary key, except messages, which are only inserted. Dispose closes the
 * connection.
 */
using Bellanex.ChatClient.Database;
using Bellanex.ChatClient.VM;
using Bellanex.Interfaces;
using Bellanex.Models;
using Bellanex.Models.Common;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;

namespace Bellanex.ChatClient
{
    public class StorageProvider : IDisposable
    {
        public const string DatabaseFileName = "RENVILIN.UserData.sqlite3";
        /// <summary>
        /// Written as the SQLite user_version and into DatabaseProperties when a new file is
        /// created.
        /// </summary>
        public const int DatabaseVersion = 13;

        private readonly SQLiteConnection db;

        public StorageProvider(string databaseFolder)
        {
            Directory.CreateDirectory(databaseFolder);
            var fpath = Path.Combine(databaseFolder, DatabaseFileName);
            // Must be checked before opening, because the Create flag makes the file exist
            // afterwards.
            bool initDb = File.Exists(fpath) == false;
            // FullMutex opens the connection in SQLite's serialized mode, so threads can share it.
            db = new SQLiteConnection(fpath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, true);
            if (initDb)
            {
                // Only a brand-new file gets tables; an existing file is opened as is, whatever
                // version it carries.
                Initialize();
            }
        }

        private void Initialize()
        {
            db.SetUserVersion(DatabaseVersion);
            db.CreateTable<DatabaseProperties>();
            // One metadata row records the schema version and the creation moment as a UTC file
            // time.
            db.Insert(new DatabaseProperties()
            {
                Release = DatabaseVersion,
                Database = DateTime.Now.ToFileTimeUtc()
            });
            db.CreateTable<UserInfo>();
            db.CreateTable<ChatGroupInfo>();
            db.CreateTable<ContactItem>();
            db.CreateTable<HomePageItem>();
            db.CreateTable<SQLiteChatMessage>();
            db.CreateTable<School>();
        }

        /// <summary>
        /// True when the stored user_version is below the current one, for example 12 against 13; a
        /// file created by this class reads 13 and gives false.
        /// </summary>
        public bool ShouldMigrate { get { return db.GetUserVersion() < DatabaseVersion; } }

        #region 本地数据存储

        #region User Info

        public VM.UserInfo FindUserBy(Int64 uid)
        {
            // Find looks up by primary key and returns null when no row matches.
            return db.Find<VM.UserInfo>(uid);
        }
        public IEnumerable<VM.UserInfo> GetUsers()
        {
            // Returns a query that runs against the database when enumerated, not a loaded list.
            return db.Table<VM.UserInfo>();
        }
        public void SaveUser(VM.UserInfo user)
        {
            db.InsertOrReplace(user);
        }
        public void SaveUsers(IEnumerable<VM.UserInfo> users)
        {
            // Either every user is written or, if any write throws, none are.
            db.RunInTransaction(() =>
            {
                foreach (var user in users)
                {
                    db.InsertOrReplace(user);
                }
            });
        }

        #endregion

        #region Group Chat Info

        public VM.ChatGroupInfo FindGroupBy(long id)
        {
            return db.Find<VM.ChatGroupInfo>(id);
        }
        public IEnumerable<VM.ChatGroupInfo> GetGroups()
        {
            return db.Table<VM.ChatGroupInfo>();
        }
        public void SaveGroup(VM.ChatGroupInfo group)
        {
            db.InsertOrReplace(group);
        }
        public void SaveGroups(IEnumerable<VM.ChatGroupInfo> groups)
        {
            db.RunInTransaction(() =>
            {
                foreach (var group in groups)
                {
                    db.InsertOrReplace(group);
                }
            });
        }

        #endregion

        #region Contacts

        public ContactItem FindContactBy(Int64 uid)
        {
            return db.Find<ContactItem>(uid);
        }
        public IEnumerable<ContactItem> GetContacts()
        {
            return db.Table<ContactItem>();
        }
        public void SaveContact(VM.UserInfo user)
        {
            // The contact row holds only the Uid; the user record carries the details.
            var contact = new VM.ContactItem { Uid = user.Uid };
            // User and contact are written together so a contact row is not saved without its
            // user.
            db.RunInTransaction(() =>
            {
                db.InsertOrReplace(user);
                db.InsertOrReplace(contact);
            });
        }
        public void SaveContact(ContactItem contact)
        {
            db.InsertOrReplace(contact);
        }
        public void SaveContacts(IEnumerable<VM.UserInfo> users)
        {
            db.RunInTransaction(() =>
            {
                foreach (var user in users)
                {
                    var contact = new VM.ContactItem { Uid = user.Uid };
                    db.InsertOrReplace(user);
                    db.InsertOrReplace(contact);
                }
            });
        }

        #endregion

        #region HomePage Session

        public HomePageItem FindHomeItemBy(HomeItemType type, Int64 id)
        {
            // Home items are matched on the pair of item type and typed id, so one id can appear
            // under different types.
            return db.Find<HomePageItem>(x => x.Type == (int)type && x.TypedID == id);
        }
        public IEnumerable<HomePageItem> GetHomeItems()
        {
            return db.Table<HomePageItem>();
        }
        public void SaveHomeItem(HomePageItem item)
        {
            db.InsertOrReplace(item);
        }
        public void SaveHomeItems(IEnumerable<HomePageItem> items)
        {
            db.RunInTransaction(() =>
            {
                foreach (var item in items)
                {
                    db.InsertOrReplace(item);
                }
            });
        }

        #endregion
        #region Messages

        public SQLiteChatMessage FindMessageBy(long id, bool isClientTracking = false)
        {
            if (isClientTracking)
            {
                // Client-tracking lookups match ClientTrackID instead of the primary key and
                // return the first match.
                return db.Find<SQLiteChatMessage>(x => x.ClientTrackID == id);
            }
            else
            {
                return db.Find<SQLiteChatMessage>(id);
            }
        }
        public IEnumerable<SQLiteChatMessage> GetMessages()
        {
            return db.Table<SQLiteChatMessage>();
        }
        public IEnumerable<SQLiteChatMessage> GetMessages(UidType conversationType, Int64 conversationId)
        {
            // The enum is cast to byte to match the type of SessionType.
            return db.Table<SQLiteChatMessage>().Where(x => x.SessionType == (byte)conversationType && x.SessionID == conversationId);
        }
        /// <summary>
        /// Messages are keyed by InstanceReceiveTime and never overwritten. If that key is taken
        /// and an alternate is given, the key is changed on the caller's object and tried once
        /// more; Int64.MinValue means no alternate. Example: key 1000 taken, alternate 1001 free,
        /// so the message is stored as 1001.
        /// </summary>
        public void SaveMessage(SQLiteChatMessage message, Int64 altKeyOnCollision = Int64.MinValue)
        {
            if (db.Find<SQLiteChatMessage>(message.InstanceReceiveTime) == null)
            {
                db.Insert(message);
                return;
            }
            else if (altKeyOnCollision != Int64.MinValue)
            {
                message.InstanceReceiveTime = altKeyOnCollision;
                if (db.Find<SQLiteChatMessage>(message.InstanceReceiveTime) == null)
                {
                    db.Insert(message);
                    return;
                }
            }
            // Both keys taken, or the first taken with no alternate, is reported as a SQLite
            // constraint error.
            throw SQLiteException.New(SQLite3.Result.Constraint, string.Empty);
        }

        #endregion

        #region School
        public School FindSchoolBy(Int64 id)
        {
            return db.Find<School>(id);
        }
        public IEnumerable<School> GetSchools()
        {
            return db.Table<School>();
        }
        public void SaveSchool(School school)
        {
            db.InsertOrReplace(school);
        }
        public void SaveSchools(IEnumerable<School> schools)
        {
            db.RunInTransaction(() =>
            {
                foreach (var school in schools)
                {
                    db.InsertOrReplace(school);
                }
            });
        }
        #endregion

        #endregion

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            // The connection is disposed only when disposing is true; with false nothing is
            // released.
            if (disposing)
            {
                db.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
