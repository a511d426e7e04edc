// Stand-in for the "mono-webkit" browser engine that Mono's Windows Forms WebBrowser loads when
// MONO_BROWSER_ENGINE=webkit. It draws nothing: it fetches a page over http, https or file and serves
// the page's <body> as the document. Members that the crawler never reaches throw.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    public class WebBrowser : IWebBrowser, INavigation
    {
        // Load events are raised on the thread that made the engine, the window's UI thread.
        readonly SynchronizationContext uiContext = SynchronizationContext.Current ?? new SynchronizationContext();
        Document document;

        public bool Load(IntPtr handle, int width, int height) => true;
        public void Resize(int width, int height) { }
        public void Activate() { }
        public void Deactivate() { }
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }
        public void Shutdown() { }

        public IDocument Document => document;
        public INavigation Navigation => this;
        public bool Initialized => true;

        /// <summary>
        /// Fetches the page off the UI thread, then raises LoadStarted, LoadCommited and LoadFinished
        /// on it. A failed fetch raises nothing.
        /// </summary>
        public void Go(string url)
        {
            Uri uri = new Uri(url);
            // Only the downloaded source text is kept and none of the page's scripts run, so
            // content a page adds with JavaScript never appears. A rendering engine would run
            // those scripts before the page is read.
            Task.Run(() =>
            {
                string html;
                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                    html = client.DownloadString(uri);
                uiContext.Post(state =>
                {
                    LoadStarted?.Invoke(this, new LoadStartedEventArgs(uri.AbsoluteUri, null));
                    LoadCommited?.Invoke(this, new LoadCommitedEventArgs(uri.AbsoluteUri));
                    document = new Document(html);
                    LoadFinished?.Invoke(this, new LoadFinishedEventArgs(uri.AbsoluteUri));
                }, null);
            });
        }

        public event AlertEventHandler Alert;
        public event ContextMenuEventHandler ContextMenuShown;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event EventHandler Focus;
        public event NodeEventHandler KeyDown, KeyPress, KeyUp;
        public event LoadCommitedEventHandler LoadCommited;
        public event LoadFinishedEventHandler LoadFinished;
        public event LoadStartedEventHandler LoadStarted;
        public event NodeEventHandler MouseClick, MouseDoubleClick, MouseDown, MouseEnter, MouseLeave, MouseMove, MouseUp;
        public event NavigationRequestedEventHandler NavigationRequested;
        public event ProgressChangedEventHandler ProgressChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event StatusChangedEventHandler StatusChanged;

        public void ExecuteScript(string script) => throw new NotSupportedException();
        public void Render(byte[] data) => throw new NotSupportedException();
        public void Render(string html) => throw new NotSupportedException();
        public void Render(string html, string uri, string contentType) => throw new NotSupportedException();
        public bool Offline { get => false; set => throw new NotSupportedException(); }
        public IWindow Window => throw new NotSupportedException();

        public bool Back() => throw new NotSupportedException();
        public bool Forward() => throw new NotSupportedException();
        public void Go(int index) => throw new NotSupportedException();
        public void Go(int index, bool relative) => throw new NotSupportedException();
        public void Go(string url, LoadFlags flags) => throw new NotSupportedException();
        public void Home() => throw new NotSupportedException();
        public void Reload() => throw new NotSupportedException();
        public void Reload(ReloadOption option) => throw new NotSupportedException();
        public void Stop() => throw new NotSupportedException();
        /// <summary>
        /// No history is kept. CanGoBack and CanGoForward stay false and HistoryCount stays 0 after
        /// any number of Go calls, whereas a browser engine counts the pages it has visited.
        /// </summary>
        public bool CanGoBack => false;
        public bool CanGoForward => false;
        public int HistoryCount => 0;
    }

    /// <summary>
    /// The node members that Document and Element share; none of them is reached.
    /// </summary>
    public abstract class Node : INode
    {
        public INode AppendChild(INode child) => throw new NotSupportedException();
        public void AttachEventHandler(string eventName, Delegate handler) => throw new NotSupportedException();
        public void AttachEventHandler(string eventName, EventHandler handler) => throw new NotSupportedException();
        public void DetachEventHandler(string eventName, Delegate handler) => throw new NotSupportedException();
        public void DetachEventHandler(string eventName, EventHandler handler) => throw new NotSupportedException();
        public void FireEvent(string eventName) => throw new NotSupportedException();
        public INode InsertBefore(INode newChild, INode refChild) => throw new NotSupportedException();
        public INode RemoveChild(INode child) => throw new NotSupportedException();
        public INode ReplaceChild(INode newChild, INode oldChild) => throw new NotSupportedException();
        public IntPtr AccessibleObject => throw new NotSupportedException();
        public IAttributeCollection Attributes => throw new NotSupportedException();
        public INodeList ChildNodes => throw new NotSupportedException();
        public INode FirstChild => throw new NotSupportedException();
        public INode LastChild => throw new NotSupportedException();
        public string LocalName => throw new NotSupportedException();
        public INode Next => throw new NotSupportedException();
        public IDocument Owner => throw new NotSupportedException();
        public INode Parent => throw new NotSupportedException();
        public INode Previous => throw new NotSupportedException();
        public NodeType Type => throw new NotSupportedException();
        public string Value { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public event NodeEventHandler Click, DoubleClick, KeyDown, KeyPress, KeyUp, MouseDown, MouseEnter, MouseLeave,
            MouseMove, MouseOver, MouseUp, OnBlur, OnFocus;
    }

    public class Document : Node, IDocument
    {
        readonly Element body;

        public Document(string html)
        {
            // The body is cut from the raw source with a greedy match that runs from the first
            // <body to the last </body>. OuterHTML is therefore the markup exactly as sent,
            // whereas a rendering engine serializes its parsed DOM, whose quoting, entities and
            // structure can differ from the source.
            Match match = Regex.Match(html, @"<body[\s>].*</body>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            body = new Element(match.Success ? match.Value : "<body>" + html + "</body>");
        }

        public IElement Body => body;

        public IAttribute CreateAttribute(string name) => throw new NotSupportedException();
        public IElement CreateElement(string tagName) => throw new NotSupportedException();
        public IElement GetElement(int x, int y) => throw new NotSupportedException();
        public IElement GetElementById(string id) => throw new NotSupportedException();
        public IElementCollection GetElementsByTagName(string id) => throw new NotSupportedException();
        public string InvokeScript(string script) => throw new NotSupportedException();
        public void Write(string text) => throw new NotSupportedException();
        public IElement DocumentElement => throw new NotSupportedException();
        public string Url => throw new NotSupportedException();
        public IElement Active => throw new NotSupportedException();
        public string ActiveLinkColor { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public IElementCollection Anchors => throw new NotSupportedException();
        public IElementCollection Applets => throw new NotSupportedException();
        public string BackColor { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string Background { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string Charset { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string Cookie { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public IDocumentType DocType => throw new NotSupportedException();
        public string Domain => throw new NotSupportedException();
        public string ForeColor { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public IElementCollection Forms => throw new NotSupportedException();
        public IElementCollection Images => throw new NotSupportedException();
        public IDOMImplementation Implementation => throw new NotSupportedException();
        public string LinkColor { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public IElementCollection Links => throw new NotSupportedException();
        public IStylesheetList Stylesheets => throw new NotSupportedException();
        public string Title { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string VisitedLinkColor { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public IWindow Window => throw new NotSupportedException();
        public event EventHandler LoadStopped;
    }

    public class Element : Node, IElement
    {
        public Element(string outerHtml)
        {
            OuterHTML = outerHtml;
        }

        public string OuterHTML { get; set; }

        public IElement AppendChild(IElement child) => throw new NotSupportedException();
        public void Blur() => throw new NotSupportedException();
        public void Focus() => throw new NotSupportedException();
        public string GetAttribute(string name) => throw new NotSupportedException();
        public IElementCollection GetElementsByTagName(string id) => throw new NotSupportedException();
        public bool HasAttribute(string name) => throw new NotSupportedException();
        public void ScrollIntoView(bool alignWithTop) => throw new NotSupportedException();
        public void SetAttribute(string name, string value) => throw new NotSupportedException();
        public IElementCollection All => throw new NotSupportedException();
        public IElementCollection Children => throw new NotSupportedException();
        public int ClientHeight => throw new NotSupportedException();
        public int ClientWidth => throw new NotSupportedException();
        public Stream ContentStream => throw new NotSupportedException();
        public bool Disabled { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string InnerHTML { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string InnerText { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public int OffsetHeight => throw new NotSupportedException();
        public int OffsetLeft => throw new NotSupportedException();
        public IElement OffsetParent => throw new NotSupportedException();
        public int OffsetTop => throw new NotSupportedException();
        public int OffsetWidth => throw new NotSupportedException();
        public string OuterText { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public int ScrollHeight => throw new NotSupportedException();
        public int ScrollLeft { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public int ScrollTop { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public int ScrollWidth => throw new NotSupportedException();
        public string Style { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public int TabIndex { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string TagName => throw new NotSupportedException();
    }
}
