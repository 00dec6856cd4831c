/*
 * Reads embedded resources from one assembly file chosen by initResourceFile, which must run
 * before any lookup. getResourceByteByName and getResourceBitmapByName both obtain their stream
 * through getResourceByName. Failures are shown through gsMessage.Show and null is returned
 * instead of an exception.
 */
using System;
using System.Reflection;
using System.IO;
using pellaVo;
using System.Drawing;

namespace pellaVo
{
    public static class gsResourceManager
    {
        static string dllFile;
        static string resourcePrefix;
        static Assembly resourceAssembly;

        /// <summary>
        /// Path and prefix are stored even when loading fails; in that case the cached assembly is
        /// null, and every later lookup reports the resource as not found.
        /// </summary>
        public static bool initResourceFile(string _dllFile, string _resourcePrefix)
        {
            dllFile = _dllFile;
            resourcePrefix = _resourcePrefix;
            try
            {
                resourceAssembly = Assembly.LoadFrom(dllFile);
                return (true);
            }
            catch (Exception e)
            {
                gsMessage.Show(e.Message, e.StackTrace);
                resourceAssembly = null;
                return (false);
            }
        }

        /// <summary>
        /// A missing or zero-length stream yields null, not an empty array, so callers must check
        /// for null.
        /// </summary>
        public static byte[] getResourceByteByName(string name)
        {
            Stream data = getResourceByName(name);
            Byte[] reserve = null;
            if (data != null && data.Length > 0)
            {
                using (BinaryReader recLabelReader = new BinaryReader(data))
                {
                    reserve = recLabelReader.ReadBytes((int)data.Length);
                }
                data.Dispose();
            }
            return (reserve);
        }

        public static Stream getResourceByName(string name)
        {
            Stream result;
            if (resourceAssembly != null)
            {
                try
                {
                    // The prefix is joined to the name with no separator, so it must carry its own
                    // trailing dot; an unknown name gives null from GetManifestResourceStream.
                    Stream data = Assembly.LoadFrom(dllFile).GetManifestResourceStream(resourcePrefix + name);
                    if (data == null)
                    {
                        gsMessage.Show("Resource: " + name + " not found in " + dllFile, "getResourceByName()");
                    }
                    result = data;
                }
                catch (Exception e)
                {
                    gsMessage.Show(e.Message, e.StackTrace);
                    result = null;
                }
            }
            else
            {
                gsMessage.Show("Resource: " + name + " not found in " + dllFile, "getResourceByName()");
                return (null);
            }
            return (result);
        }

        public static Bitmap getResourceBitmapByName(string name)
        {
            try
            {
                // The stream stays open because a Bitmap built from a stream needs it for its
                // lifetime. A missing resource arrives as null, the constructor throws, and the
                // catch shows a second message after getResourceByName's.
                Bitmap result = new Bitmap(getResourceByName(name));
                // With resolution fixed at 96 DPI, GDI+ calls that scale by DPI draw the image at
                // its pixel size on a 96-DPI display.
                result.SetResolution(96, 96);
                return result;

            }
            catch (Exception e)
            {
                gsMessage.Show(e.Message, e.StackTrace);
                return (null);
            }
        }

        public static string[] getResourceList()
        {
            if (resourceAssembly != null)
            {
                return (resourceAssembly.GetManifestResourceNames());
            }
            else
            {
                return (null);
            }
        }
    }
}
