/*
 * Checks the app link helpers. Each link type's prefix survives a build and parse with a LinkID
 * holding a slash. Malformed URLs parse to null, while a blank LinkID throws on build. The
 * serializer round-trips a group link, downgrades it for an older level and refuses unsupported
 * cases.
 */
using System;
using Bellanex.AppLink;
using Xunit;

namespace Bellanex.Tests.Core
{
    public class AppLinkTests
    {
        [Fact]
        public void LinksForUserGroupAndSchoolAreBuiltAndParsedBack()
        {
            IAppLink[] links =
            {
                new AppLink_UserInfo_V2(7, "alice", "Alice", null),
                new AppLink_ChatGroupInfo_V2(8, "Class 1", null, 9, "School", null),
                new AppLink_SchoolInfo_V1(9, "School", null),
            };
            // dynamic resolves Prefix on each concrete link type at run time.
            foreach (dynamic link in links)
            {
                string prefix = link.Prefix;
                var url = AppLinkBuilder.Build(new AppLinkInfo { Prefix = prefix, LinkID = "abc/123" }, https: true);
                var parsed = AppLinkParser.Parse(url);
                Assert.Equal(prefix, parsed.Prefix);
                Assert.Equal("abc/123", parsed.LinkID);
            }
        }

        [Fact]
        public void MalformedLinksAreRejected()
        {
            // A foreign host, a path with no prefix segment and an empty prefix segment each give
            // null rather than throwing.
            Assert.Null(AppLinkParser.Parse("https://elsewhere.example/u/abc"));
            Assert.Null(AppLinkParser.Parse("https://bellanex.example/abc"));
            Assert.Null(AppLinkParser.Parse("https://bellanex.example//abc"));
            Assert.Throws<ArgumentException>(() => AppLinkBuilder.Build(new AppLinkInfo { Prefix = "u", LinkID = " " }, false));
        }

        [Fact]
        public void SerializerRoundTripsAndConvertsDownLevel()
        {
            var serializer = new AppLinkSerializer();
            var group = new AppLink_ChatGroupInfo_V2(8, "Class 1", "a.png", 9, "School", null);

            var back = Assert.IsType<AppLink_ChatGroupInfo_V2>(serializer.Deserialize(serializer.Serialize(group)));
            Assert.Equal(8, back.Chat_Group_ID);
            Assert.Equal("Class 1", back.Name);
            Assert.Equal(9, back.School_ID);

            // Serializing at Level_1 yields the V1 group type. At Level_2 the school link
            // serializes to null.
            var v1 = Assert.IsType<AppLink_ChatGroupInfo_V1>(serializer.Deserialize(serializer.Serialize(group, (long)CompatibleLevels.Level_1)));
            Assert.Equal("Class 1", v1.Name);
            Assert.Null(serializer.Serialize(new AppLink_SchoolInfo_V1(9, "School", null), (long)CompatibleLevels.Level_2));
            // A user link with User_ID 0 is refused on read.
            Assert.Throws<Exception>(() => serializer.Deserialize("{\"Type\":\"UserInfo_V2\",\"Data\":{\"User_ID\":0}}"));
        }
    }
}
