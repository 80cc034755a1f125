/*
 * Tests message parsing and formatting. A school-joined multi-part message is rendered differently
 * depending on which user reads it, and unknown templates fall back to their raw text. Unsupported
 * versions and bad JSON parse to null, and the type-tagged DataSerializer accepts only registered
 * types.
 */
using System;
using System.Collections.Generic;
using Bellanex.JsonSerializer;
using Bellanex.MessageTypes;
using Newtonsoft.Json;
using Xunit;

namespace Bellanex.Tests.Core
{
    public class MessageTypeTests
    {
        private class NameResolver : ITextPartParameterResolver
        {
            /// <summary>
            /// Resolves user parameters (type 0) to "user" plus the id and returns null for all
            /// others. That is why the expected texts show user1 and user2 but keep the school's
            /// own name.
            /// </summary>
            public string ResolveParameter(ITextPartParameter parameter) => parameter is TextPartParameter_V1 p && p.Type == 0 ? $"user{p.Value}" : null;
        }

        /// <summary>
        /// Always adds the school parameter, and adds an initial user only when one is given. When
        /// targetUser is null, the target is a school parameter instead of a user, which the
        /// rejection test relies on.
        /// </summary>
        private static string SchoolMemberJoined(long? initialUser, long? targetUser)
        {
            var parameters = new Dictionary<string, TextPartParameter_V1>
            {
                { MultiPartTextMessageConstants.ParameterNames.Target_User, targetUser.HasValue ? TextPartParameter_V1.User(targetUser.Value, "Bob") : TextPartParameter_V1.School(5, "x") },
                { MultiPartTextMessageConstants.ParameterNames.School, TextPartParameter_V1.School(5, "No.1 School") },
            };
            if (initialUser.HasValue)
                parameters[MultiPartTextMessageConstants.ParameterNames.Initial_User] = TextPartParameter_V1.User(initialUser.Value, "Alice");
            return JsonConvert.SerializeObject(new MultiPartTextMessage_V1 { Template = MessageTemplateIds.MultiPartTextMessage.SchoolMemberJoined, Text = "raw", Parameters = parameters });
        }

        [Fact]
        public void MultiPartTextMessageWithUserParametersIsParsedAndFormattedForEachReader()
        {
            var message = MessageParser.MultiPartTextMessage.Parse(SchoolMemberJoined(1, 2));
            var formatter = MessageFormatter.MultiPartTextMessage.Create(new NameResolver());

            // With initial user 1 and target 2, reader 2 is the one added, reader 1 the one who
            // did the adding, and reader 3 an onlooker, so one message gives three texts. With no
            // initial user, the target sees the self-joined form.
            Assert.Equal("[新学校] \"user1\" 把您加入了 \"No.1 School\" 学校", formatter.GetDisplayString(message, 2));
            Assert.Equal("[系统通知] 您把 \"user2\" 加入了 \"No.1 School\" 学校", formatter.GetDisplayString(message, 1));
            Assert.Equal("[系统通知] \"user1\" 把 \"user2\" 加入了 \"No.1 School\" 学校", formatter.GetDisplayString(message, 3));
            Assert.Equal("[新学校] 您已加入了 \"No.1 School\" 学校", formatter.GetDisplayString(MessageParser.MultiPartTextMessage.Parse(SchoolMemberJoined(null, 2)), 2));
        }

        [Fact]
        public void MultiPartTextMessageFallsBackOrRejects()
        {
            var formatter = MessageFormatter.MultiPartTextMessage.Create();
            // A target parameter that is not a user counts as missing.
            Assert.Throws<ArgumentException>(() => formatter.GetDisplayString(MessageParser.MultiPartTextMessage.Parse(SchoolMemberJoined(1, null)), 2));
            var unknown = MessageParser.MultiPartTextMessage.Parse("{\"Version\":1,\"Template\":\"Other\",\"Text\":\"raw\"}");
            // An unknown template is not an error: the raw Text is shown.
            Assert.Equal("raw", formatter.GetDisplayString(unknown, 2));
            Assert.Null(MessageParser.MultiPartTextMessage.Parse("{\"Version\":2}"));
        }

        [Fact]
        public void ContactUpdateInfoIsParsedByVersion()
        {
            var info = Assert.IsType<ContactUpdateInfo_V1>(MessageParser.ContactUpdateInfo.Parse("{\"Version\":1,\"Reason\":2}"));
            Assert.Equal(ContactUpdateReasons.DeleteUserFriend, info.Reason);
            Assert.Null(MessageParser.ContactUpdateInfo.Parse("{\"Version\":2,\"Reason\":2}"));
            // A wrong version or non-JSON input gives null, not an exception.
            Assert.Null(MessageParser.ContactUpdateInfo.Parse("not json"));
        }

        private class Ping { public int Id { get; set; } }
        private class Pong { public string Text { get; set; } }

        [Fact]
        public void DataSerializerRoundTripsRegisteredTypesOnly()
        {
            var serializer = new DataSerializer<object>();
            serializer.Register("Ping", typeof(Ping));
            serializer.Register("Pong", typeof(Pong));

            var json = serializer.Serialize(new Pong { Text = "hi" });
            // The output is an envelope with the registered name in Type and the object's
            // properties in Data.
            Assert.Equal("{\"Type\":\"Pong\",\"Data\":{\"Text\":\"hi\"}}", json);
            Assert.Equal("hi", Assert.IsType<Pong>(serializer.Deserialize(json)).Text);

            Assert.Throws<Exception>(() => serializer.Serialize("unregistered"));
            Assert.Throws<Exception>(() => serializer.Deserialize("{\"Type\":\"Other\",\"Data\":{}}"));
            // Serializing an unregistered type, reading an unknown Type name, or reading JSON
            // without the envelope all throw.
            Assert.Throws<Exception>(() => serializer.Deserialize("{\"Id\":1}"));
        }
    }
}
