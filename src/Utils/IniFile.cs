/*
 * Reads single values and whole sections from a Windows INI file through the kernel32 profile
 * functions, after the constructor has checked that the file exists.
 */
using System; 
using System.Text;
using System.Runtime.InteropServices;
using System.IO;


namespace Utils
{ 
    public class IniFile 
    { 
        private string fileName;

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
        [DllImport("kernel32")]
        static extern int GetPrivateProfileSection(string section,  IntPtr lpReturnedString, int nSize, string lpFileName);

        public IniFile(string fileName)
        {
            if (!File.Exists(fileName))
                throw new FileNotFoundException(fileName + " does not exist", fileName);
            this.fileName = fileName; 
        }

        public string ReadString(string section, string key) 
        { 
            StringBuilder sb = new StringBuilder(255);
            // A missing section or key gives the empty default; values longer than 254 characters
            // come back cut short to fit the 255-character buffer.
            int i = GetPrivateProfileString(section, key, "", sb, 255, fileName);
            return sb.ToString(); 
        }
        public string[] ReadSection(string section)
        {
            StringBuilder sect = new StringBuilder();
            IntPtr buffer = Marshal.AllocCoTaskMem(2048);
            try
            {
                // At most 2048 bytes of the section are read; larger sections come back cut short.
                int res = GetPrivateProfileSection(section,  buffer, 2048, fileName);
                // The buffer holds key=value entries, each ended by a zero byte, and res counts
                // everything but the final extra zero. Copying res - 1 bytes also drops the last
                // entry's zero, so the split below leaves no trailing empty element. An empty or
                // missing section gives res 0 and a one-element array holding an empty string.
                for (int i = 0; i < res - 1; i++) sect.Append((char)Marshal.ReadByte(buffer, i)); 
            }
            finally
            {
                Marshal.FreeCoTaskMem(buffer);
            }
         
            string ssect = sect.ToString();
            return ssect.Split(new char[] { '\0' });
        }   
    }  
}
