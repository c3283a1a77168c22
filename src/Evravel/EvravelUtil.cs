/*
 * Builds an EvravelUser from an XML node and defines a colour set for UI button states. XmlToUser
 * matches each child element's name to a public property of EvravelUser through reflection.
 * fillProperty then has ConvertValue turn the element's inner text into the property's type, which
 * must be Int32, String, Int64 or DateTime. Unmatched names and unsupported types are logged and
 * skipped.
 */
using Evravel.Account;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Evravel
{
    /// <summary>
    /// 模天演适用的工具库。
    /// </summary>
    public static class EvravelUtil
    {
        #region 数据类相关
        /// <summary>
        /// 将Xml数据生成User
        /// </summary>
        public static User XmlToUser(System.Xml.XmlNode xmlNode)
        {
            EvravelUser user = new EvravelUser();
            // Properties are read once, then searched for each child by exact, case-sensitive
            // name, so a child "id" does not match a property "Id".
            List<System.Reflection.PropertyInfo> pInfos = new List<System.Reflection.PropertyInfo>(typeof(EvravelUser).GetProperties());
            for (int i = 0,len = xmlNode.ChildNodes.Count; i < len; i++)
            {
                System.Xml.XmlNode node = xmlNode.ChildNodes[i];
                string propertyName = node.Name;
                PropertyInfo pInfo = pInfos.Find(p =>
                {
                    return string.Equals(propertyName, p.Name);
                });
                if (pInfo != null)
                {
                    // The property is set only when conversion succeeds; otherwise it keeps its
                    // default value.
                    fillProperty(user, pInfo, node);
                }
                else
                {
                    Debug.LogError("propertyName NOT FOUND:" + propertyName);
                }
            }
            return user;
        }

        private static void fillProperty(EvravelUser user, PropertyInfo pinfo, System.Xml.XmlNode node)
        {
            object val;
            
            if(ConvertValue(node.InnerText, pinfo.PropertyType, out val))
                pinfo.SetValue(user, val);
        }

        private static bool ConvertValue(string str, Type type, out object val)
        {
            val = null;
            // The match is on the type's simple name, so types such as int? (Nullable`1) and enums
            // fall to the default branch.
            switch (type.Name)
            {
                case "Int32":
                    // Parse throws on text such as "abc" or on values out of range, which aborts
                    // the whole XmlToUser call.
                    val = Int32.Parse(str);
                    return true;
                case "String":
                    val = str;
                    return true;
                case "Int64":
                    val = Int64.Parse(str);
                    return true;
                case "DateTime":
                    val = StringToDateTime(str);
                    return true;
                default:
                    Debug.LogError(type.Name+":"+str);
                    return false;
            }
        }
        private static DateTime StringToDateTime(string str)
        {
            DateTime dt;
            // Unparseable text gives new DateTime(), equal to DateTime.MinValue, rather than an
            // error.
            if (DateTime.TryParse(str, out dt))
                return dt;
            return new DateTime();
        }

        /// <summary>
        /// 將 xml 的屬性，套入到物件上
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xml"></param>
        /// <returns></returns>
        private static T ToObject<T>(this System.Xml.XmlDocument xml) where T : class, new()
        {
            Type type = typeof(T);

            //使用反射，取得 T type 所有的屬性值(Fields, Properties)
            var fields = type.GetFields();
            var properties = type.GetProperties();

            return new T();
        }
        #endregion
    }

    /// <summary>
    /// Serializable lets Unity store the four colours as fields.
    /// </summary>
    [Serializable]
    public struct ColorBlock
    {
        public Color Normal;
        public Color OnHover;
        public Color Pressed;
        public Color Disable;
        /// <summary>
        /// Each access builds a new value: white normal, grey disabled and blue hover and pressed,
        /// all with alpha 1.
        /// </summary>
        public static ColorBlock Default {
            get
            {
                return new ColorBlock() {
                    Normal = new Color(1f, 1f, 1f),
                    OnHover = new Color(0.3764f, 0.5725f, 0.9137f),
                    Pressed = new Color(0f, 0.5019f, 1f),
                    Disable = new Color(0.5f, 0.5f, 0.5f)
                };
            }
        }
    }
}
