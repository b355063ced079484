/*
 * Drives Form2 end to end: each test starts a local mail server, types text, clicks Send Report,
 * then checks the saved message and the text of the box the form showed. The static Box carries
 * that box from the timer to the assertions, so it is read only after SendReport returns.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace TBrowse.Tests
{
    public class Form2Tests
    {
        static Form Box;
        /// <summary>
        /// Reads the box's private msgbox_text field by reflection; if no box appeared, Box is null
        /// and this throws.
        /// </summary>
        static string BoxText => (string)Box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Box);

        // Starts the stand-in mail server with the code's user and this password, then types the
        // text into Form2 and clicks Send Report; a timer notes and closes the box that appears.
        // Form2 comes first: under Mono, opening the display while a process starts fails at times.
        static string SendReport(string password, string text)
        {
            var maildir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var form = new Form2();
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form open in Application.OpenForms)
                    if (open != form) Box = open;
                Box?.Close();
            };
            // Cleared so that a box left over from an earlier test is never read.
            Box = null;
            var server = Process.Start(new ProcessStartInfo("/usr/bin/python3", "../../../../stubs/smtp_server.py support@mailhost.example " + password + " " + maildir) { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                // Blocks until the server prints its first line, so the click comes only after
                // that.
                server.StandardOutput.ReadLine();
                form.Show();
                form.Controls["TextBox1"].Text = text;
                timer.Start();
                ((Button)form.Controls["Button1"]).PerformClick();
                return maildir;
            }
            finally
            {
                timer.Stop();
                form.Close();
                server.Kill();
                server.WaitForExit();
            }
        }

        [Fact]
        public void SendReportMailsTheTextAndSaysMailSent()
        {
            var maildir = SendReport("report-test-password", "first line\r\nsecond line");
            // Exactly one file must arrive in the new folder.
            var mail = File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(maildir, "new"))));
            Assert.Contains("\nFrom: support@mailhost.example\n", mail);
            Assert.Contains("\nTo: support@mailhost.example\n", mail);
            Assert.Contains("\nSubject: TBrowser Support\n", mail);
            // The CRLF typed into the form must be stored as LF, after a blank line that ends the
            // headers.
            Assert.EndsWith("\n\nfirst line\nsecond line\n", mail);
            Assert.Equal("Mail Sent", BoxText);
        }

        [Fact]
        public void RefusedLoginShowsTheErrorInsteadOfMailSent()
        {
            SendReport("another", "text");
            // 535 is the SMTP reply for failed authentication, expected because this password
            // differs from the one the first test sends successfully.
            Assert.Contains("535", BoxText);
        }
    }
}
