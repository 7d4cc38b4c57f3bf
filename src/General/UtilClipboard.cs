using System;
using UnityEngine;
using System.Reflection;

namespace General
{
    public class UtilClipboard
    {

        /// <summary>
        /// Property object used to access the clip board property via reflection
        /// </summary>
        private static PropertyInfo m_systemCopyBufferProperty = null;

        /// <summary>
        /// Gets a reference to the internal copy buffer property used to get and set clip board data.
        /// </summary>
        /// <returns> Returns a reference to the internal copy buffer property </returns>
        private static PropertyInfo GetSystemCopyBufferProperty()
        {

            // We only want to do this once so check if we have already stored the reference
            if (m_systemCopyBufferProperty == null)
            {
                // Get a reference to the system copy buffer property info
                Type guiUtilityType = typeof(GUIUtility);
                // Both public and non-public static flags are given, so the property is found
                // whichever visibility it has.
                m_systemCopyBufferProperty = guiUtilityType.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty | BindingFlags.SetProperty);

                // If we find nothing then throw an exception - something is very wrong.
                if (m_systemCopyBufferProperty == null)
                {
                    // Thrown on the first access to clipBoard, in both get and set, when the
                    // property cannot be found.
                    throw new Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
                }
            }

            return m_systemCopyBufferProperty;
        }

        /// <summary>
        /// Gets or sets the text in the copy buffer.
        /// </summary>
        public static string clipBoard
        {
            get
            {
                PropertyInfo property = GetSystemCopyBufferProperty();
                // The property is static, so the target object is null and there are no index
                // arguments.
                return (string)property.GetValue(null, null);
            }
            set
            {
                PropertyInfo property = GetSystemCopyBufferProperty();
                // The lookup is cached after the first success, so each later set costs only the
                // reflective call.
                property.SetValue(null, value, null);
            }
        }

    }

}
