/*
 * Builds help file paths and opens HTML Help through the Unicode HtmlHelpW entry of hhctrl.ocx.
 * The paths are based on the process's current directory.
 */
using System;
using System.Runtime.InteropServices;

namespace ABECostMapper
{
    public class modHelpPath
    {
        public const int HH_CLOSE_ALL = 0x12;
        public const int HH_DISPLAY_TOC = 0x0001;
        public const int HH_HELP_CONTEXT = 0x0F;
        public const int HH_DISPLAY_INDEX = 0x2;

        [DllImport("hhctrl.ocx", EntryPoint = "HtmlHelpW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int HTMLHelp(int hwndCaller, string pszFile, int uCommand, int dwData);

        [DllImport("kernel32.dll", EntryPoint = "GetModuleFileNameA")]
        private static extern Int32 GetModuleFileName(Int32 hModule, String lpFileName, Int32 nSize);

        [DllImport("kernel32.dll", EntryPoint = "GetModuleHandleA")]
        private static extern Int32 GetModuleHandle(string lpModuleName);

        public static string GetHelpFilePath(string FileName)
        {
            string strHelpPath = Environment.CurrentDirectory;
            // Keeps the current directory up to and including the backslash before "\x64bin", then
            // appends Help\ and the file name. For example, "C:\App\x64bin" gives
            // "C:\App\Help\file.chm". If "\x64bin" does not occur, IndexOf returns -1 and the +1
            // makes the cut empty, so the result is the relative path "Help\file.chm".
            strHelpPath = strHelpPath.Substring(0, strHelpPath.IndexOf(@"\x64bin")+1)+ @"Help\" + FileName;
            
            return strHelpPath;
        }

        public static int ZyqadHtmlHelp(int hwndCaller, string sFileName, int uCommand, int dwData)
        {
            // Passes the command and data unchanged to HtmlHelpW and returns its result.
            return HTMLHelp(hwndCaller, sFileName, uCommand, dwData);
        }

        private bool SetLastError = true;

        /// <summary>
        /// Holds the same command codes as the integer constants above, plus topic, search and
        /// text-popup commands.
        /// </summary>
        [Flags]
        public enum HTMLHelpCommand : uint
        {
            HH_DISPLAY_TOPIC = 0x0000,
            HH_DISPLAY_TOC = 0x0001,
            HH_DISPLAY_INDEX = 0x0002,
            HH_DISPLAY_SEARCH = 0x0003,
            HH_DISPLAY_TEXT_POPUP = 0x000e,
            HH_HELP_CONTEXT = 0x000f,
            HH_CLOSE_ALL = 0x0012
        } 
    }
}
