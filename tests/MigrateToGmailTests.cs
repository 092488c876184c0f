/*
 * Drives the migration form end to end. Each test writes source folders of .msg files under temp,
 * starts the form on them, clicks its buttons and pumps messages until the run ends. It then reads
 * the IMAP account directly to check each folder. Form work runs on its own STA thread, whose
 * exceptions reach the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using AlnoRix;
using MailKit;
using MimeKit;
using MsgKit;
using Xunit;

// Each test starts the program's form through Program.CreateForm against the IMAP stand-in (stubs/imap-server.sh).
public class MigrateToGmailTests
{
    /// <summary>
    /// These must match the account on the local IMAP server, since both Start and Messages log in
    /// with them.
    /// </summary>
    private const string User = "user@example.com";
    private const string Password = "secret";
    private const int Port = 1143;

    /// <summary>
    /// Start alone, with no import, must give one row per source: the path in column 0, the user's
    /// mailbox in column 1 and Pending in column 2.
    /// </summary>
    [Fact]
    public void StartListsEachSourcePendingWithItsMailbox()
    {
        OnUiThread(() =>
        {
            MigrateToGmail form = Start(Source(User), Source("archive"));
            form.Show();
            ListView sources = Find<ListView>(form, "objectListView1");
            Assert.Equal(2, sources.Items.Count);
            Assert.EndsWith("/" + User, sources.Items[0].SubItems[0].Text);
            Assert.EndsWith("/archive", sources.Items[1].SubItems[0].Text);
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal(User, sources.Items[i].SubItems[1].Text);
                Assert.Equal("Pending", sources.Items[i].SubItems[2].Text);
            }
            form.Close();
        });
    }

    /// <summary>
    /// Six folders on disk give six result rows: user, Inbox, Projects and Sent Items from the
    /// first source, and archive.2020 and its Inbox from the second.
    /// </summary>
    [Fact]
    public void ImportCopiesEachFolderTreeAndSkipsNonMailItems()
    {
        string mailbox = Source(User, "Inbox/Projects", "Sent Items");
        Mail(mailbox + "/Inbox", "Hello there", 1);
        Mail(mailbox + "/Inbox", null, 1);
        // The appointment and the contact must be skipped, leaving two messages in Inbox and one
        // in Projects.
        using (Appointment appointment = new Appointment(new Sender("boss@example.com", "Boss"), "Meeting") { MeetingStart = DateTime.Now, MeetingEnd = DateTime.Now.AddHours(1) })
        {
            appointment.Save(mailbox + "/Inbox/meeting.msg");
        }
        Mail(mailbox + "/Inbox/Projects", "Plan", 1);
        using (Contact contact = new Contact(new Sender("boss@example.com", "Boss"), "Boss"))
        {
            contact.Save(mailbox + "/Inbox/Projects/contact.msg");
        }
        Mail(mailbox + "/Sent Items", "Sent", 1);
        string archive = Source("archive.2020", "Inbox");
        Mail(archive + "/Inbox", "Old", 1);

        OnUiThread(() =>
        {
            MigrateToGmail form = Import(Start(mailbox, archive));
            ListView sources = Find<ListView>(form, "objectListView1");
            Assert.Equal("Completed", sources.Items[0].SubItems[2].Text);
            Assert.Equal("Completed", sources.Items[1].SubItems[2].Text);
            Assert.Equal(6, Find<ListView>(form, "fastObjectListView1").Items.Count);
            form.Close();
        });

        List<MimeMessage> inbox = Messages(User + "/Inbox");
        // The mail saved with a null subject must arrive with an empty one, and ordering puts it
        // first whatever the append order.
        Assert.Equal(new[] { "", "Hello there" }, inbox.Select(m => m.Subject).OrderBy(s => s));
        MimeMessage hello = inbox.Single(m => m.Subject == "Hello there");
        Assert.Equal("sender@example.com", ((MailboxAddress)hello.From.Single()).Address);
        Assert.Equal(User, ((MailboxAddress)hello.To.Single()).Address);
        Assert.Contains("Body of Hello there", hello.TextBody);
        Assert.Equal("Plan", Messages(User + "/Inbox/Projects").Single().Subject);
        Assert.Equal("Sent", Messages(User + "/Sent Items").Single().Subject);
        Assert.Equal("Old", Messages("archive.2020/Inbox").Single().Subject);
    }

    [Fact]
    public void ImportLeavesOutAnUncheckedFolder()
    {
        string source = Source("unchecked", "Inbox/Projects");
        Mail(source + "/Inbox", "Skipped", 1);
        Mail(source + "/Inbox/Projects", "Kept", 1);

        OnUiThread(() =>
        {
            MigrateToGmail form = Start(source);
            form.treeView.Nodes[0].Nodes[0].Checked = false;
            Import(form).Close();
        });

        // Empty rather than null: the unchecked folder is still expected on the server, only
        // without its messages.
        Assert.Empty(Messages("unchecked/Inbox"));
        Assert.Equal("Kept", Messages("unchecked/Inbox/Projects").Single().Subject);
    }

    /// <summary>
    /// After the server refuses a folder of the first source, the second source's Inbox must land
    /// at later/Inbox, not nested as Inbox/Inbox.
    /// </summary>
    [Fact]
    public void ImportKeepsLaterFoldersInPlaceAfterAFolderTheServerRefuses()
    {
        string refused = Source("refused", "tmp");
        string later = Source("later", "Inbox");
        Mail(later + "/Inbox", "Later", 1);

        OnUiThread(() => Import(Start(refused, later)).Close());

        Assert.Null(Messages("Inbox/Inbox"));
        Assert.Equal("Later", Messages("later/Inbox").Single().Subject);
    }

    [Fact]
    public void ImportCountsNoMessageThatTheServerRefuses()
    {
        string source = Source("large", "Inbox");
        Mail(source + "/Inbox", "Small", 1);
        using (Email email = new Email(new Sender("sender@example.com", "Sender"), "Large"))
        {
            email.BodyText = new string('x', 2000000);
            email.Save(source + "/Inbox/large.msg");
        }

        OnUiThread(() =>
        {
            MigrateToGmail form = Import(Start(source));
            // Row 1 is the Inbox, after the source's own row 0. It should show two messages read
            // and one saved, since only the small mail is accepted.
            ListViewItem row = Find<ListView>(form, "fastObjectListView1").Items[1];
            Assert.Equal(new[] { "\\Inbox", "2", "1" }, new[] { row.SubItems[0].Text, row.SubItems[1].Text, row.SubItems[2].Text });
            form.Close();
        });

        Assert.Equal("Small", Messages("large/Inbox").Single().Subject);
    }

    /// <summary>
    /// With the Demo edition set by CreateForm, one folder of thirty-one mails must yield exactly
    /// thirty.
    /// </summary>
    [Fact]
    public void DemoImportsAtMostThirtyMessagesAFolder()
    {
        string source = Source("demo", "Inbox");
        Mail(source + "/Inbox", "Mail", 31);

        OnUiThread(() => Import(Start(source)).Close());

        Assert.Equal(30, Messages("demo/Inbox").Count);
    }

    [Fact]
    public void CancelStopsTheImportAndExitClosesTheWindow()
    {
        string source = Source("cancel", "Inbox");
        Mail(source + "/Inbox", "Mail", 30);

        OnUiThread(() =>
        {
            MigrateToGmail form = Start(source);
            form.Show();
            Button cancel = Find<Button>(form, "buttonCancel");
            Find<Button>(form, "buttonMigration").PerformClick();
            // While a run is going, the cancel button reads Cancel. After it stops it reads Exit,
            // and a second click must dispose the form.
            PumpUntil(() => cancel.Text == "Cancel");
            cancel.PerformClick();
            PumpUntil(() => cancel.Text == "Exit");
            Assert.Equal("Cancel", Find<ListView>(form, "objectListView1").Items[0].SubItems[2].Text);
            cancel.PerformClick();
            Assert.True(form.IsDisposed);
        });

        // Some mails may have arrived before the stop, or none at all with no folder created,
        // hence the empty fallback for null.
        Assert.True((Messages("cancel/Inbox") ?? new List<MimeMessage>()).Count < 30);
    }

    private static MigrateToGmail Start(params string[] sources)
    {
        // Builds the same argument array that Main passes on, aimed at the local server.
        return Program.CreateForm(new[] { "127.0.0.1", Port.ToString(), User, Password }.Concat(sources).ToArray());
    }

    // Opens the window and runs Import Now to its end.
    private static MigrateToGmail Import(MigrateToGmail form)
    {
        form.Show();
        Find<Button>(form, "buttonMigration").PerformClick();
        // A cancelled or failed run never shows this text, so PumpUntil's two-minute deadline
        // fails the test instead of letting it hang.
        PumpUntil(() => Find<Label>(form, "labelStatus").Text == "Gmail or IMAP Account Import process has been completed successfully"
            && Find<Button>(form, "buttonCancel").Text == "Exit");
        return form;
    }

    private static T Find<T>(Form form, string name) where T : Control
    {
        // Searches nested controls too; Single throws when the name is missing or used twice.
        return (T)form.Controls.Find(name, true).Single();
    }

    private static void PumpUntil(Func<bool> done)
    {
        // DoEvents lets the form handle clicks and posted updates while the test waits. Each round
        // sleeps 5 ms, and after two minutes the assertion fails.
        DateTime deadline = DateTime.Now.AddMinutes(2);
        while (!done())
        {
            Assert.True(DateTime.Now < deadline, "the window did not get there in time");
            Application.DoEvents();
            Thread.Sleep(5);
        }
    }

    // The form runs on a thread of its own, as under the start's Main.
    private static void OnUiThread(Action action)
    {
        Exception error = null;
        Thread thread = new Thread(() =>
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                // An exception left unhandled on this thread would end the whole process, so
                // failures are kept and rethrown after Join.
                error = e;
            }
        });
        // WinForms controls need a single-threaded apartment, as Main's STAThread gives.
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        thread.Join();
        if (error != null)
        {
            ExceptionDispatchInfo.Capture(error).Throw();
        }
    }

    private static string Source(string name, params string[] folders)
    {
        // A new GUID folder keeps calls apart, and the final name is what the tests expect as
        // display name and top IMAP folder. Paths like Inbox/Projects create every level.
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), name);
        Directory.CreateDirectory(path);
        foreach (string folder in folders)
        {
            Directory.CreateDirectory(Path.Combine(path, folder));
        }
        return path;
    }

    private static void Mail(string folder, string subject, int count)
    {
        for (int i = 0; i < count; i++)
        {
            using (Email email = new Email(new Sender("sender@example.com", "Sender"), subject))
            {
                email.Recipients.AddTo(User, "User");
                email.BodyText = "Body of " + subject;
                email.Save(Path.Combine(folder, Guid.NewGuid() + ".msg"));
            }
        }
    }

    // The messages in an IMAP folder of the stand-in account, or null where the folder does not exist.
    private static List<MimeMessage> Messages(string folderName)
    {
        using (MailKit.Net.Imap.ImapClient client = new MailKit.Net.Imap.ImapClient())
        {
            client.Connect("127.0.0.1", Port);
            client.Authenticate(User, Password);
            try
            {
                IMailFolder folder = client.GetFolder(folderName);
                folder.Open(FolderAccess.ReadOnly);
                return Enumerable.Range(0, folder.Count).Select(i => folder.GetMessage(i)).ToList();
            }
            catch (FolderNotFoundException)
            {
                return null;
            }
        }
    }
}
