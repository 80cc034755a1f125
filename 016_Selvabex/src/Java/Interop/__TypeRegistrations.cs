/*
 * Lets the Java interop layer turn Java class names from three packages into managed types.
 * RegisterPackages hands TypeManager the package prefixes, each paired with a lookup delegate.
 * Each delegate builds its package's mapping table on its first call and keeps it for later calls.
 * It then passes that table to Lookup, which asks TypeManager for the managed type name and
 * resolves it with Type.GetType.
 */
namespace Java.Interop {

	/// <summary>
	/// Register all generated types with Java.Interop.TypeManager.
	/// </summary>
	internal class __TypeRegistrations {

		public static void RegisterPackages ()
		{
			// The two arrays are parallel: the delegate at index i serves the package at index i,
			// so a new package needs an entry at the same position in both.
			global::Java.Interop.TypeManager.RegisterPackages (
					new string[]{"com/selvabex/push", "com/selvabex/push/model", "com/selvabex/push/sdk"},
					new System.Converter<string, System.Type>[]{new System.Converter<string, System.Type>(lookup_com_selvabex_push_package),new System.Converter<string, System.Type>(lookup_com_selvabex_push_model_package),new System.Converter<string, System.Type>(lookup_com_selvabex_push_sdk_package)});
		}


		static string[] package_com_selvabex_push_mappings;

		/// <summary>
		/// Returns null when the Java name has no mapping entry, and also when the mapped name
		/// cannot be resolved, since Type.GetType(string) returns null rather than throwing.
		/// </summary>
		static global::System.Type Lookup (string[] mappings, string javaType)
		{
			string typeName = global::Java.Interop.TypeManager.LookupTypeMapping (mappings, javaType);
			if (typeName == null)
				return null;
			return global::System.Type.GetType (typeName);
		}

		static global::System.Type lookup_com_selvabex_push_package (string klass)
		{
			if (package_com_selvabex_push_mappings == null) {
				// Each entry pairs a slash-separated Java class name with a managed type name,
				// separated by a colon.
				package_com_selvabex_push_mappings = new string[]{
					"com/selvabex/push/PushClient:Selvabex.Push.PushClient",
					"com/selvabex/push/PushClientConstants:Selvabex.Push.PushClientConstants",
				};
			}
			return Lookup (package_com_selvabex_push_mappings, klass);
		}

		static string[] package_com_selvabex_push_model_mappings;
		static global::System.Type lookup_com_selvabex_push_model_package (string klass)
		{
			if (package_com_selvabex_push_model_mappings == null) {
				package_com_selvabex_push_model_mappings = new string[]{
					"com/selvabex/push/model/InsideNotificationItem:Selvabex.Push.Models.InsideNotificationItem",
					"com/selvabex/push/model/SubscribeAppInfo:Selvabex.Push.Models.SubscribeAppInfo",
					"com/selvabex/push/model/UnvarnishedMessage:Selvabex.Push.Models.UnvarnishedMessage",
					"com/selvabex/push/model/UPSNotificationMessage:Selvabex.Push.Models.UPSNotificationMessage",
				};
			}
			return Lookup (package_com_selvabex_push_model_mappings, klass);
		}

		static string[] package_com_selvabex_push_sdk_mappings;
		static global::System.Type lookup_com_selvabex_push_sdk_package (string klass)
		{
			if (package_com_selvabex_push_sdk_mappings == null) {
				package_com_selvabex_push_sdk_mappings = new string[]{
					"com/selvabex/push/sdk/BasePushMessageReceiver:Selvabex.Push.SDK.BasePushMessageReceiver",
					"com/selvabex/push/sdk/OpenClientPushMessageReceiver:Selvabex.Push.SDK.OpenClientPushMessageReceiver",
				};
			}
			return Lookup (package_com_selvabex_push_sdk_mappings, klass);
		}
	}
}
