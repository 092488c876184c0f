/*
 * Copies .msg files from the folders of exported mailboxes onto an IMAP server, such as a Gmail
 * account, from a form that shows the sources and a per-folder log. The caller sets the public
 * properties (sources, a connected IMAP client, the folder tree, candidate mailbox names and a
 * temp path) before the form loads. On load, each source without a mailbox is given one by
 * matching names, and the tree is flattened so checked folders can be looked up by path. The
 * import button runs LoadData on a BackgroundWorker, which walks each source's checked folders,
 * creates the matching IMAP folder path through InitFolderPathID and CreateFolder, and passes each
 * message to ImportToImapServer, which writes it to a temporary EML file and appends it. Changes
 * to the UI from the worker go through Invoke, and the shared cancel_process flag, set by the
 * Cancel button, stops the remaining work.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Aspose.Email;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using vsoftware_comman_api;

namespace AlnoRix
{
    public partial class MigrateToGmail : Form
    {
        [DllImport("Gdi32.dll")]
        private static extern IntPtr CreateRoundRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidthEllipse, int nHeightEllipse);
        /// <summary>
        /// When this equals "Demo", LoadData stops after 30 counted messages in each folder.
        /// </summary>
        public string SoftwareAs { get; set; }
        public Product pd { get; set; }
        /// <summary>
        /// Set by the Cancel button and read by the worker thread between folders and messages.
        /// Once true, each later folder and file is skipped, and each source that is still
        /// unprocessed is marked "Cancel".
        /// </summary>
        private bool cancel_process = false;
        /// <summary>
        /// Replaced by LoadData with the FolderList of each source in turn, so it only describes
        /// the source currently being migrated.
        /// </summary>
        public List<clsFolderList> FolderList { get; set; }
        /// <summary>
        /// Used directly for every folder and append call, so it must already be connected and
        /// logged in before the import starts.
        /// </summary>
        public ImapClient imapclientservices { get; set; }
        /// <summary>
        /// Mailbox given to a source whose file name matches no entry in MailBoxList.
        /// </summary>
        public string defaultusername { get; set; }
        public string usertype { get; set; }        
        /// <summary>
        /// One row per source in the upper list. Its Mailbox and Status are written here, and each
        /// entry's FilePath and FileName also shape the IMAP folder paths.
        /// </summary>
        public List<sourceFileList> sourceFileListData { get; set; }
        /// <summary>
        /// Directory for the short-lived EML files that ImportMailItems writes and deletes.
        /// </summary>
        public string tempPath { get; set; }
        /// <summary>
        /// Its check boxes decide which folders are migrated. Its nodes are copied into
        /// ListTreeNode on load.
        /// </summary>
        public TreeView treeView { get; set; }
        /// <summary>
        /// Candidate addresses compared by the part before '@' against each source's FileName.
        /// </summary>
        public List<string> MailBoxList { get; set; }


        public bool connecting_thread { get; set; }
        
        /// <summary>
        /// Searched for a folder named "Inbox" when a destination folder cannot be created. If it
        /// is null, no fallback is used.
        /// </summary>
        private ImapFolderInfoCollection folderInfoColl;
        private PersonalStorage personalStorage;
        private PersonalStorage pst;
        /// <summary>
        /// IMAP folder that messages are appended to. LoadData sets it for each folder, and
        /// ImportToImapServer and ImportMailItems read it.
        /// </summary>
        private ImapFolderInfo CurrentFolder = null;
        private FolderInfo currentFolder = null;
        /// <summary>
        /// Flat, depth-first copy of every node in treeView, which CheckFolderForSave searches by
        /// FullPath.
        /// </summary>
        private List<TreeNode> ListTreeNode = new List<TreeNode>();        
        private List<savingLogProgress> MessageLog = null;
        /// <summary>
        /// Log row for the folder being processed. Its saved count is bumped per message and
        /// refreshed in fastObjectListView1.
        /// </summary>
        savingLogProgress tempLog = null;

        /// <summary>
        /// File name of the current source, used as the top segment of every destination folder
        /// path.
        /// </summary>
        string DestinationStoreName = "";
        string SourceOSTPath = "";
        /// <summary>
        /// When true, CreateFolder puts "Inbox" in front of the path. It is reset at the start of
        /// each CreateFolder call and set after a failed attempt.
        /// </summary>
        private bool prefixInbox = false;
        private string rootFolder = "Inbox";
        public MigrateToGmail()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The worker relabels this button "Cancel" while it runs and back to "Exit" when it
        /// finishes. So the same button asks the worker to stop during a run and closes the form
        /// otherwise.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            if (this.buttonCancel.Text == "Cancel")
            {
                // Only a request: the worker checks the flag at its next folder or message, so the
                // current message still finishes.
                this.cancel_process = true;
            }
            else
            {
                this.Close();
            }

        }

        /// <summary>
        /// Starts a new BackgroundWorker on each click so the UI thread stays free. The button is
        /// only disabled once LoadData reaches a source that has folders.
        /// </summary>
        private void buttonMigration_Click(object sender, EventArgs e)
        {
            try
            {
                BackgroundWorker loadData = new BackgroundWorker();
                loadData.DoWork += LoadData;
                loadData.RunWorkerAsync();
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Fills in missing mailboxes, shows the sources and builds the lookup list of tree nodes.
        /// sourceFileListData, MailBoxList and treeView must already be set.
        /// </summary>
        private void MigrateToGmail_Load(object sender, EventArgs e)
        {

            try
            {
                // Only sources with an empty Mailbox are matched and set to "Pending". Sources
                // that already have a mailbox keep their status.
                foreach (var v in sourceFileListData)
                {
                    if (String.IsNullOrEmpty(v.Mailbox))
                    {
                        try
                        {
                            v.Status = "Pending";

                            bool mailboxfound = false;
                            string filepath1 = v.FileName;

                            // Keeps only the text before the first '@', so a FileName with no '@'
                            // is compared whole. For example, a FileName of "Sales" matches an
                            // entry whose text before '@' is "sales".
                            string[] newfilename1 = filepath1.Split('@');
                            if (newfilename1.Count() > 1)
                            {
                                filepath1 = newfilename1[0];
                            }                            

                            foreach (string mail in MailBoxList)
                            {
                                try
                                {
                                    string fileemail = "";
                                    string filepath = mail;
                                    // An entry without '@' leaves fileemail empty, so it can only
                                    // match an empty file name.
                                    string[] newfilename = filepath.Split('@');
                                    if (newfilename.Count() > 1)
                                    {
                                        fileemail = newfilename[0];
                                    }
                                    

                                    // The comparison ignores case. The first matching entry wins,
                                    // and the break stops later entries from overriding it.
                                    if (filepath1.ToLower() == fileemail.ToLower())
                                    {
                                        mailboxfound = true;
                                        v.Mailbox = mail;
                                        break;
                                    }
                                    
                                }
                                catch
                                {
                                }
                               


                            }

                            if (!mailboxfound)
                            {
                                v.Mailbox = this.defaultusername;
                            }

                        }
                        catch
                        {

                        }

                    }

                }
            }
            catch
            {

            }


            // Runs outside the try above, so a failure there does not stop the list from being
            // shown.
            objectListView1.AddObjects(sourceFileListData);
            // Every top-level node and all its descendants are added in pre-order. Each load
            // appends to ListTreeNode without clearing it.
            foreach (TreeNode Node in treeView.Nodes)
            {
                ListTreeNode.Add(Node);
                BuildTreeNodeList(ListTreeNode, Node);
            }
          
           
        }

        /// <summary>
        /// Appends each child of Node and then, recursively, that child's subtree, which gives a
        /// depth-first, parent-before-child order.
        /// </summary>
        public void BuildTreeNodeList(List<TreeNode> Nodes, TreeNode Node)
        {
           
                foreach (TreeNode childNode in Node.Nodes)
                {
                    Nodes.Add(childNode);
                    BuildTreeNodeList(Nodes, childNode);
                }
           
        }

        /// <summary>
        /// Creates each missing segment of folderPath on the server and returns the info for the
        /// full folder, or null if anything throws. For example, "Store\Inbox\Work" with delimiter
        /// '/' builds "Store/Inbox/Work/" segment by segment, and the trailing delimiter is then
        /// removed.
        /// </summary>
        private ImapFolderInfo CreateFolder(string folderPath, string FolderType)
        {
            try
            {
                int retryCount = 0;
                // Case-sensitive: only the exact text "INBOX" is changed to "Inbox".
                folderPath = folderPath.Replace("INBOX", "Inbox");
                string givenPath = folderPath;
                ImapFolderInfo CreatedFolder = null;
                bool retry;
                string path;

                #region create folder
                this.prefixInbox = false;
                do
                {
                    retry = false;
                    // Each attempt starts again from the original path, so a retry never stacks a
                    // second "Inbox" prefix.
                    folderPath = givenPath;
                    if (this.prefixInbox == true)
                    {
                        folderPath = "Inbox" + "\\" + folderPath;
                    }

                    // '/' becomes a space and square brackets are removed, so a segment name
                    // cannot add extra levels to the split below.
                    folderPath = folderPath.Replace("/", " ");
                    folderPath = folderPath.Replace("[", "");
                    folderPath = folderPath.Replace("]", "");

                    path = "";
                    try
                    {
                        foreach (string spath in folderPath.Split(new string[] { "\\", "/" }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            try
                            {
                                if (!string.IsNullOrEmpty(spath))
                                {
                                    // path holds the server path built so far and always ends with
                                    // the delimiter after a segment is handled, ready for the next
                                    // one.
                                    path = path + spath;
                                    if (imapclientservices.ExistFolder(path) == false)
                                    {
                                        imapclientservices.CreateFolder(path);
                                        path = path + imapclientservices.Delimiter;
                                    }
                                    else
                                    {
                                        path = path + imapclientservices.Delimiter;
                                    }
                                }

                            }
                            catch (Exception)
                            {
                                // The first failures restart the whole path under "Inbox". Because
                                // retryCount is checked before it is increased, up to six retries
                                // happen. After that, a failing segment is only counted and the
                                // loop moves to the next segment.
                                if (retryCount <= 5)
                                {
                                    retryCount = retryCount + 1;
                                    this.prefixInbox = true;
                                    retry = true;
                                    break;
                                }
                                else
                                {
                                    retryCount = retryCount + 1;
                                }

                            }

                        }
                    }
                    catch
                    {
                    }
                }
                while (retry);

                // Drops the trailing delimiter character. If no segment was added, path is empty,
                // Substring throws, and the method returns null.
                folderPath = path.Substring(0, path.Length - 1);

                // Checks the full path again so that an existing folder is reused and a missing
                // one is created before its info is read.
                if (imapclientservices.ExistFolder(folderPath))
                {
                    CreatedFolder = imapclientservices.GetFolderInfo(folderPath);
                }
                else
                {
                    imapclientservices.CreateFolder(folderPath);
                    CreatedFolder = imapclientservices.GetFolderInfo(folderPath);
                }

                #endregion

                return CreatedFolder;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Wraps CreateFolder. If no folder can be made or an error occurs, it falls back to the
        /// first entry named exactly "Inbox" in folderInfoColl. It returns null when neither is
        /// found.
        /// </summary>
        private ImapFolderInfo InitFolderPathID(string folderpath, string folderType)
        {
            ImapFolderInfo Folderinfo = null;
            try
            {
                Folderinfo = CreateFolder(folderpath, folderType);
                if ((Folderinfo == null) && (this.folderInfoColl != null))
                {

                    foreach (var v in this.folderInfoColl)
                    {
                        if (v.Name == "Inbox")
                        {
                            Folderinfo = v;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                if (this.folderInfoColl != null)
                {
                    foreach (var v in this.folderInfoColl)
                    {
                        if (v.Name == "Inbox")
                        {
                            Folderinfo = v;
                            break;
                        }
                    }
                }
            }

            return Folderinfo;
        }

        /// <summary>
        /// Joins sourcePath with each non-empty '\'-separated part of append. For example, "Alice"
        /// and "\Inbox\Work" give "Alice\Inbox\Work" on Windows, because the empty part before the
        /// leading '\' is skipped.
        /// </summary>
        private string PathCombine(string sourcePath, string append)
        {
            if (!String.IsNullOrEmpty(append))
            {
                foreach (string a in append.Split('\\'))
                {
                    if (!String.IsNullOrEmpty(a))
                    {
                        sourcePath = Path.Combine(sourcePath, a);
                    }
                }

            }

            return sourcePath;

        }
        /// <summary>
        /// Worker body. For each source, and then each checked folder, it creates the IMAP folder,
        /// logs it, and imports the folder's .msg files. Every UI change is marshalled through
        /// Invoke, which waits for the UI thread before it continues.
        /// </summary>
        private void LoadData(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            String[] files = null;

            if (this.buttonMigration.InvokeRequired)
            {
                this.buttonMigration.Invoke(new MethodInvoker(() =>
                {
                    this.buttonCancel.Text = "Cancel";
                    
                }));

            }
            else
            {
                this.buttonCancel.Text = "Cancel";

            }

            // With no sources, only the button label is restored.
            if (this.sourceFileListData.Count > 0)
            {
                try
                {
                    foreach (sourceFileList sofList in sourceFileListData)
                    {

                        this.SourceOSTPath = sofList.FilePath;

                        this.FolderList = sofList.FolderList;
                        this.DestinationStoreName = sofList.FileName;
                        // A source with no folder list, or one reached after cancel, skips the
                        // import but still gets a final status below.
                        if (this.FolderList != null && this.cancel_process == false)
                        {


                            if (this.buttonMigration.InvokeRequired)
                            {
                                this.buttonMigration.Invoke(new MethodInvoker(() =>
                                {
                                    this.buttonMigration.Enabled = false;
                                    sofList.Status = "Running";
                                }));

                            }
                            else
                            {
                                this.buttonMigration.Enabled = false;
                                sofList.Status = "Running";
                            }
                            try
                            {
                                foreach (clsFolderList folder in this.FolderList)
                                {
                                    // Only folders whose tree node is checked, matched by the
                                    // node's FullPath, are migrated.
                                    if (CheckFolderForSave(folder.TreeNode.FullPath)
                                        && this.cancel_process == false)
                                    {
                                        string path = folder.FullPath;
                                        // Strips the source root so only the relative folder path
                                        // remains. For example, root "C:\Export\Alice" and folder
                                        // "C:\Export\Alice\Inbox" give "\Inbox". The root folder
                                        // itself gives an empty string and is replaced by the file
                                        // name.
                                        path = path.Replace(sofList.FilePath, "").Replace(Path.DirectorySeparatorChar, '\\');
                                        if (String.IsNullOrEmpty(path))
                                        {
                                            path = sofList.FileName;
                                        }

                                        int counter = 0;
                                        try
                                        {
                                            // Only .msg files directly in this folder are read.
                                            // Subfolders come through their own FolderList
                                            // entries.
                                            files = Directory.GetFiles(folder.FullPath, "*.msg", System.IO.SearchOption.TopDirectoryOnly);
                                            // If listing fails, counter stays 0, so the message
                                            // loop below is skipped for this folder.
                                            counter = files.Length;                                            
                                        }
                                        catch
                                        {
                                        }


                                        // The destination path is the store name followed by the
                                        // folder's relative path, with '\' used as the separator
                                        // that CreateFolder splits on.
                                        string fpath = PathCombine(this.DestinationStoreName, path).Replace(Path.DirectorySeparatorChar, '\\');
                                        this.CurrentFolder = InitFolderPathID(fpath, "folder");

                                        if (this.CurrentFolder != null && this.cancel_process == false)
                                        {
                                            try
                                            {
                                                // Selecting and subscribing are done by folder name.
                                                // A failure here is only logged, because the append
                                                // in ImportMailItems names the folder directly.
                                                this.imapclientservices.SelectFolder(this.CurrentFolder.Name);
                                                this.imapclientservices.SubscribeFolder(this.imapclientservices.CurrentFolder.Name);
                                            }
                                            catch (Exception ex)
                                            {
                                                Console.WriteLine(ex.Message);
                                            }

                                            try
                                            {
                                                // A new log row for each folder. It is shared with
                                                // the UI thread through the tempLog field and is
                                                // updated in place as messages are saved.
                                                tempLog = new savingLogProgress();
                                                tempLog.mailbox_name = this.DestinationStoreName;
                                                tempLog.folder_path = path;
                                                tempLog.loaded_message_count = counter;
                                                tempLog.saved_message_count = 0;

                                                if (this.buttonMigration.InvokeRequired)
                                                {
                                                    this.buttonMigration.Invoke(new MethodInvoker(() =>
                                                    {
                                                        // The maximum is one more than the file count, so
                                                        // progressBar1.Value, which grows by at most one per
                                                        // file, stays within range.
                                                        this.progressBar1.Maximum = counter + 1;
                                                        this.labelStatus.Text = "Loading Message";
                                                        this.labelStatus.Text = "Loading Message: ( " + path + " )";
                                                        if (tempLog != null)
                                                        {
                                                            fastObjectListView1.AddObject(tempLog);
                                                            fastObjectListView1.RefreshObject(tempLog);
                                                            // Scrolls to the row just added so the newest folder
                                                            // stays in view.
                                                            fastObjectListView1.EnsureVisible(fastObjectListView1.GetItemCount() - 1);
                                                        }

                                                    }));
                                                }
                                                else
                                                {
                                                    this.progressBar1.Maximum = counter + 1;
                                                    this.labelStatus.Text = "Loading Message";
                                                    this.labelStatus.Text = "Loading Message: ( " + path + " )";
                                                    if (tempLog != null)
                                                    {
                                                        fastObjectListView1.AddObject(tempLog);
                                                        fastObjectListView1.RefreshObject(tempLog);
                                                        fastObjectListView1.EnsureVisible(fastObjectListView1.GetItemCount() - 1);
                                                    }
                                                }

                                                if (counter > 0)
                                                {
                                                    int i = 0;
                                                    foreach (string file in files)
                                                    {
                                                        // In demo mode, at most 30 counted messages per
                                                        // folder are processed. i only grows for files that
                                                        // load, so files that fail to load do not use up the
                                                        // limit.
                                                        if (SoftwareAs == "Demo" && i > 29)
                                                        {
                                                            break;
                                                        }
                                                        if (this.cancel_process == false)
                                                        {
                                                            try
                                                            {
                                                                if (File.Exists(file))
                                                                {
                                                                    MapiMessage message = MapiMessage.FromFile(file);

                                                                    if (message != null)
                                                                    {
                                                                        // Items whose message class contains activity,
                                                                        // contact, appointment, task, sticky note or
                                                                        // distribution-list text are not sent to the server.
                                                                        // They are still counted as saved below.
                                                                        if (!(message.MessageClass.ToLower().Contains("activity")
                                                                                                           || message.MessageClass.ToLower().Contains("contact")
                                                                                                           || message.MessageClass.ToLower().Contains("appointment")
                                                                                                           || message.MessageClass.ToLower().Contains("task")
                                                                                                           || message.MessageClass.ToLower().Contains("stickynote")
                                                                                                           || message.MessageClass.ToLower().Contains("distlist")))
                                                                        {
                                                                            ImportToImapServer(message.MessageClass, message);
                                                                        }


                                                                        // Runs only after ImportToImapServer returns. A
                                                                        // message whose import throws goes to the catch
                                                                        // below and is not counted.
                                                                        i++;
                                                                        tempLog.saved_message_count = i;
                                                                        if (this.buttonMigration.InvokeRequired)
                                                                        {
                                                                            this.buttonMigration.Invoke(new MethodInvoker(() =>
                                                                            {
                                                                                // Invoke is synchronous, so the lambda reads i and
                                                                                // counter while the worker is paused, and the values
                                                                                // shown match this message.
                                                                                this.progressBar1.Value = i;
                                                                                if (message.Subject != null)
                                                                                {
                                                                                    this.labelStatus.Text = "Saving Message " + i.ToString() + "/" + counter.ToString() + ": ( " + message.Subject + " )";

                                                                                }
                                                                                if (tempLog != null)
                                                                                {
                                                                                    fastObjectListView1.RefreshObject(tempLog);
                                                                                }

                                                                            }));
                                                                        }
                                                                        else
                                                                        {
                                                                            if (message.Subject != null)
                                                                            {
                                                                                this.labelStatus.Text = "Saving Message " + i.ToString() + "/" + counter.ToString() + ": ( " + message.Subject + " )";
                                                                            }
                                                                            if (tempLog != null)
                                                                            {
                                                                                fastObjectListView1.RefreshObject(tempLog);
                                                                            }
                                                                        }
                                                                    }
                                                                }

                                                            }
                                                            catch
                                                            {

                                                            }


                                                        }
                                                    }
                                                }
                                            }
                                            catch
                                            {

                                            }
                                        }




                                    }





                                }


                            }
                            catch
                            {
                            }
                        }

                        if (this.buttonMigration.InvokeRequired)
                        {
                            this.buttonMigration.Invoke(new MethodInvoker(() =>
                            {
                                // Each source ends as "Cancel" or "Completed" depending on the
                                // flag at that moment, even when it had no folders to process.
                                if (this.cancel_process == true)
                                {
                                    sofList.Status = "Cancel";
                                }
                                else
                                {
                                    sofList.Status = "Completed";
                                }

                                this.objectListView1.RefreshObject(sofList);
                            }));

                        }
                        else
                        {
                            if (this.cancel_process == true)
                            {
                                sofList.Status = "Cancel";
                            }
                            else
                            {
                                sofList.Status = "Completed";
                            }

                            this.objectListView1.RefreshObject(sofList);
                        }
                    }

                    if (this.buttonMigration.InvokeRequired)
                    {
                        this.buttonMigration.Invoke(new MethodInvoker(() =>
                        {
                            // Re-enables the import and clears the progress once all sources have
                            // been handled.
                            buttonMigration.Enabled = true;
                            this.progressBar1.Value = 0;
                            this.labelStatus.Text = "Gmail or IMAP Account Import process has been completed successfully";
                        }));


                    }
                    else
                    {
                        buttonMigration.Enabled = true;
                        this.progressBar1.Value = 0;
                        this.labelStatus.Text = "Gmail or IMAP Account Import process has been completed successfully";
                    }
                }
                catch
                {
                }
            }

            if (this.buttonMigration.InvokeRequired)
            {
                this.buttonMigration.Invoke(new MethodInvoker(() =>
                {
                    // Runs in every case, including when the list is empty, so the button returns
                    // to closing the form.
                    this.buttonCancel.Text = "Exit";
                }));


            }
            else
            {
                this.buttonCancel.Text = "Exit";
            }


        }


        /// <summary>
        /// Both branches send the message to ImportMailItems. The call is only made when a target
        /// folder is set, and any failure is passed on to the caller's per-message catch.
        /// </summary>
        private void ImportToImapServer(string itemType, MapiMessage message)
        {

            try
            {
                if (this.CurrentFolder != null)
                {
                    try
                    {
                        if (itemType == "IPF.Note" || itemType == "IPM.Note")
                        {
                            ImportMailItems(message);
                        }
                        else
                        {
                            ImportMailItems(message);
                        }


                    }
                    catch (Exception)
                    {
                        throw;
                    }

                }

                return;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the message as EML under a random name in tempPath, then appends that file to the
        /// current IMAP folder. Exceptions are logged and rethrown so the caller does not count the
        /// message.
        /// </summary>
        private void ImportMailItems(MapiMessage message)
        {


            try
            {
                string fileName = PathCombine(tempPath, GetFormNumber() + ".eml");

                message.Save(fileName, SaveOptions.DefaultEml);

                try
                {
                    if (this.CurrentFolder != null && !String.IsNullOrEmpty(this.CurrentFolder.Name))
                    {
                        imapclientservices.AppendMessage(this.CurrentFolder.Name, fileName);
                    }

                }
                finally
                {
                    // The temporary file is removed even when the append throws, so failed
                    // messages leave no files in tempPath.
                    File.Delete(fileName);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }

        }


        /// <summary>
        /// Folds the 16 bytes of a new GUID into one 32-bit value by XOR-ing its four 4-byte words.
        /// The value is returned as uppercase hex without leading zeros, for example 0x1A becomes
        /// "1A". It is used only for short temporary file names.
        /// </summary>
        public string GetFormNumber()
        {
            byte[] bytes = Guid.NewGuid().ToByteArray();
            uint i = BitConverter.ToUInt32(bytes, 0) ^ BitConverter.ToUInt32(bytes, 4) ^ BitConverter.ToUInt32(bytes, 8) ^ BitConverter.ToUInt32(bytes, 12);

            return i.ToString("X");

        }

        /// <summary>
        /// Returns the Checked state of the first node in ListTreeNode whose FullPath equals
        /// fullpath. It returns false when no node matches. If nodes share a FullPath, only the
        /// first one counts.
        /// </summary>
        private bool CheckFolderForSave(string fullpath)
        {
            bool result = false;
            foreach (TreeNode tr in ListTreeNode)
            {
                if (tr.FullPath == fullpath)
                {
                    if (tr.Checked == true)
                    {

                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                    break;
                }

            }

            return result;
        }
    }
}
