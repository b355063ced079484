/*
 * Shows a fixed tool window with a multiline text box and a Send Report button, and mails whatever
 * is typed in the box when the button is clicked. The constructor registers each instance in a
 * static list of weak references, then builds the controls. Assigning Button1 inside
 * InitializeComponent goes through the property setter, which is what hooks up Button1_Click. The
 * click handler reads the SMTP host and password from app settings, sends one message, and reports
 * success or the SMTP error in a message box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace TBrowse
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class Form2 : global::System.Windows.Forms.Form
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        public Form2()
        {
            __ENCAddToList(this);
            InitializeComponent();
        }

        //Form overrides dispose to clean up the component list.
        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // InitializeComponent never assigns components, so this test stays false and only
                // base.Dispose does any work.
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                // The finally block makes sure base disposal runs even if disposing the container
                // throws.
                base.Dispose(disposing);
            }
        }

        //Required by the Windows Form Designer
        private global::System.ComponentModel.IContainer components;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.TextBox1 = new global::System.Windows.Forms.TextBox();
            this.Button1 = new global::System.Windows.Forms.Button();
            this.SuspendLayout();
            this.TextBox1.Location = new global::System.Drawing.Point(0, 0);
            this.TextBox1.Multiline = true;
            this.TextBox1.Name = "TextBox1";
            this.TextBox1.Size = new global::System.Drawing.Size(284, 238);
            this.TextBox1.TabIndex = 0;
            this.Button1.Location = new global::System.Drawing.Point(0, 238);
            this.Button1.Name = "Button1";
            this.Button1.Size = new global::System.Drawing.Size(284, 23);
            this.Button1.TabIndex = 1;
            this.Button1.Text = "&Send Report";
            this.Button1.UseVisualStyleBackColor = true;
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new global::System.Drawing.Size(284, 262);
            this.Controls.Add(this.Button1);
            this.Controls.Add(this.TextBox1);
            this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "Form2";
            this.Text = "Report A Bug";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// One list is shared by every Form2 instance, and the lock in __ENCAddToList guards it;
        /// weak references let closed forms still be garbage collected.
        /// </summary>
        private static global::System.Collections.Generic.List<global::System.WeakReference> __ENCList = new global::System.Collections.Generic.List<global::System.WeakReference>();

        [global::System.Diagnostics.DebuggerNonUserCode()]
        private static void __ENCAddToList(object value)
        {
            lock (__ENCList)
            {
                // Dead entries are compacted out only when the list is full. For example, with
                // count 4, capacity 4 and entries 1 and 3 dead, entries 0 and 2 move to slots 0
                // and 1 and Index ends at 2. The tail is then removed, capacity shrinks to 2, and
                // the Add below grows it again.
                if (__ENCList.Count == __ENCList.Capacity)
                {
                    int Index = 0;
                    for (int i = 0; i < __ENCList.Count; i++)
                    {
                        global::System.WeakReference Weak = __ENCList[i];
                        if (Weak.IsAlive)
                        {
                            // Live entries shift down in place, so their order is kept.
                            if (i != Index)
                                __ENCList[Index] = __ENCList[i];
                            Index += 1;
                        }
                    }
                    __ENCList.RemoveRange(Index, __ENCList.Count - Index);
                    __ENCList.Capacity = __ENCList.Count;
                }
                __ENCList.Add(new global::System.WeakReference(value));
            }
        }

        [global::System.Runtime.CompilerServices.AccessedThroughProperty("TextBox1")]
        private global::System.Windows.Forms.TextBox _TextBox1;

        internal virtual global::System.Windows.Forms.TextBox TextBox1
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _TextBox1;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _TextBox1 = value;
            }
        }

        [global::System.Runtime.CompilerServices.AccessedThroughProperty("Button1")]
        private global::System.Windows.Forms.Button _Button1;

        internal virtual global::System.Windows.Forms.Button Button1
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _Button1;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                // Unhooking the old button means a replaced button no longer fires the handler,
                // and the null checks allow the property to be set to null.
                if (_Button1 != null)
                {
                    _Button1.Click -= Button1_Click;
                }

                _Button1 = value;
                if (_Button1 != null)
                {
                    _Button1.Click += Button1_Click;
                }
            }
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            var Client = new System.Net.Mail.SmtpClient();
            System.Net.Mail.MailMessage Mail;
            // AppSettings returns null for a missing key, so an absent "SmtpPassword" setting
            // gives a credential with a null password.
            Client.Credentials = new System.Net.NetworkCredential("support@mailhost.example", System.Configuration.ConfigurationManager.AppSettings["SmtpPassword"]);
            Client.Port = 587;
            Client.Host = System.Configuration.ConfigurationManager.AppSettings["SmtpHost"];
            // SSL is enabled on port 587, so the client upgrades the connection with STARTTLS
            // before authenticating.
            Client.EnableSsl = true;
            Mail = new System.Net.Mail.MailMessage();
            Mail.From = new System.Net.Mail.MailAddress("support@mailhost.example");
            Mail.To.Add("support@mailhost.example");
            Mail.Subject = "TBrowser Support";
            Mail.Body = TextBox1.Text;
            try
            {
                // Only SmtpException is caught; any other exception from Send leaves the handler
                // after the finally block runs.
                Client.Send(Mail);
                Interaction.MsgBox("Mail Sent", MsgBoxStyle.OkOnly);
            }
            catch (System.Net.Mail.SmtpException ex)
            {
                // A failed send is shown instead, and the text stays in the box to send again.
                Interaction.MsgBox(ex.Message, MsgBoxStyle.Critical);
            }
            finally
            {
                // The message and client are disposed on both the success and failure paths.
                Mail.Dispose();
                Client.Dispose();
            }
        }
    }
}
