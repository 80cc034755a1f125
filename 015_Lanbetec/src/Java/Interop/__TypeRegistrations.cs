/*
 * Maps Java class names in three com/coloros/mcssdk packages to managed types for the Android
 * runtime. RegisterPackages gives the runtime the package names and, in the same order, one lookup
 * delegate per package. When the runtime needs the managed type for a class in one of those
 * packages, the matching delegate builds its mapping table on first use. It then passes the table
 * and the class name to Lookup, which turns the mapped managed name into a Type.
 */
using Android.Runtime;
using System;

namespace Java.Interop
{
    internal class __TypeRegistrations
    {
        /// <summary>
        /// Mapping tables, one per package, each null until its lookup delegate first runs and then
        /// kept for every later lookup.
        /// </summary>
        static string[] package_com_coloros_mcssdk_mappings;
        static string[] package_com_coloros_mcssdk_callback_mappings;
        static string[] package_com_coloros_mcssdk_mode_mappings;

        public static void RegisterPackages()
        {
            // The two arrays pair up by index, so com/coloros/mcssdk/callback at index 1 is served
            // by the second delegate; a new package needs an entry at the same index in both
            // arrays.
            TypeManager.RegisterPackages(
                new string[]
                {
                    "com/coloros/mcssdk",
                    "com/coloros/mcssdk/callback",
                    "com/coloros/mcssdk/mode"
                },
                new Converter<string, Type> [] 
                {
                    lookup_com_coloros_mcssdk_package,
                    lookup_com_coloros_mcssdk_callback_package,
                    lookup_com_coloros_mcssdk_mode_package
                }
            );
        }

        static Type Lookup (string[] mappings, string javaType)
        {
            // Each mapping entry is "javaName:ManagedName"; for example
            // "com/coloros/mcssdk/PushManager" resolves to the managed name
            // "Lanbetec.MCS.PushManager".
            string type = Java.Interop.TypeManager.LookupTypeMapping (mappings, javaType);
            // A class name with no entry in the table gives null, and Lookup then returns null
            // without calling Type.GetType.
            if (type == null) return null;
            // The managed name has no assembly qualifier, so Type.GetType looks only in the
            // executing assembly and the core library, and returns null if neither has the type.
            return Type.GetType (type);
        }

        static Type lookup_com_coloros_mcssdk_package (string klass) {
            if (package_com_coloros_mcssdk_mappings == null) {
                // The table is built here on the first request for a class in com/coloros/mcssdk;
                // the callback and mode lookups below follow the same pattern.
                package_com_coloros_mcssdk_mappings = new string[]{
                                    "com/coloros/mcssdk/PushManager:Lanbetec.MCS.PushManager",
                "com/coloros/mcssdk/PushService:Lanbetec.MCS.PushService",
                };
            }
            return Lookup (package_com_coloros_mcssdk_mappings, klass);
        }

        static Type lookup_com_coloros_mcssdk_callback_package (string klass) {
            if (package_com_coloros_mcssdk_callback_mappings == null) {
                package_com_coloros_mcssdk_callback_mappings = new string[]{
                                    "com/coloros/mcssdk/callback/PushAdapter:Lanbetec.MCS.Callback.PushAdapter",
                };
            }
            return Lookup (package_com_coloros_mcssdk_callback_mappings, klass);
        }

        static Type lookup_com_coloros_mcssdk_mode_package (string klass) {
            if (package_com_coloros_mcssdk_mode_mappings == null) {
                package_com_coloros_mcssdk_mode_mappings = new string[]{
                                    "com/coloros/mcssdk/mode/AppMessage:Lanbetec.MCS.Mode.AppMessage",
                "com/coloros/mcssdk/mode/CommandMessage:Lanbetec.MCS.Mode.CommandMessage",
                "com/coloros/mcssdk/mode/ErrorCode:Lanbetec.MCS.Mode.ErrorCode",
                "com/coloros/mcssdk/mode/Message:Lanbetec.MCS.Mode.Message",
                "com/coloros/mcssdk/mode/NotificatoinStatus:Lanbetec.MCS.Mode.NotificatoinStatus",
                "com/coloros/mcssdk/mode/PushStatus:Lanbetec.MCS.Mode.PushStatus",
                "com/coloros/mcssdk/mode/SptDataMessage:Lanbetec.MCS.Mode.SptDataMessage",
                "com/coloros/mcssdk/mode/SubscribeResult:Lanbetec.MCS.Mode.SubscribeResult",
                };
            }
            return Lookup (package_com_coloros_mcssdk_mode_mappings, klass);
        }
    }
}
