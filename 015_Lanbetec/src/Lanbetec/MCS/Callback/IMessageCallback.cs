using Android.Runtime;

namespace Lanbetec.MCS.Callback
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='MessageCallback']"
	[global::Android.Runtime.Register ("com/coloros/mcssdk/callback/MessageCallback", "", "Lanbetec.MCS.Callback.IMessageCallbackInvoker")]
	public interface IMessageCallback : global::Android.Runtime.IJavaObject {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='MessageCallback']/method[@name='processMessage' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.coloros.mcssdk.mode.AppMessage']]"
		[Register ("processMessage", "(Landroid/content/Context;Lcom/coloros/mcssdk/mode/AppMessage;)V", "GetProcessMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_AppMessage_Handler:Lanbetec.MCS.Callback.IMessageCallbackInvoker, Lanbetec Push SDK")]
		void ProcessMessage (global::Android.Content.Context p0, global::Lanbetec.MCS.Mode.AppMessage p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='MessageCallback']/method[@name='processMessage' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.coloros.mcssdk.mode.CommandMessage']]"
		[Register ("processMessage", "(Landroid/content/Context;Lcom/coloros/mcssdk/mode/CommandMessage;)V", "GetProcessMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_CommandMessage_Handler:Lanbetec.MCS.Callback.IMessageCallbackInvoker, Lanbetec Push SDK")]
		void ProcessMessage (global::Android.Content.Context p0, global::Lanbetec.MCS.Mode.CommandMessage p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='MessageCallback']/method[@name='processMessage' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.coloros.mcssdk.mode.SptDataMessage']]"
		[Register ("processMessage", "(Landroid/content/Context;Lcom/coloros/mcssdk/mode/SptDataMessage;)V", "GetProcessMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_SptDataMessage_Handler:Lanbetec.MCS.Callback.IMessageCallbackInvoker, Lanbetec Push SDK")]
		void ProcessMessage (global::Android.Content.Context p0, global::Lanbetec.MCS.Mode.SptDataMessage p1);
		
	}
}
