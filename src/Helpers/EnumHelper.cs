/*
 * Turns an enum value into display text: the Description attribute of its named member if there is
 * one, otherwise the value's ToString.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace ObneRia.Nop.Plugins.SocialFeed.Helpers
{
    public static class EnumHelper
    {
        public static string GetDescription(System.Enum enumeration)
        {
            // A combined flags value or an undefined number matches no single member name, so the
            // method falls back to ToString; a null argument throws at GetType.
            MemberInfo[] memInfo = enumeration.GetType().GetMember(enumeration.ToString());
            if (memInfo != null && memInfo.Length > 0)
            {
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attrs != null && attrs.Length > 0)
                {
                    return ((DescriptionAttribute)attrs[0]).Description;
                }
            }
            return enumeration.ToString();
        }
    }
}
