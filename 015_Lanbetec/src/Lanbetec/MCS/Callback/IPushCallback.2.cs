using System;
using System.Collections;
using System.Collections.Generic;
using Android.Runtime;

namespace Lanbetec.MCS.Callback
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']"
	[global::Android.Runtime.Register ("com/coloros/mcssdk/callback/PushCallback", "", "Lanbetec.MCS.Callback.IPushCallbackInvoker")]
	public interface IPushCallback : global::Android.Runtime.IJavaObject {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onGetAliases' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.util.List&lt;com.coloros.mcssdk.mode.SubscribeResult&gt;']]"
		[Register ("onGetAliases", "(ILjava/util/List;)V", "GetOnGetAliases_ILjava_util_List_Handler:Lanbetec.MCS.Callback.IPushCallbackInvoker, Lanbetec Push SDK")]
		void OnGetAliases (int p0, IList<global::Lanbetec.MCS.Mode.SubscribeResult> p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onGetNotificationStatus' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[Register ("onGetNotificationStatus", "(II)V", "GetOnGetNotificationStatus_IIHandler:Lanbetec.MCS.Callback.IPushCallbackInvoker, Lanbetec Push SDK")]
		void OnGetNotificationStatus (int p0, int p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onGetPushStatus' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[Register ("onGetPushStatus", "(II)V", "GetOnGetPushStatus_IIHandler:Lanbetec.MCS.Callback.IPushCallbackInvoker, Lanbetec Push SDK")]
		void OnGetPushStatus (int p0, int p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onGetTags' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.util.List&lt;com.coloros.mcssdk.mode.SubscribeResult&gt;']]"
		[Register ("onGetTags", "(ILjava/util/List;)V", "GetOnGetTags_ILjava_util_List_Handler:Lanbetec.MCS.Callback.IPushCallbackInvoker, Lanbetec Push SDK")]
		void OnGetTags (int p0, IList<global::Lanbetec.MCS.Mode.SubscribeResult> p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onGetUserAccounts' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.util.List&lt;com.coloros.mcssdk.mode.SubscribeResult&gt;']]"
		[Register ("onGetUserAccounts", "(ILjava/util/List;)V", "GetOnGetUserAccounts_ILjava_util_List_Handler:Lanbetec.MCS.Callback.IPushCallbackInvoker, Lanbetec Push SDK")]
		void OnGetUserAccounts (int p0, IList<global::Lanbetec.MCS.Mode.SubscribeResult> p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onRegister' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.lang.String']]"
		[Register ("onRegister", "(ILjava/lang/String;)V", "GetOnRegister_ILjava_lang_String_Handler:Lanbetec.MCS.Callback.IPushCallbackInvoker, Lanbetec Push SDK")]
		void OnRegister (int p0, string p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onSetAliases' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.util.List&lt;com.coloros.mcssdk.mode.SubscribeResult&gt;']]"
		[Register ("onSetAliases", "(ILjava/util/List;)V", "GetOnSetAliases_ILjava_util_List_Handler:Lanbetec.MCS.Callback.IPushCallbackInvoker, Lanbetec Push SDK")]
		void OnSetAliases (int p0, IList<global::Lanbetec.MCS.Mode.SubscribeResult> p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onSetPushTime' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.lang.String']]"
		[Register ("onSetPushTime", "(ILjava/lang/String;)V", "GetOnSetPushTime_ILjava_lang_String_Handler:Lanbetec.MCS.Callback.IPushCallbackInvoker, Lanbetec Push SDK")]
		void OnSetPushTime (int p0, string p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onSetTags' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.util.List&lt;com.coloros.mcssdk.mode.SubscribeResult&gt;']]"
		[Register ("onSetTags", "(ILjava/util/List;)V", "GetOnSetTags_ILjava_util_List_Handler:Lanbetec.MCS.Callback.IPushCallbackInvoker, Lanbetec Push SDK")]
		void OnSetTags (int p0, IList<global::Lanbetec.MCS.Mode.SubscribeResult> p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onSetUserAccounts' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.util.List&lt;com.coloros.mcssdk.mode.SubscribeResult&gt;']]"
		[Register ("onSetUserAccounts", "(ILjava/util/List;)V", "GetOnSetUserAccounts_ILjava_util_List_Handler:Lanbetec.MCS.Callback.IPushCallbackInvoker, Lanbetec Push SDK")]
		void OnSetUserAccounts (int p0, IList<global::Lanbetec.MCS.Mode.SubscribeResult> p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onUnRegister' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("onUnRegister", "(I)V", "GetOnUnRegister_IHandler:Lanbetec.MCS.Callback.IPushCallbackInvoker, Lanbetec Push SDK")]
		void OnUnRegister (int p0);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onUnsetAliases' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.util.List&lt;com.coloros.mcssdk.mode.SubscribeResult&gt;']]"
		[Register ("onUnsetAliases", "(ILjava/util/List;)V", "GetOnUnsetAliases_ILjava_util_List_Handler:Lanbetec.MCS.Callback.IPushCallbackInvoker, Lanbetec Push SDK")]
		void OnUnsetAliases (int p0, IList<global::Lanbetec.MCS.Mode.SubscribeResult> p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onUnsetTags' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.util.List&lt;com.coloros.mcssdk.mode.SubscribeResult&gt;']]"
		[Register ("onUnsetTags", "(ILjava/util/List;)V", "GetOnUnsetTags_ILjava_util_List_Handler:Lanbetec.MCS.Callback.IPushCallbackInvoker, Lanbetec Push SDK")]
		void OnUnsetTags (int p0, IList<global::Lanbetec.MCS.Mode.SubscribeResult> p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onUnsetUserAccounts' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.util.List&lt;com.coloros.mcssdk.mode.SubscribeResult&gt;']]"
		[Register ("onUnsetUserAccounts", "(ILjava/util/List;)V", "GetOnUnsetUserAccounts_ILjava_util_List_Handler:Lanbetec.MCS.Callback.IPushCallbackInvoker, Lanbetec Push SDK")]
		void OnUnsetUserAccounts (int p0, IList<global::Lanbetec.MCS.Mode.SubscribeResult> p1);
		
	}
}
