// Stand-in for VectorDraw's resource manager: reads a text resource embedded in an assembly.
using System;
using System.IO;

namespace VectorDraw.Serialize
{
    public static class vdResourceManager
    {
        /// <summary>
        /// Reads the embedded resource "prefix.name" (name + extension) of the assembly that holds
        /// <paramref name="owner"/>; null when the assembly holds no such resource.
        /// </summary>
        public static string GetResourceText(Type owner, string name, string prefix, string extension, bool throwIfMissing)
        {
            string resourceName = prefix + "." + name + extension;
            using (Stream stream = owner.Assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    if (throwIfMissing) throw new FileNotFoundException("Resource not found", resourceName);
                    return null;
                }
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
