/*
 * One command-line source folder: its full path, last path segment, mailbox, status and folders.
 */
using System.Collections.Generic;

namespace AlnoRix
{
    public class sourceFileList
    {
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public string Mailbox { get; set; }
        public string Status { get; set; }
        public List<clsFolderList> FolderList { get; set; }
    }
}
