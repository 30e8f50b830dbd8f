using System;
using System.IO;
using System.Reflection;

namespace ObsaTix.Utility
{
    public static class ReflectionHelper
    {
        /// <summary>
        /// Creates nameSpace.className from the assembly at filePath; null when the file or the
        /// class is missing or is not a T.
        /// </summary>
        public static T CreateInstance<T>(string filePath, string nameSpace, string className) where T : class
        {
            if (!File.Exists(filePath))
            {
                return null;
            }
            Type type = Assembly.LoadFrom(filePath).GetType(nameSpace + "." + className);
            return type == null ? null : Activator.CreateInstance(type) as T;
        }
    }
}
