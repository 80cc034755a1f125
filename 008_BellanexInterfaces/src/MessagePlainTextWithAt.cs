/*
 * Pairs a message's plain text with the mentions located in it.
 */
using System.Collections.Generic;

namespace Bellanex.Interfaces
{
    public class MessagePlainTextWithAt
    {
        public string PlainText { get; set; }
        public List<MentionAtLocation> Uids { get; set; }
    }
}
