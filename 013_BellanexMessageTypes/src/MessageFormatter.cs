/*
 * Exposes one shared factory for building multi-part text message formatters.
 */
namespace Bellanex.MessageTypes
{
	public static class MessageFormatter
	{
		public static MultiPartTextMessageFormatterFactory MultiPartTextMessage = new MultiPartTextMessageFormatterFactory();
	}
}
