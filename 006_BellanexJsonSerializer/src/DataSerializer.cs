/*
 * Wraps objects in a JSON envelope that names their registered type, and unwraps such envelopes
 * back into objects. Register fills one name-to-type map that both Serialize and Deserialize read.
 * Every type must therefore be registered before it is sent or received, and both sides need the
 * same names.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Bellanex.JsonSerializer
{
    /// <summary>
    ///     发送和接收的数据序列化类。
    /// </summary>
    /// <typeparam name="T">接口类。</typeparam>
    public class DataSerializer<T>
    {
        #region 接口

        #region 类型注册处理

        /// <summary>
        ///     注册不同类型的指令。
        /// </summary>
        /// <param name="type_name">
        ///     指令名称。
        /// </param>
        /// <param name="type">
        ///     C# 类型。
        /// </param>
        public void Register(string type_name, Type type)
        {
            if (type_name == null)
                throw new ArgumentNullException("type_name");

            // Dictionary.Add throws ArgumentException if the name is already registered. The type
            // is not checked against T, so a mismatch only shows when Deserialize casts.
            _Types.Add(type_name, type);
        }

        /// <summary>
        ///     判断是否是已注册的类型。
        /// </summary>
        public bool IsRegisteredType(string type)
        {
            return _Types.ContainsKey(type);
        }

        #endregion

        #region 序列化处理

        /// <summary>
        ///     将源对象序列化成 Json 字符串。
        /// </summary>
        public string Serialize(T data)
        {
            foreach (var i in _Types)
            {
                // This matches the exact runtime type, so a subclass of a registered type is not
                // found. A null data throws at GetType.
                if (data.GetType() == i.Value)
                {
                    var value = JsonConvert.SerializeObject(data, i.Value, new JsonSerializerSettings());
                    // JRaw embeds the payload as JSON rather than as a quoted string, e.g. name
                    // "Ping" with payload {"Id":1} gives {"Type":"Ping","Data":{"Id":1}}.
                    return JsonConvert.SerializeObject(new
                    {
                        Type = i.Key,
                        Data = new JRaw(value)
                    });
                }
            }

            throw new Exception(string.Format("Could Not Serialize Unknown {0}.", typeof(T).Name));
        }

        #endregion

        #region 反序列化处理

        /// <summary>
        ///     通过 Json 字符串反序列化获取对象 T。
        /// </summary>
        public T Deserialize(string json)
        {
            var jObject = JsonConvert.DeserializeObject<JObject>(json);
            if (jObject.ContainsKey("Type") && jObject.ContainsKey("Data"))
            {
                var type = jObject["Type"].ToString();
                // Data is turned back into text and parsed again as the registered type. The cast
                // to T throws InvalidCastException if that type is not a T.
                if (_Types.TryGetValue(type, out var result))
                    return (T) JsonConvert.DeserializeObject(jObject["Data"].ToString(), result);

                throw new Exception(string.Format("Could Not Deserialize Unknown {0}, Type={1}.", typeof(T).Name,
                    type));
            }

            throw new Exception("The Data Format is Incorrect.");
        }

        #endregion

        #endregion

        #region 变量

        // 支持的类型。
        private Dictionary<string, Type> _Types = new Dictionary<string, Type>();

        #endregion
    }
}
