// Stand-in for Aspose.Email (a paid library, not used here): only the types and members that
// MigrateToGmail and its start call. ImapClient hands on to MailKit, MapiMessage to MsgReader and MimeKit.
using System.Collections.Generic;
using System.Linq;
using MailKit;
using MimeKit;
using MsgReader.Outlook;
using Outlook = MsgReader.Outlook.Storage;

namespace Aspose.Email
{
    public class SaveOptions
    {
        public static readonly SaveOptions DefaultEml = new SaveOptions();
    }
}

namespace Aspose.Email.Clients.Imap
{
    public class ImapFolderInfo
    {
        public string Name { get; set; }
    }

    public class ImapFolderInfoCollection : List<ImapFolderInfo>
    {
    }

    public class ImapClient
    {
        private readonly MailKit.Net.Imap.ImapClient client = new MailKit.Net.Imap.ImapClient();

        public ImapClient(string host, int port, string username, string password)
        {
            client.Connect(host, port);
            client.Authenticate(username, password);
        }

        public string Delimiter
        {
            get { return client.PersonalNamespaces[0].DirectorySeparator.ToString(); }
        }

        public ImapFolderInfo CurrentFolder { get; private set; }

        public bool ExistFolder(string folderName)
        {
            try
            {
                client.GetFolder(folderName);
                return true;
            }
            catch (FolderNotFoundException)
            {
                return false;
            }
        }

        public void CreateFolder(string folderName)
        {
            int i = folderName.LastIndexOf(Delimiter);
            IMailFolder parent = i < 0 ? client.GetFolder(client.PersonalNamespaces[0]) : client.GetFolder(folderName.Substring(0, i));
            parent.Create(folderName.Substring(i + 1), true);
        }

        public ImapFolderInfo GetFolderInfo(string folderName)
        {
            return new ImapFolderInfo { Name = client.GetFolder(folderName).FullName };
        }

        public void SelectFolder(string folderName)
        {
            client.GetFolder(folderName).Open(FolderAccess.ReadWrite);
            CurrentFolder = GetFolderInfo(folderName);
        }

        public void SubscribeFolder(string folderName)
        {
            client.GetFolder(folderName).Subscribe();
        }

        public void AppendMessage(string folderName, string fileName)
        {
            client.GetFolder(folderName).Append(MimeMessage.Load(fileName));
        }
    }
}

namespace Aspose.Email.Clients.Exchange.WebService
{
    // Nothing here is called: a type keeps the namespace that the form imports.
    internal class EWSClient
    {
    }
}

namespace Aspose.Email.Mapi
{
    public class MapiMessage
    {
        private readonly Outlook.Message message;

        private MapiMessage(Outlook.Message message)
        {
            this.message = message;
        }

        public static MapiMessage FromFile(string fileName)
        {
            return new MapiMessage(new Outlook.Message(fileName));
        }

        public string MessageClass
        {
            get { return (string)message.GetMapiProperty("001A"); }
        }

        public string Subject
        {
            get { return message.Subject; }
        }

        /// <summary>
        /// The options argument is ignored and MIME is always written, whereas Aspose.Email writes
        /// the format that the SaveOptions name, such as MSG.
        /// </summary>
        public void Save(string fileName, SaveOptions options)
        {
            MimeMessage mime = new MimeMessage();
            if (message.Sender != null)
            {
                mime.From.Add(new MailboxAddress(message.Sender.DisplayName, message.Sender.Email));
            }
            foreach (Outlook.Recipient recipient in message.Recipients)
            {
                InternetAddressList list = recipient.Type == RecipientType.Cc ? mime.Cc : recipient.Type == RecipientType.Bcc ? mime.Bcc : mime.To;
                list.Add(new MailboxAddress(recipient.DisplayName, recipient.Email));
            }
            if (message.SentOn != null)
            {
                mime.Date = message.SentOn.Value;
            }
            mime.Subject = message.Subject ?? "";
            BodyBuilder body = new BodyBuilder { TextBody = message.BodyText, HtmlBody = message.BodyHtml };
            foreach (Outlook.Attachment attachment in message.Attachments.OfType<Outlook.Attachment>())
            {
                body.Attachments.Add(attachment.FileName, attachment.Data);
            }
            mime.Body = body.ToMessageBody();
            mime.WriteTo(fileName);
        }
    }
}

namespace Aspose.Email.Storage.Pst
{
    /// <summary>
    /// This class is empty here, unlike Aspose.Email's PersonalStorage, which opens and reads PST
    /// files.
    /// </summary>
    public class PersonalStorage
    {
    }

    /// <summary>
    /// This class is empty here, unlike Aspose.Email's FolderInfo, which gives a PST folder's name,
    /// subfolders and messages.
    /// </summary>
    public class FolderInfo
    {
    }
}
