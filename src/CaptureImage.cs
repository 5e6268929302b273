/*
 * Builds a full path from a folder and file name, then returns the result of the native bcrctl.dll
 * snapshot call on that path.
 */
using System;

namespace Mivanix.H22.Bcrctl
{
    public class CaptureImage
    {
        [System.Runtime.InteropServices.DllImport("bcrctl.dll")]
        private static extern bool BCRTakeSnapShot(string lpszFileName);

        public CaptureImage()
        {}

        ~CaptureImage()
        {}

        public bool TakeSnapShot(string folderName, string fileName)
        {
            string filePath = folderName;
            // Example: \Temp and shot1 give \Temp\shot1; a trailing backslash is never doubled.
            if (!filePath.EndsWith(@"\"))
            {
                filePath += @"\";
            }
            filePath += fileName;
            return BCRTakeSnapShot(filePath);
        }
    }
}
