/*
 * Push extras: JPushReceiver deserializes this and checks ReceiverID and TargetUserID, and Type 0
 * or 1 selects a chat or dashboard target.
 */
namespace Bellanex.Client.AndroidClient.Models
{
	public class MessageInfo
	{
		public long Type { get; set; }
		
		public long SenderID { get; set; }
		
		public byte SenderType { get; set; }
		
		public long ReceiverID { get; set; }
		
		public byte ReceiverType { get; set; }
		
		public long? TargetUserID { get; set; }
		
		public long InstanceReceiveTime { get; set; }
		
		public long BadgeNumber { get; set; }
	}
}
