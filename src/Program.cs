/*
 * Starts the migration window from the command line: arguments one to four are the IMAP host,
 * port, user and password, and the rest are source folders on disk. CreateForm walks each source
 * into one shared TreeView and a per-source folder list tied to its nodes. It then gives both,
 * with an IMAP client, to a MigrateToGmail form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email.Clients.Imap;

namespace AlnoRix
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            if (args.Length < 5)
            {
                Console.WriteLine("usage: MigrateToGmail.exe HOST PORT USER PASSWORD SOURCE...");
                return;
            }
            Application.EnableVisualStyles();
            Application.Run(CreateForm(args));
        }

        public static MigrateToGmail CreateForm(string[] args)
        {
            TreeView treeView = new TreeView();
            List<sourceFileList> sources = new List<sourceFileList>();
            foreach (string source in args.Skip(4))
            {
                string filePath = Path.GetFullPath(source).TrimEnd(Path.DirectorySeparatorChar);
                sourceFileList sourceFile = new sourceFileList { FilePath = filePath, FileName = Path.GetFileName(filePath), FolderList = new List<clsFolderList>() };
                AddFolder(sourceFile.FolderList, treeView.Nodes, filePath);
                sources.Add(sourceFile);
            }

            // int.Parse throws FormatException on a non-numeric port. SoftwareAs Demo is the
            // edition under which the tests expect at most thirty messages per folder.
            return new MigrateToGmail
            {
                imapclientservices = new ImapClient(args[0], int.Parse(args[1]), args[2], args[3]),
                sourceFileListData = sources,
                treeView = treeView,
                MailBoxList = new List<string> { args[2] },
                defaultusername = args[2],
                tempPath = Path.GetTempPath(),
                SoftwareAs = "Demo"
            };
        }

        private static void AddFolder(List<clsFolderList> folderList, TreeNodeCollection nodes, string folderPath)
        {
            TreeNode node = nodes.Add(Path.GetFileName(folderPath));
            // Every folder starts checked, and a parent is always added to the list before its
            // subfolders.
            node.Checked = true;
            folderList.Add(new clsFolderList { FullPath = folderPath, TreeNode = node });
            foreach (string subFolder in Directory.GetDirectories(folderPath))
            {
                AddFolder(folderList, node.Nodes, subFolder);
            }
        }
    }
}
