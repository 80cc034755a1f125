/*
 * Shared parser instances, one per message kind, created once when the class is first used.
 */
namespace Bellanex.MessageTypes
{
	public static class MessageParser
	{
		public static MultiPartTextMessageParser MultiPartTextMessage = new MultiPartTextMessageParser();

		public static ContactUpdateInfoParser ContactUpdateInfo = new ContactUpdateInfoParser();
	}
}
