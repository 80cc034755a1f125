using Android.Runtime;

namespace Selvabex.Push
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.selvabex.push']/interface[@name='IPushActionListener']"
	[Register ("com/selvabex/push/IPushActionListener", "", "Selvabex.Push.IPushActionListenerInvoker")]
	public interface IPushActionListener : global::Android.Runtime.IJavaObject, global::System.IDisposable {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.selvabex.push']/interface[@name='IPushActionListener']/method[@name='onStateChanged' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("onStateChanged", "(I)V", "GetOnStateChanged_IHandler:Selvabex.Push.IPushActionListenerInvoker, Selvabex.Push")]
		void OnStateChanged (int p0);

	}
}
