/*
 * Reads the text of a DescriptionAttribute on an enum member through reflection: it looks up the
 * value's name, then the public field with that name, then the attribute on that field. A value
 * without a named member, such as an undefined number or a combination of flags, gives null, and
 * so does a member without the attribute.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace GalviRia.Util
{
    public  class EnumHelper
    {
        public static string GetDescription(Enum value)
        {   
             //应用反射
            Type objType = value.GetType();             
             //应用GetName按照反射来获取值
            string objValue = Enum.GetName(objType, value);             
             if (objValue != null)
             {
                 FieldInfo objFiledinfo = objType.GetField(objValue);
                 if (objFiledinfo != null)
                 {                     
                    //获取字段上的DescriptionAttribute
                  DescriptionAttribute objDescriptionAttribute = (DescriptionAttribute)
                      Attribute.GetCustomAttribute(objFiledinfo, typeof(DescriptionAttribute), false);
                  if (objDescriptionAttribute != null)
                  {
                          //如果遍历到有自定义属性，则返回自定义属性中存储的字符串
                       return objDescriptionAttribute.Description;
                 
                   }
                 }
             }
             //没有则返回空
             return null;
        }
    }
}
