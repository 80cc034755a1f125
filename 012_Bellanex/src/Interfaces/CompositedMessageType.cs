using Bellanex.MessageTypes;
using System;

/** CompositedMessage Type mapping
 * 
 * ADD NEW TYPES AT THE END
 * SET obsolete FLAG FOR DEPRECATED TYPES
 **/

namespace Bellanex.Interfaces
{
    /// <summary>
    /// Byte-backed with implicit values counted from 0, so inserting or reordering members
    /// renumbers every later value that is already stored or sent.
    /// </summary>
    public enum CompositedMessageType : byte
    {
        PlainText,
        Images,
        Zhihui,
        PlainTextWithAt,
        MediaBundle,
        FileBundle,
        ImageBundle,
        Audio,
        QuoteReply,
        WebsitePreview,

        /// <summary>
        /// Placeholder, please do NOT use it.
        /// </summary>
        [Obsolete("Placeholder, please do NOT use it.")]
        TextWithFormat,
        /// <summary>
        /// Keeps the value 11 only because the obsolete placeholder before it is never removed.
        /// </summary>
        MultiPartTextMessage,

        /// <summary>
        /// No kind given (a draft saved without one); kept apart from the numbered kinds.
        /// </summary>
        UnSpecified = 255
    }
}
