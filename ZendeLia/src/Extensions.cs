/*
 * Extension helpers: a SecureString becomes plain text through an unmanaged copy that is zeroed
 * and freed afterwards, and an enum value becomes its Description text or, lacking one, its name.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;

namespace ZendeLia
{
    public static class Extensions
    {
        /// <summary>
        /// The plain text of a secure string; null stays null.
        /// </summary>
        public static string Decrypt(this SecureString Value)
        {
            if (Value == null)
                return null;

            IntPtr text = Marshal.SecureStringToGlobalAllocUnicode(Value);
            try
            {
                return Marshal.PtrToStringUni(text);
            }
            finally
            {
                // Runs even if the conversion throws, so the unmanaged copy is always wiped.
                Marshal.ZeroFreeGlobalAllocUnicode(text);
            }
        }

        /// <summary>
        /// The member's [Description] text, else its name.
        /// </summary>
        public static string GetDescription(this Enum Value)
        {
            // A value with no field of its own, such as combined flags, gives null here and falls
            // back to its name.
            var member = Value.GetType().GetField(Value.ToString());
            var attribute = member == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(member, typeof(DescriptionAttribute));
            return attribute == null ? Value.ToString() : attribute.Description;
        }
    }
}
