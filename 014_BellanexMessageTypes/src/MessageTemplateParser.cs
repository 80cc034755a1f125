/*
 * Holds one shared parser for multi-part text message templates.
 */
namespace Bellanex.MessageTypes
{
	public static class MessageTemplateParser
	{
		public static MultiPartTextMessageTemplateParser MultiPartTextMessage = new MultiPartTextMessageTemplateParser();
	}
}
