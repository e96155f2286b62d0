using System;
using System.IO;
using System.Reflection;
using System.Resources;


namespace InstResources
{
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public class ResourcesProvider
    {
        /// <summary>
        /// Looks up the "resources" table embedded in this assembly.
        /// </summary>
        private static readonly ResourceManager manager = new ResourceManager("resources", typeof(ResourcesProvider).Assembly);
        /// <summary>
        /// Get byte[] array from resources
        /// </summary>
        /// <param name="name">resource name in resx file</param>
        /// <returns>byte[] </returns>
        public static byte[] GetResource(string name)
        {
            try
            {
                return (byte[])manager.GetObject(name);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Get stream from resources
        /// </summary>
        /// <param name="name">manifest resource name</param>
        /// <returns>Stream </returns>
        public static System.IO.Stream GetStream(string name)
        {
            try
            {
                return typeof(ResourcesProvider).Assembly.GetManifestResourceStream(name);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
