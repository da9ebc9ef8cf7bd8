using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace LordeTro.UnifiedSignature.OutlookAddIn
{
    /// <summary>
    /// Shows the preview file of a signature in a browser. Mono's WebBrowser needs a browser engine
    /// (Gecko) that is not installed here; without one it loads nothing, and the form shows the file's
    /// HTML as text instead, saying why.
    /// </summary>
    public class FrmPreview : Form
    {
        internal PreviewWebBrowser webBrowserPreview;
        private TextBox textBoxHtml;
        private Label labelNoBrowserEngine;

        public FrmPreview()
        {
            InitializeComponent();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (webBrowserPreview.HasNoEngine && webBrowserPreview.Url != null && webBrowserPreview.Url.IsFile)
            {
                textBoxHtml.Text = File.ReadAllText(webBrowserPreview.Url.LocalPath);
                textBoxHtml.Select(0, 0);
                webBrowserPreview.Visible = false;
                textBoxHtml.Visible = true;
                labelNoBrowserEngine.Visible = true;
            }
        }

        private void InitializeComponent()
        {
            webBrowserPreview = new PreviewWebBrowser();
            textBoxHtml = new TextBox();
            labelNoBrowserEngine = new Label();
            SuspendLayout();
            // 
            // webBrowserPreview
            // 
            webBrowserPreview.Dock = DockStyle.Fill;
            webBrowserPreview.Name = "webBrowserPreview";
            webBrowserPreview.ScriptErrorsSuppressed = true;
            // 
            // textBoxHtml
            // 
            textBoxHtml.Dock = DockStyle.Fill;
            textBoxHtml.Multiline = true;
            textBoxHtml.Name = "textBoxHtml";
            textBoxHtml.ReadOnly = true;
            textBoxHtml.ScrollBars = ScrollBars.Vertical;
            textBoxHtml.Visible = false;
            // 
            // labelNoBrowserEngine
            // 
            labelNoBrowserEngine.Dock = DockStyle.Top;
            labelNoBrowserEngine.Height = 36;
            labelNoBrowserEngine.Name = "labelNoBrowserEngine";
            labelNoBrowserEngine.Text = "No browser engine is installed for Mono's WebBrowser, so the preview cannot be rendered: " +
                                        "the signature's HTML is shown as text.";
            labelNoBrowserEngine.TextAlign = ContentAlignment.MiddleLeft;
            labelNoBrowserEngine.Visible = false;
            // 
            // FrmPreview
            // 
            ClientSize = new Size(760, 420);
            Controls.Add(webBrowserPreview);
            Controls.Add(textBoxHtml);
            Controls.Add(labelNoBrowserEngine);
            MinimizeBox = false;
            Name = "FrmPreview";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "E-Mail Signature Preview";
            ResumeLayout(false);
        }

        /// <summary>
        /// The preview's browser. It keeps the address it was given, which an engine-less WebBrowser
        /// does not, so that the form can still show the file.
        /// </summary>
        internal sealed class PreviewWebBrowser : WebBrowser
        {
            private Uri _url;

            public new Uri Url
            {
                get { return base.Url ?? _url; }
                set
                {
                    _url = value;
                    base.Url = value;
                }
            }

            /// <summary>True when navigating loaded no document at all: there is no engine.</summary>
            internal bool HasNoEngine
            {
                get { return ReadyState == WebBrowserReadyState.Uninitialized && Document == null; }
            }
        }
    }
}
