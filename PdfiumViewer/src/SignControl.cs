/*
 * Hosts a PDF viewer inside a COM-registered Windows Forms user control that can stamp seal images
 * onto pages and check the signatures already in the document. A document arrives from a file, a
 * URL download or a Word or Excel conversion. Its bytes are kept in ms_PDF_souce, while a
 * PdfDocument loaded from the path drives the renderer. btnSign_Click gathers seal, key and page
 * settings from a dialog; a left click on the page then calls SignPDF, which replaces the bytes
 * with the signed output, reloads from a temp file and pushes that file on an undo stack. After
 * each load or signing, RefreshVerify checks signatures on a background thread, and the result
 * feeds the hover image and the verification list. Much of the state is static and so is shared by
 * every instance in the process.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using iTextSharp.Prinera.Common;
using iTextSharp.Prinera.Key;
namespace PdfiumViewer
{
    using CalneVelESignetSignPDFClient.Models.API.ESignet;
    using AYYESignSDK;

    /// <summary>
    /// Contains a PDF viewer with zoom controls.
    /// </summary>
    [ProgId("CalneVelActiveX.SignControl")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComSourceInterfaces(typeof(SignControl.UserControlEvents))]
    public class SignControl :
        System.Windows.Forms.UserControl, IObjectSafety
    {
        /// <summary>
        /// Backing value of the Document property. The open paths assign it again after setting
        /// Document, and the print, paging and page-count code read it directly.
        /// </summary>
        private IPdfDocument _document;
        private bool _showBookmarks;
        private bool _canBeSign;
        /// <summary>
        /// Passed to the signing dialog's constructor in btnSign_Click; this class does not
        /// interpret its value.
        /// </summary>
        private string ClientID = "EEB12A5B-4FD4-4B63-8C77-0FF701EAB66F";
        /// <summary>
        /// Pointer shown when not signing. It is captured from the renderer after each open and
        /// restored whenever signing stops or the pointer leaves a page.
        /// </summary>
        private System.Windows.Forms.Cursor _oldCursor;
        /// <summary>
        /// Seal-image cursor built by SetCursor. MouseMove applies it again on every move while
        /// signing is enabled, and btnSignStop_Click resets it to _oldCursor.
        /// </summary>
        private System.Windows.Forms.Cursor _newCursor;
        /// <summary>
        /// Placement mode copied from the signing dialog; the mapping to helper types is in
        /// _renderer_MouseClick. Because it is static, a later instance sees the last mode chosen.
        /// </summary>
        private static int _signType = 0;
        /// <summary>
        /// Width in pixels of the last bitmap turned into a cursor by SetCursor or SetVerifyCursor.
        /// MouseMove offsets a second probe point by this width while signing.
        /// </summary>
        private static int _cursorWidth;

        /// <summary>
        /// Renderer zoom at which the first page is drawn as wide as an A4 page at 96 dpi. The zoom
        /// box shows the renderer zoom as a percentage of this value.
        /// </summary>
        private double _defaultRate;
        /// <summary>
        /// A4 size in pixels at 96 dpi and in points at 72 dpi. The two pairs differ by the 4/3
        /// ratio used throughout the zoom code: 595 × 4/3 ≈ 793.3, which is listed here as 794.
        /// </summary>
        public enum A4
        {
            Width96DPI = 794,
            Height96DPI = 1123,
            Width72DPI = 595,
            Height72DPI = 842
        }
        private static int _startPage; //开始页数
        private static int _endPage;   //结束页数
        private static int _startHeight;
        /// <summary>
        /// Cleared after every successful SignPDF, so a watermark chosen in the dialog goes only on
        /// the next signature until the dialog is run again.
        /// </summary>
        private static bool _bWatermark; //是否新增水印
        private static string _watermark;//水印内容
        private static int _endIndex;//水印段落
        /// <summary>
        /// Assigned only by the Word and Excel import paths, from the chosen file's short name. It
        /// is sent as the FileName header of the cloud sign log.
        /// </summary>
        private static string _FileName;//文件名称
        /// <summary>
        /// Working folder under the roaming application-data folder, created in the constructor.
        /// Save targets, seal images, converted files and signed copies are all placed below it.
        /// </summary>
        private string _tempFolder;
        /// <summary>
        /// Path of the PDF last opened or converted. SignPDF hands it to PDFHelper before each
        /// signing.
        /// </summary>
        public string sourcePdfFile = string.Empty;
        /// <summary>
        /// Path of the newest signed copy written by SignPDF, a GUID-named .bin file in the
        /// TempFile subfolder.
        /// </summary>
        public string tempPdfFile = string.Empty;
        /// <summary>
        /// In-memory bytes of the current document, and the input to every save, sign and verify
        /// step. Readers copy it or call ToArray and then seek it back to 0 for the next reader.
        /// After a signing it is replaced by a new stream rather than rewritten.
        /// </summary>
        public MemoryTributary ms_PDF_souce = null;
        private List<string> TempPaths = new List<string>();
        /// <summary>
        /// Key types parsed by the KeyTypes property and handed to the signing dialog.
        /// </summary>
        private List<UKeyType> _ukeys = new List<UKeyType>();
        private PasswordForm frmPassword = new PasswordForm();
        /// <summary>
        /// Seal image chosen in the signing dialog; it is null outside signing mode. Each click in
        /// _renderer_MouseClick scales it to the requested seal size and writes it to targetBmp.
        /// </summary>
        private Image _signImage;
        /// <summary>
        /// Page numbers chosen in the dialog for the multi-page modes; they are passed unchanged to
        /// both signing helpers.
        /// </summary>
        public static int[] _pages;
        /// <summary>
        /// When this or _isUseKeySign is true, SignPDF signs locally through PDFHelper. Otherwise
        /// it signs through the cloud API using _signet.
        /// </summary>
        private static bool _isKeySign;
        /// <summary>
        /// Set to a fresh GUID after every signing attempt and every import, and set to empty when
        /// an import fails.
        /// </summary>
        public static string _fileId;
        /// <summary>
        /// When true, SignPDF overrides the placement type with 4 in both the local and the cloud
        /// branch.
        /// </summary>
        public static bool _isQRCode;
        private string _keyWord;
        private static Point _scrollPosition;
        /// <summary>
        /// PIN taken from the signing dialog. SignCallBackEvent reads it, and both signing helpers
        /// receive it.
        /// </summary>
        internal static string pin = string.Empty;
        private string _serverUrl;
        /// <summary>
        /// Device serial number, taken from the UKey device info or from the dialog and forwarded
        /// to the signing helpers.
        /// </summary>
        private static string SerialNumber = string.Empty;
        //当前文档页数
        public static int PageCount = 0;
        //当前页
        public static int CurrentCount = 0;
        public static int _scrollClickNumbers = 0;
        private static Image m_Image = null;
        private static EventHandler evtHandler = null;
        /// <summary>
        /// Undo history of file paths. The bottom entry is the file as opened or converted, and
        /// each successful signing pushes its temp copy. btnRedo_Click pops the top and reloads the
        /// new top, and every open or import clears the stack.
        /// </summary>
        private static Stack<string> TempPDFFileStack = new Stack<string>();
        private static int SendleftTime = 0;

        /// <summary>
        /// Seal record chosen in the dialog. In cloud signing it supplies the corporate details,
        /// the counting mode and the log headers.
        /// </summary>
        public static SignetsItem _signet = null;

        /// <summary>
        /// Set by the keyword search in keyword mode and passed to both signing helpers along with
        /// _bounds.
        /// </summary>
        private static PdfMatches _matches; //要签署的关键字索引
        /// <summary>
        /// Path of a PNG in the Signet subfolder. It is chosen once per signing session and
        /// overwritten on each click with the seal at its requested size.
        /// </summary>
        private string targetBmp;
        private static int _vsScrollValue;
        private SearchForm _searchForm;
        private string _adminPhone;
        private string _keysn;
        private string _signetWidth;
        private string _signetHeight;
        /// <summary>
        /// Static reference to the instance constructed most recently.
        /// </summary>
        public static SignControl mainCtrl;
        /// <summary>
        /// Result last shown in the verification list. lvVerify_DoubleClick indexes its signature
        /// list with the row index, so the rows and the entries must stay in the same order.
        /// </summary>
        private static VerifyPDFResult verifyPDFResult;
        /// <summary>
        /// Rectangles of each match from the last keyword search. In keyword mode one seal is
        /// placed per entry, centred on that entry's first rectangle.
        /// </summary>
        private static List<IList<PdfRectangle>> _bounds = new List<IList<PdfRectangle>>();
        /// <summary>
        /// Latest background verification result, written by ResultCallback. It starts as a new
        /// result object rather than null, so hover lookups and btnVerify_Click have an object
        /// before the first check finishes.
        /// </summary>
        private static VerifyPDFResult _verifyResult = new VerifyPDFResult();
        /// <summary>
        /// True while a background verification runs. It is volatile so that the wait loop in
        /// btnVerify_Click sees the change made by ResultCallback.
        /// </summary>
        private static volatile bool _isVerifying = false;
        /// <summary>
        /// Cached image cursor for the signature under the pointer. MouseMove builds it once on
        /// entering a signature and clears it on leaving, so the next hover builds it again.
        /// </summary>
        private static System.Windows.Forms.Cursor _verifyCursor = null;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Signs a byte block with the stored PIN, using the key business class chosen by ukeyType,
        /// and returns the signed bytes. Being static, it can be handed to code that holds no
        /// control instance.
        /// </summary>
        public static byte[] SignCallBackEvent(byte[] sh)
        {
            SignedDataResp result = null;
            if (ukeyType == UKeyType.FeiTianUKey)
            {
                 result = FTKeyBuiness.SignECCData(pin, sh);
            }
            if (ukeyType == UKeyType.HuaToUKey)
                 result = WTKeyBuiness.SignECCData(pin, sh);
            return result.SignedData;
        }
        #region ActiveX 注册
        /// <summary>
        /// COM registration hook. key arrives as a full registry path; removing the
        /// HKEY_CLASSES_ROOT\ prefix makes it relative to Registry.ClassesRoot, which is the form
        /// the OpenSubKey call below needs.
        /// </summary>
        [ComRegisterFunction]
        public static void RegisterClass(string key)
        {
            StringBuilder sb = new StringBuilder(key);

            sb.Replace(@"HKEY_CLASSES_ROOT\", "");

            // Open the CLSID\{guid} key for write access.
            Type type = Type.GetTypeFromProgID("CalneVelActiveX.SignControl");
            // The key path and the class GUID are written to guid.txt. The relative path resolves
            // against the process's current directory, not the assembly's folder.
            Console.WriteLine("ProgID=CalneVelActiveX.SignControl GUID={0}.", type.GUID);
            TextWriter sw = File.CreateText("guid.txt");
            sw.WriteLine(sb.ToString());
            sw.WriteLine(type.GUID.ToString());

            sw.Close();

            // Opened writable, because the Control subkey and the CodeBase value are created
            // beneath it.
            RegistryKey k = Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);

            // And create the 'Control' key - this allows it to show up in 
            // the ActiveX control container 
            RegistryKey ctrl = k.CreateSubKey("Control");
            ctrl.Close();

            // Next create the CodeBase entry - needed if not string named and GACced.
            RegistryKey inprocServer32 = k.OpenSubKey("InprocServer32", true);
            inprocServer32.SetValue("CodeBase", Assembly.GetExecutingAssembly().CodeBase);
            inprocServer32.Close();
            k.Close();
        }
        /// <summary>
        /// Counterpart of RegisterClass. It strips the prefix in the same way, so both methods
        /// reach the same CLSID key.
        /// </summary>
        [ComUnregisterFunction]
        public static void UnregisterClass(string key)
        {
            StringBuilder sb = new StringBuilder(key);
            sb.Replace(@"HKEY_CLASSES_ROOT\", "");
            // Open HKCR\CLSID\{guid} for write access
            RegistryKey k = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);

            // Delete the 'Control' key, but don't throw an exception if it does not exist
            k.DeleteSubKey("Control", false);

            // Next open up InprocServer32
            RegistryKey inprocServer32 = k.OpenSubKey("InprocServer32", true);

            // And delete the CodeBase value, again not throwing if missing 
            inprocServer32.DeleteValue("CodeBase", false);
            inprocServer32.Close();

            // Finally close the main key
            k.Close();
        }

        #endregion
        /// <summary>
        /// Gets or sets the document shown by the viewer.
        /// </summary>
        [DefaultValue(null)]
        public IPdfDocument Document
        {
            get
            {
                return _document;
            }
            set
            {
                // Assigning the object already held does nothing, so the renderer reload and the
                // bookmark rebuild happen only on a real change. A null value skips both but still
                // runs UpdateEnabled.
                if (_document != value)
                {
                    _document = value;

                    if (_document != null)
                    {
                        _renderer.Load(_document);

                        UpdateBookmarks();
                    }

                    UpdateEnabled();
                }
            }
        }

        public PdfRenderer Renderer
        {
            get
            {
                return _renderer;
            }
        }

        /// <summary>
        /// Defines the name of the document as used by the save dialog.
        /// </summary>
        [DefaultValue(null)]
        public string DefaultDocumentName { get; set; }

        /// <summary>
        /// Defines the default print mode dialog.
        /// </summary>
        [DefaultValue(PdfPrintMode.CutMargin)]
        public PdfPrintMode DefaultPrintMode { get; set; }

        /// <summary>
        /// Defines the zoom mode.
        /// </summary>
        [DefaultValue(PdfViewerZoomMode.FitHeight)]
        public PdfViewerZoomMode ZoomMode
        {
            get { return _renderer.ZoomMode; }
            set { _renderer.ZoomMode = value; }
        }

        /// <summary>
        /// Gets or sets whether the toolbar is visible.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowToolbar
        {
            get { return _toolStrip.Visible; }
            set { _toolStrip.Visible = value; }
        }

        /// <summary>
        /// Gets or sets whether the MenuStrip is visible.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowMenu
        {
            get { return _menuStrip.Visible; }
            set { _menuStrip.Visible = value; }
        }

        /// <summary>
        /// 印章服务器APIUrl，用于在线签章、印章管理等其他相关操作
        /// </summary>
        [DefaultValue(null)]
        public string ServerUrl
        {
            // Base URL passed to the signing dialog and used by cloud signing and its log entries.
            get { return _serverUrl; }
            set { _serverUrl = value; }
        }

        [DefaultValue(null)]
        public bool IsKeySign
        {
            get { return _isKeySign; }
            set { _isKeySign = value; }
        }

        /// <summary>
        /// Backed by a static field, so setting it on one instance changes it for all of them.
        /// </summary>
        public bool IsUseKeySign
        {
            get { return _isUseKeySign; }
            set { _isUseKeySign = value; }
        }

        /// <summary>
        /// KeySN
        /// </summary>
        [DefaultValue(null)]
        public string KeySN
        {
            // Passed to the signing dialog as its key serial setting.
            get { return _keysn; }
            set { _keysn = value; }
        }
        /// <summary>
        /// 当前印章授权账号
        /// </summary>
        [DefaultValue(null)]
        public string AdminAccount
        {
            // Passed to the signing dialog as _adminPhone.
            get { return _adminPhone; }
            set { _adminPhone = value; }
        }

        [DefaultValue(null)]
        public string KeyType
        {
            // Round-trips through the enum name. In the setter, Enum.Parse throws
            // ArgumentException for an unknown name and ArgumentNullException for null.
            get { return ukeyType.ToString(); }
            set { ukeyType = (UKeyType)Enum.Parse(typeof(UKeyType), value); }
        }

        /// <summary>
        /// 用于设置多个UKEY公私钥匙类型
        /// </summary>
        [DefaultValue(null)]
        public string KeyTypes
        {
            // Joins each entry followed by a semicolon, so two types give "A;B;". An empty list
            // gives an empty string.
            get
            {
                string _keyType = string.Empty;
                foreach (UKeyType key in _ukeys)
                {
                    _keyType += key + ";";
                }
                return _keyType;
            }
            set
            {

                // Splitting "A;B;" gives a trailing empty entry, which the IsNullOrEmpty test
                // skips. The list is cleared first, so the setter replaces the list rather than
                // adding to it. A null value throws from Split before the list is touched.
                string[] _keyTypes = value.Split(';');
                _ukeys.Clear();
                for (int i = 0; i < _keyTypes.Length; i++)
                {
                    if (!string.IsNullOrEmpty(_keyTypes[i]))
                        _ukeys.Add((UKeyType)Enum.Parse(typeof(UKeyType), _keyTypes[i]));
                }
            }
        }

        private static bool _isUseKeySign = false;

        /// <summary>
        /// 获取或设置显示目录.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowBookmarks
        {
            get
            {
                return _showBookmarks;
            }
            set
            {
                // Every assignment rebuilds or hides the bookmark tree through UpdateBookmarks,
                // even when the value does not change.
                _showBookmarks = value;

                UpdateBookmarks();
            }
        }

        /// <summary>
        /// 获取或设置默认打印设备.
        /// </summary>
        [DefaultValue(null)]
        public string DefaultPrinter { get; set; }

        /// <summary>
        /// Occurs when a link in the pdf document is clicked.
        /// </summary>
        [Category("Action")]
        [Description("Occurs when a link in the pdf document is clicked.")]
        public event LinkClickEventHandler LinkClick;

        /// <summary>
        /// Raises the <see cref="E:LinkClick" /> event.
        /// </summary>
        /// <param name="e">The <see cref="LinkClickEventArgs"/> instance containing the event data.</param>
        protected virtual void OnLinkClick(LinkClickEventArgs e)
        {
            // Copying the delegate to a local before the null test means a handler removed between
            // the test and the call cannot cause a null invocation.
            LinkClickEventHandler handler = LinkClick;

            if (handler != null)
                handler(this, e);
        }

        private void UpdateBookmarks()
        {
            // The bookmark panel shows only when bookmarks are enabled, a document is loaded and
            // it has at least one top-level bookmark; otherwise Panel1 collapses.
            bool visible = _showBookmarks && _document != null && _document.Bookmarks.Count > 0;

            _container.Panel1Collapsed = !visible;

            if (visible)
            {
                _container.Panel1Collapsed = false;
                // The nodes are rebuilt from scratch on each call, so toggling the panel never
                // duplicates entries.
                _bookmarks.Nodes.Clear();
                foreach (PdfBookmark bookmark in _document.Bookmarks)
                    _bookmarks.Nodes.Add(GetBookmarkNode(bookmark));
            }
        }

        /// <summary>
        /// (implements IObjectSafety.GetInterfaceSafetyOptions)
        /// Called by the container to get enabled options. Returns S_OK on success.
        /// Any values returned that are not asked for will be cause initialisation to fail.
        /// </summary>
        /// <param name="riid">An interface ID</param>
        /// <param name="pdwSupportedOptions">A bitmask of supported options</param>
        /// <param name="pdwEnabledOptions">A bitmask of supported options</param>
        /// <returns>S_OK on success</returns>
        public int GetInterfaceSafetyOptions(ref Guid riid, ref Int32 pdwSupportedOptions, ref Int32 pdwEnabledOptions)
        {
            // Reports both option flags as supported for any IID. Dispatch IIDs get the
            // untrusted-caller flag and persistence IIDs the untrusted-data flag, each only while
            // its matching field is true. Any other IID returns E_NOINTERFACE.
            int returnValue = E_FAIL;
            // Format "B" gives the braced text form that the switch compares with the constant
            // strings.
            string iid = riid.ToString("B");

            // Set before the switch, so the supported mask is filled in even when E_NOINTERFACE is
            // returned.
            pdwSupportedOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER | INTERFACESAFE_FOR_UNTRUSTED_DATA;
            switch (iid)
            {
                case _IID_IDispatch:
                case _IID_IDispatchEx:
                    returnValue = S_OK;
                    pdwEnabledOptions = 0;
                    if (_fSafeForScripting == true)
                        pdwEnabledOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER;
                    break;
                case _IID_IPersistStorage:
                case _IID_IPersistStream:
                case _IID_IPersistPropertyBag:
                    returnValue = S_OK;
                    pdwEnabledOptions = 0;
                    if (_fSafeForInitializing == true)
                        pdwEnabledOptions = INTERFACESAFE_FOR_UNTRUSTED_DATA;
                    break;
                default:
                    returnValue = E_NOINTERFACE;
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// (implements IObjectSafety.SetInterfaceSafetyOptions)
        /// Called by the container to set enabled options. Returns S_OK on success.
        /// </summary>
        /// <param name="riid">An interface ID</param>
        /// <param name="dwOptionSetMask">A mask for options to set</param>
        /// <param name="dwEnabledOptions">A mask for values to set for the above specified options</param>
        /// <returns></returns>
        public int SetInterfaceSafetyOptions(ref Guid riid, Int32 dwOptionSetMask, Int32 dwEnabledOptions)
        {
            // Accepts a request only when the options being set, masked by dwOptionSetMask, equal
            // exactly the one flag that interface group allows and that group's field is true. For
            // example, mask 3 with enabled 3 gives 3, which matches neither flag, so E_FAIL is
            // returned.
            int returnValue = E_FAIL;
            string iid = riid.ToString("B");

            switch (iid)
            {
                case _IID_IDispatch:
                case _IID_IDispatchEx:
                    if (((dwEnabledOptions & dwOptionSetMask) == INTERFACESAFE_FOR_UNTRUSTED_CALLER) && (_fSafeForScripting == true))
                        returnValue = S_OK;
                    break;
                case _IID_IPersistStorage:
                case _IID_IPersistStream:
                case _IID_IPersistPropertyBag:
                    if (((dwEnabledOptions & dwOptionSetMask) == INTERFACESAFE_FOR_UNTRUSTED_DATA) && (_fSafeForInitializing == true))
                        returnValue = S_OK;
                    break;
                default:
                    returnValue = E_NOINTERFACE;
                    break;
            }

            return returnValue;
        }

        #region IObjectSafety

        /// <summary>
        /// Braced interface IDs that the two option methods match against riid.ToString("B").
        /// </summary>
        private const string _IID_IDispatch = "{00020400-0000-0000-C000-000000000046}";
        private const string _IID_IDispatchEx = "{a6ef9860-c720-11d0-9337-00a0c90dcaa9}";
        private const string _IID_IPersistStorage = "{0000010A-0000-0000-C000-000000000046}";
        private const string _IID_IPersistStream = "{00000109-0000-0000-C000-000000000046}";
        private const string _IID_IPersistPropertyBag = "{37D84F60-42CB-11CE-8135-00AA004BB851}";

        /// <summary>
        /// Option bit flags. Each interface group accepts exactly one of them.
        /// </summary>
        private const int INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001;
        private const int INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002;
        private const int S_OK = 0;
        /// <summary>
        /// unchecked lets these HRESULT values, which exceed int.MaxValue as unsigned numbers, be
        /// stored as negative ints.
        /// </summary>
        private const int E_FAIL = unchecked((int)0x80004005);
        private const int E_NOINTERFACE = unchecked((int)0x80004002);

        /// <summary>
        /// Neither field is assigned after initialisation, so both interface groups report their
        /// flag as enabled.
        /// </summary>
        private bool _fSafeForScripting = true;
        private bool _fSafeForInitializing = true;


        /// <summary>
        /// Event interface exposed to COM containers through ComSourceInterfaces on the class; the
        /// DispId fixes the dispatch ID a container uses for the event.
        /// </summary>
        public interface UserControlEvents
        {
            [DispId(1610743809)]
            void OnButtonClick(int NumVal);
        }
        #endregion
        private System.Windows.Forms.ToolStrip _toolStrip;
        private System.Windows.Forms.ToolStripButton _saveButton;
        private System.Windows.Forms.ToolStripButton _printButton;
        private System.Windows.Forms.ToolStripSeparator sp1;
        private System.Windows.Forms.ToolStripButton _zoomInButton;
        private System.Windows.Forms.ToolStripButton _zoomOutButton;
        private System.Windows.Forms.SplitContainer _container;
        private System.Windows.Forms.ToolStripButton _openButton;//选择文件
        private System.Windows.Forms.ToolStripSeparator sp0;
        private System.Windows.Forms.ToolStripTextBox txtZoom;
        private System.Windows.Forms.ToolStripSeparator sp2;
        private System.Windows.Forms.ToolStripLabel lblL;
        private System.Windows.Forms.ToolStripLabel lblX;
        private System.Windows.Forms.ToolStripLabel lblT;
        private System.Windows.Forms.ToolStripLabel lblY;
        private System.Windows.Forms.ToolStripSeparator sp5;
        private System.Windows.Forms.ToolStripButton btnFirst;
        private System.Windows.Forms.ToolStripButton btnPrevious;
        private System.Windows.Forms.ToolStripTextBox txtPageNum;
        private System.Windows.Forms.ToolStripButton btnNext;
        private System.Windows.Forms.ToolStripButton btnLast;
        private System.Windows.Forms.ToolStripSeparator sp3;
        private System.Windows.Forms.ToolStripButton btnRotateLeft;
        private System.Windows.Forms.ToolStripButton btnRotateRight;
        private System.Windows.Forms.ToolStripSeparator sp4;
        private System.Windows.Forms.ToolStripButton btnSign;
        private System.Windows.Forms.ToolStripButton btnRedo;
        private System.Windows.Forms.ToolStripSeparator sp7;
        private System.Windows.Forms.ToolStripButton btnStop;
        private System.Windows.Forms.ToolStripLabel lblSearch;
        private System.Windows.Forms.ToolStripTextBox txtSearch;
        private System.Windows.Forms.ToolStripButton btnSearch;
        private System.Windows.Forms.ToolStripSeparator sp6;
        private System.Windows.Forms.ToolStripSplitButton btnWord;
        private System.Windows.Forms.ToolStripMenuItem btnImportWord;
        private System.Windows.Forms.ToolStripMenuItem btnImportExcel;
        private System.Windows.Forms.ToolStripButton btnInfo;
        private System.Windows.Forms.ToolStripButton btnVerify;
        private ToolStripProgressBar pbProgress;
        private MenuStrip _menuStrip;
        private ToolStripMenuItem 文件ToolStripMenuItem;
        private ToolStripMenuItem mnOpen;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem mnSave;
        private ToolStripMenuItem mnPrint;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem mnWord;
        private ToolStripMenuItem mnExcel;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem mnExit;
        private ToolStripMenuItem menuDo;
        private ToolStripMenuItem mnZoomIn;
        private ToolStripMenuItem mnZoomout;
        private ToolStripSeparator toolStripMenuItem4;
        private ToolStripMenuItem mnFirst;
        private ToolStripMenuItem mnPrevious;
        private ToolStripMenuItem mnNext;
        private ToolStripMenuItem mnLast;
        private ToolStripSeparator toolStripMenuItem5;
        private ToolStripMenuItem mnLeftRotate;
        private ToolStripMenuItem mnRightRotate;
        private ToolStripSeparator toolStripMenuItem6;
        private ToolStripMenuItem mnContent;
        private ToolStripMenuItem menuSign;
        private ToolStripMenuItem mnSign;
        private ToolStripMenuItem mnRedo;
        private ToolStripMenuItem mnStop;
        private ToolStripSeparator toolStripMenuItem8;
        private ToolStripMenuItem mnOnlineVerify;
        private ToolStripMenuItem mnOfflineVerify;
        private ToolStripMenuItem 关于ToolStripMenuItem;
        private ToolStripMenuItem mnInfo;
        private ToolStripSeparator toolStripMenuItem7;
        private ToolStripMenuItem 控件版本ToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem9;
        private ToolStripMenuItem mnBookMarks;
        private SplitContainer _containnerContent;
        private PdfRenderer _renderer;
        private NativeTreeView _bookmarks;
        private ListView lvVerify;
        private ImageList ImgLst;
        private ColumnHeader columnHeader1;
        private Button btnHide;
        private ToolTip toolTipSign;
        private ContextMenuStrip SealMenuStrip;
        private ToolStripMenuItem CheckSealBtn;
        private ToolStripMenuItem mnClose;
        private static bool FileIsSave = true;
        private ToolStripMenuItem CheckSealCertBtn;
        private OpenFileDialog ofDialog;
        private static bool IsShowNewClientProductVersion = false;
        private static string SignaturePwd = "";
        /// <summary>
        /// Decremented after each counted signing that the server accepts.
        /// </summary>
        private static int SignleftTime = 0;
        private ToolStripSeparator toolStripSeparator9;
        /// <summary>
        /// Key type in use. The KeyType property sets it, btnSign_Click sets it to HuaToUKey before
        /// opening the dialog, and the dialog's choice then replaces it. SignCallBackEvent
        /// dispatches on it.
        /// </summary>
        internal static UKeyType ukeyType = UKeyType.None;
        /// <summary>
        /// Panel shown in place of the renderer when no document is open.
        /// </summary>
        private Panel pnMask;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton btnBookMark;
        private ToolStripSeparator toolStripSeparator2;
        /// <summary>
        /// Copied from the dialog. When false, a single click places a seal and signing mode ends.
        /// </summary>
        private static bool _continue = false;
        /// <summary>
        /// Ratio of the first page's on-screen width to an A4 width at 96 dpi (about 793.3 px),
        /// measured when a document is opened. The value 0 is treated as 1 when sizing the seal
        /// cursor.
        /// </summary>
        private static double _physicalRate = 0f;
        /// <summary>
        /// Builds the designer layout, then leaves only the open and import buttons usable until a
        /// document is loaded. It also points the static mainCtrl at this instance and creates the
        /// working folder if it is missing.
        /// </summary>
        public SignControl()
        {
            mainCtrl = this;
            DefaultPrintMode = PdfPrintMode.CutMargin;


            InitializeComponent();

            if (Document != null)
                Document.Dispose();

            ShowToolbar = true;
            // Setting the property runs UpdateBookmarks, which collapses the bookmark panel
            // because no document is loaded yet.
            ShowBookmarks = true;

            UpdateEnabled();
            // Items are matched by their Name, so renaming a button in the designer changes which
            // ones stay enabled here and in the open paths.
            foreach (ToolStripItem item in _toolStrip.Items)
            {
                if (item.Name == "_openButton" || item.Name == "btnWord")
                {
                    item.Enabled = true;
                }
                else
                    item.Enabled = false;
            }

            // The focus handlers swap a grey placeholder keyword in and out of the search box.
            txtSearch.LostFocus += txtSearch_LostFocus;
            txtSearch.GotFocus += txtSearch_GotFocus;
            txtSearch.ForeColor = System.Drawing.Color.DarkGray;

            _tempFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\PRINERA";
            if (!System.IO.Directory.Exists(_tempFolder))
            {
                System.IO.Directory.CreateDirectory(_tempFolder);
            }

            // The menu entries reuse the toolbar images so both show the same resources;
            // btnBookMark is the exception and takes its image from the menu item.
            mnOpen.Image = this._openButton.Image;
            mnSave.Image = this._saveButton.Image;
            mnPrint.Image = this._printButton.Image;
            mnWord.Image = this.btnWord.Image;
            mnZoomIn.Image = this._zoomInButton.Image;
            mnZoomout.Image = this._zoomOutButton.Image;
            mnFirst.Image = this.btnFirst.Image;
            mnPrevious.Image = this.btnPrevious.Image;
            mnNext.Image = this.btnNext.Image;
            mnLast.Image = this.btnLast.Image;
            mnLeftRotate.Image = this.btnRotateLeft.Image;
            mnRightRotate.Image = this.btnRotateRight.Image;
            mnContent.Image = this.btnSearch.Image;
            btnBookMark.Image = this.mnBookMarks.Image;
            mnSign.Image = this.btnSign.Image;
            this.pbProgress.Height = 20;
            // Chooses the hide or show caption; mnBookMarks_Click keeps the caption matched to the
            // state after this.
            if (ShowBookmarks)
            {
                mnBookMarks.Text = "隐藏目录";
            }
            else
            {
                mnBookMarks.Text = "显示目录";
            }
        }

        private void _render_MouseWheel(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Only enables the toolbar as a whole. The enabled state of each item is set by the
        /// constructor, the open and close code and the signing code.
        /// </summary>
        private void UpdateEnabled()
        {
            _toolStrip.Enabled = true;
        }

        /// <summary>
        /// Shows the zoom relative to _defaultRate, so 100% means the first page spans an A4 width
        /// at 96 dpi. For example, renderer zoom 1.6 over a default of 1.333 shows 120%; the int
        /// cast truncates, so 1.59 shows 119%.
        /// </summary>
        private void _zoomInButton_Click(object sender, EventArgs e)
        {
            _renderer.ZoomIn();
            txtZoom.Text = ((int)(100 * (_renderer.Zoom / _defaultRate))).ToString() + "%";
        }

        private void _zoomOutButton_Click(object sender, EventArgs e)
        {
            _renderer.ZoomOut();
            txtZoom.Text = ((int)(100 * (_renderer.Zoom / _defaultRate))).ToString() + "%";
        }

        /// <summary>
        /// Writes the in-memory bytes, including any signatures applied since opening, to the
        /// chosen path; the file the renderer loaded from is not used. FileMode.Create overwrites
        /// an existing file, and any failure shows the save-failed message.
        /// </summary>
        private void _saveButton_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog sd = new SaveFileDialog())
            {
                sd.DefaultExt = ".pdf";
                sd.Filter = PdfiumViewer.Properties.Resources.SaveAsFilter;
                sd.RestoreDirectory = true;
                sd.Title = PdfiumViewer.Properties.Resources.SaveAsTitle;
                sd.FileName = DefaultDocumentName;

                if (sd.ShowDialog(this.FindForm() as IWin32Window) == DialogResult.OK)
                {
                    try
                    {
                        FileStream fs = new FileStream(sd.FileName, FileMode.Create);

                        byte[] bytes = ms_PDF_souce.ToArray();

                        fs.Write(bytes, 0, bytes.Length);
                        fs.Close();

                        // Rewinds the shared stream so the next reader starts at the beginning.
                        ms_PDF_souce.Seek(0, SeekOrigin.Begin);
                    }
                    catch
                    {
                        MessageBox.Show(this.FindForm() as IWin32Window,
                            PdfiumViewer.Properties.Resources.SaveAsFailedText,
                            PdfiumViewer.Properties.Resources.SaveAsFailedTitle,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Save that a script can call. It returns true on success. On any failure, including a
        /// name that resolves outside the working folder, it shows an error box and returns false.
        /// </summary>
        public bool Save(string fileName)
        {
            try
            {
                // A page's script may call this: the file is kept inside the control's folder.
                fileName = Path.GetFullPath(Path.Combine(_tempFolder, fileName));
                // GetFullPath collapses ".." segments before the test, so "..\out.pdf" resolves to
                // the working folder's parent, fails the test and ends in the catch block. The
                // appended separator stops a sibling folder whose name merely starts the same from
                // passing.
                if (!fileName.StartsWith(Path.GetFullPath(_tempFolder) + Path.DirectorySeparatorChar))
                    throw new UnauthorizedAccessException(fileName);
                FileStream fs = new FileStream(fileName, FileMode.Create);

                byte[] bytes = ms_PDF_souce.ToArray();

                fs.Write(bytes, 0, bytes.Length);
                fs.Close();

                ms_PDF_souce.Seek(0, SeekOrigin.Begin);

                return true;
            }
            catch
            {
                MessageBox.Show(this.FindForm() as IWin32Window,
                    PdfiumViewer.Properties.Resources.SaveAsFailedText,
                    PdfiumViewer.Properties.Resources.SaveAsFailedTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

        }

        /// <summary>
        /// The dialog starts with the full page range, and printing goes ahead only when the chosen
        /// first page lies within the document. DefaultPrinter, when set, preselects that printer
        /// by name.
        /// </summary>
        private void _printButton_Click(object sender, EventArgs e)
        {
            using (PrintDialog printDialog = new PrintDialog())
            using (PrintDocument printDocument = _document.CreatePrintDocument(DefaultPrintMode))
            {
                printDialog.AllowSomePages = true;
                printDialog.Document = printDocument;
                printDialog.UseEXDialog = true;
                printDialog.Document.PrinterSettings.FromPage = 1;
                printDialog.Document.PrinterSettings.ToPage = _document.PageCount;

                if (DefaultPrinter != null)
                    printDialog.Document.PrinterSettings.PrinterName = DefaultPrinter;

                if (printDialog.ShowDialog(this.FindForm() as IWin32Window) == DialogResult.OK)
                {
                    try
                    {
                        if (printDialog.Document.PrinterSettings.FromPage <= _document.PageCount)
                            printDialog.Document.Print();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                }
            }
        }

        /// <summary>
        /// Recursively mirrors a bookmark and its children as tree nodes, storing the bookmark in
        /// Tag for _bookmarks_AfterSelect. A null Children list gives a leaf node.
        /// </summary>
        private TreeNode GetBookmarkNode(PdfBookmark bookmark)
        {
            TreeNode node = new TreeNode(bookmark.Title);
            node.Tag = bookmark;

            if (bookmark.Children != null)
            {
                foreach (PdfBookmark child in bookmark.Children)
                    node.Nodes.Add(GetBookmarkNode(child));
            }
            return node;
        }

        private void _bookmarks_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Tag holds the PdfBookmark stored by GetBookmarkNode, and its PageIndex is assigned
            // to the renderer's page as it is.
            _renderer.Page = ((PdfBookmark)e.Node.Tag).PageIndex;
        }

        private void _renderer_LinkClick(object sender, LinkClickEventArgs e)
        {
            OnLinkClick(e);
        }

        /// <summary>
        /// Interactive open. It reads the whole file into ms_PDF_souce, loads the renderer from the
        /// path, resets the undo stack to this file, works out the default zoom, enables the
        /// toolbar and menus, then starts a background verification. Cancelling the dialog returns
        /// before any state changes.
        /// </summary>
        private void _openButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog od = new OpenFileDialog())
            {
                od.Filter = "PDF文件 (*.pdf)|*.pdf|所有文件 (*.*)|*.*";
                od.RestoreDirectory = true;
                od.Title = "打开PDF文件";

                if (od.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                ms_PDF_souce = null;

                if (Document != null)
                    Document.Dispose();

                sourcePdfFile = od.FileName;

                FileStream fs = null;

                try
                {
                    fs = new FileStream(sourcePdfFile, FileMode.Open, FileAccess.Read);
                }
                catch (Exception ee)
                {
                    MessageBox.Show(ee.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The bytes, not the file, become the source for saving and signing, so later
                // changes to the file on disk do not reach them.
                byte[] bytes = new byte[fs.Length];

                fs.Read(bytes, 0, bytes.Length);
                fs.Close();

                ms_PDF_souce = new MemoryTributary(bytes);

                fs.Dispose();



                Document = PdfDocument.Load(od.FileName);
                _document = Document;
                _renderer.Visible = true;
                pnMask.Visible = false;
                _renderer.Zoom = 1;

                // The undo stack restarts at the opened file, so undo never goes back past it.
                if (TempPDFFileStack.Count > 0)
                    TempPDFFileStack.Clear();
                TempPDFFileStack.Push(od.FileName);

                // For an A4 page 595 points wide the ratio is 1 and _defaultRate is 4/3 ≈ 1.333. A
                // 612-point page gives about 1.029 and a default of about 1.296, so any page is
                // shown as wide as A4 at 96 dpi.
                double widthRate = _document.PageSizes[0].Width / (float)A4.Width72DPI;

                _defaultRate = (4.0 / 3) / widthRate;
                _renderer.Zoom = _defaultRate;

                // The two points are the left and right ends of page 0's top edge, mapped to
                // control pixels at the default zoom. Their distance divided by 793.3 px (595 ×
                // 4/3) gives _physicalRate; for example, 780 px apart gives about 0.983.
                var point = _renderer.PointFromPdf(new PdfPoint(0, new PointF(0, 0)));
                var point1 = _renderer.PointFromPdf(new PdfPoint(0, new PointF(_document.PageSizes[0].Width - 1, 0)));
                _physicalRate = (point1.X - point.X) / ((double)A4.Width72DPI * 4 / 3);
                // An active signing session is cancelled, so the seal cursor does not carry over
                // to the new document.
                if (btnStop.Enabled)
                {
                    btnSignStop_Click(sender, e);
                }

                txtZoom.Text = "100%";
                // Enables every toolbar item except undo, stop and verify; verify is enabled again
                // a few lines below.
                foreach (ToolStripItem item in _toolStrip.Items)
                {
                    if (item.Name == "btnRedo" || item.Name == "btnStop" || item.Name == "btnVerify")
                    {
                        item.Enabled = false;
                    }
                    else
                        item.Enabled = true;
                }
                menuDo.Enabled = true;
                menuSign.Enabled = true;
                mnSave.Enabled = true;
                mnPrint.Enabled = true;
                mnClose.Enabled = true;
                mnInfo.Enabled = true;
                // A single-page document disables all four paging buttons.
                if (_document.PageCount == 1)
                {
                    btnFirst.Enabled = btnPrevious.Enabled = btnNext.Enabled = btnLast.Enabled = false;
                }


                // Captured after loading, so the signing and hover code can restore the renderer's
                // normal cursor.
                _oldCursor = _renderer.Cursor;
                btnVerify.Enabled = true;
                _containnerContent.Panel2Collapsed = true;
                txtPageNum.Text = "1";
                mnRedo.Enabled = false;

                // Verification runs in the background on a copy; its result drives the hover image
                // and the verify list.
                RefreshVerify(ms_PDF_souce);
            }
        }

        /// <summary>
        /// 打开文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="userPassword"></param>
        /// <returns></returns>
        public bool OpenFile(string fileName, string userPassword)
        {
            // Open path that a script can call, with an optional user password. It first leaves
            // any signing session, then repeats the open button's steps, but it disposes the
            // previous document only after the new one has loaded. Any exception returns false; a
            // file that cannot be opened also shows an error first.
            try
            {
                _canBeSign = false;
                _renderer.IsSigning = false;
                _signImage = null;
                _renderer.Cursor = _oldCursor;
                btnStop.Enabled = false;

                sourcePdfFile = fileName;

                FileStream fs = null;

                try
                {
                    fs = new FileStream(sourcePdfFile, FileMode.Open, FileAccess.Read);
                }
                catch (Exception ee)
                {
                    MessageBox.Show(ee.Message, "系统错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                byte[] bytes = new byte[fs.Length];

                fs.Read(bytes, 0, bytes.Length);
                fs.Close();

                ms_PDF_souce = new MemoryTributary(bytes);

                fs.Dispose();

                // Kept so it can be disposed once the new document has replaced it. An empty or
                // null password uses the overload without a password.
                IPdfDocument previous = Document;
                if (!string.IsNullOrEmpty(userPassword))
                    Document = PdfDocument.Load(fileName, userPassword);
                else
                    Document = PdfDocument.Load(fileName);
                if (previous != null)
                    previous.Dispose();
                _document = Document;
                _renderer.Visible = true;
                pnMask.Visible = false;
                _renderer.Zoom = 1;


                TempPDFFileStack.Clear();
                TempPDFFileStack.Push(fileName);

                double widthRate = _document.PageSizes[0].Width / (float)A4.Width72DPI;

                _defaultRate = (4.0 / 3) / widthRate;
                _renderer.Zoom = _defaultRate;

                var point = _renderer.PointFromPdf(new PdfPoint(0, new PointF(0, 0)));
                var point1 = _renderer.PointFromPdf(new PdfPoint(0, new PointF(_document.PageSizes[0].Width - 1, 0)));
                _physicalRate = (point1.X - point.X) / ((double)A4.Width72DPI * 4 / 3);
                if (btnStop.Enabled)
                {
                    btnSignStop_Click(btnSign, new EventArgs());
                }

                txtZoom.Text = "100%";
                foreach (ToolStripItem item in _toolStrip.Items)
                {
                    if (item.Name == "btnRedo" || item.Name == "btnStop" || item.Name == "btnVerify")
                    {
                        item.Enabled = false;
                    }
                    else
                        item.Enabled = true;
                }
                if (_document.PageCount == 1)
                {
                    btnFirst.Enabled = btnPrevious.Enabled = btnNext.Enabled = btnLast.Enabled = false;
                }


                _oldCursor = _renderer.Cursor;
                btnVerify.Enabled = true;
                _containnerContent.Panel2Collapsed = true;
                txtPageNum.Text = "1";

                RefreshVerify(ms_PDF_souce);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Downloads the URL to a new GUID-named PDF in the TempFile subfolder and opens it with no
        /// password, returning OpenFile's result. The downloaded copy becomes the bottom of the
        /// undo stack.
        /// </summary>
        public bool OpenFileFromUrl(string url)
        {
            HttpHelper http = new HttpHelper();
            string tempFileName = _tempFolder + "\\TempFile\\" + Guid.NewGuid() + ".pdf";

            http.DownFile(url, tempFileName);

            return OpenFile(tempFileName, "");
        }

        /// <summary>
        /// On a right-click over a page, it asks whether a seal annotation lies under the point,
        /// using a copy of the bytes and a one-based page number. The seal context menu is attached
        /// only when one is found, so its items act on that location.
        /// </summary>
        private void _renderer_MouseDown(object sender, MouseEventArgs e)
        {
            PdfPoint p = _renderer.PointToPdf(e.Location);
            if (e.Button == MouseButtons.Right && _renderer.PointToPdf(e.Location).IsValid)
            {
                MemoryTributary ms = new MemoryTributary();
                ms_PDF_souce.CopyTo(ms);
                ms_PDF_souce.Seek(0, SeekOrigin.Begin);
                ms.Seek(0, SeekOrigin.Begin);
                // Renderer pages are zero-based, while the helper takes page numbers starting at
                // 1.
                int pageindex = _renderer.Page + 1;
                VerifyPdfAnnotMod verifyPdfAnnotMod = PDFHelper.VerifyPdfAnnotSingle(ms, pageindex, p.Location.X, p.Location.Y);
                ms.Close();
                ms.Dispose();
                if (verifyPdfAnnotMod != null)
                {
                    SealMenuStrip.Enabled = true;
                    _renderer.ContextMenuStrip = SealMenuStrip;
                }
                else
                {
                    _renderer.ContextMenuStrip = null;
                    SealMenuStrip.Visible = false;
                }
            }
        }

        /// <summary>
        /// Updates the coordinate and page labels and chooses the pointer: the seal image while
        /// signing, a drawn info panel over a signature on the same page, or the normal cursor
        /// otherwise. The labels written here are what CheckSealBtn_Click and
        /// CheckSealCertBtn_Click read later.
        /// </summary>
        private void _renderer_MouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var point = _renderer.PointToPdf(e.Location);
            Point xy;
            if (_canBeSign)
                xy = new Point(e.Location.X + _cursorWidth, e.Location.Y);
            else
                xy = new Point(e.Location.X + _renderer.Cursor.Size.Width, e.Location.Y);
            var point1 = _renderer.PointToPdf(xy);

            // Takes the first signature whose rectangle, given as x1, y1, x2, y2, contains the
            // point, with lower bounds inclusive and upper bounds exclusive. For example, Rect
            // 100,100,200,150 matches 100,120 but not 200,120. This test alone ignores the page.
            var v = _verifyResult.PDFSignetInfos.Find(i =>
            i.Rect[0] <= point.Location.X &&
            i.Rect[2] > point.Location.X &&
            i.Rect[1] <= point.Location.Y &&
            i.Rect[3] > point.Location.Y);
            if (!point.IsValid)
            {
                _renderer.Cursor = _oldCursor;
            }
            else
            {


                lblX.Text = ((int)point.Location.X).ToString();
                lblY.Text = ((int)point.Location.Y).ToString();
                // The page box follows the pointer and shows a one-based number.
                txtPageNum.Text = (point.Page + 1).ToString();
                _renderer.Focus();
                if (_canBeSign)
                {
                    _renderer.Cursor = _newCursor;

                }

                // SignPage is one-based and point.Page zero-based, hence the +1. This page check
                // stops a rectangle from matching on other pages.
                if (v != null && !_canBeSign && v.SignPage == point.Page + 1)
                {
                    // The panel image is drawn only once per hover. DrawVerifyResult stores it in
                    // _verifyCursor, and later moves reuse it until the pointer leaves the
                    // signature.
                    if (_verifyCursor == null)
                        DrawVerifyResult(v);
                    else
                    {
                        _renderer.Cursor = _verifyCursor;
                    }
                }
                else
                {
                    if (_canBeSign)
                        _renderer.Cursor = _newCursor;
                    else
                    {
                        _renderer.Cursor = _oldCursor;
                        _verifyCursor = null;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a PDF coordinate on p's page to control pixels.
        /// </summary>
        private Point TranslateLocation(float x, float y, PdfPoint p)
        {
            return _renderer.PointFromPdf(new PdfPoint(p.Page, new PointF(x, y)));
        }

        /// <summary>
        /// 画验证结果,且转化为鼠标图片
        /// </summary>
        private void DrawVerifyResult(PDFSignetInfo v)
        {
            Graphics g = this.CreateGraphics();
            SizeF s = new SizeF();
            string subject = v.SubjectDN;

            string Company = string.Empty;
            string signetName = string.Empty;
            string SignTime = v.SignDate.ToString();
            string Status = v.isVerify ? "通过" : "篡改";
            // Takes the O= and CN= values from the subject DN, each up to the next comma. For
            // example, "CN=Seal A, O=Org B, C=CN" gives Company "Org B" and signetName "Seal A".
            // Without a CN, the company name is used for both rows.
            if (subject.IndexOf("O=") >= 0)
            {
                Company = subject.Substring(subject.IndexOf("O=") + 2);
                if (Company.IndexOf(",") >= 0)
                    Company = Company.Substring(0, Company.IndexOf(",", 0));
            }
            if (subject.IndexOf("CN=") >= 0)
            {
                signetName = subject.Substring(subject.IndexOf("CN=") + 3);
                if (signetName.IndexOf(",") >= 0)
                    signetName = signetName.Substring(0, signetName.IndexOf(",", 0));
            }
            else
            {
                signetName = Company;
            }

            // GenericTypographic with MeasureTrailingSpaces makes the padded label count its
            // spaces, so the measured width includes the gap before the value.
            StringFormat format1 = StringFormat.GenericTypographic;
            format1.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            g.PageUnit = GraphicsUnit.Pixel;
            // The panel width comes from whichever of the company or seal-name row has the longer
            // value.
            if (Company.Length >= signetName.Length)
                s = g.MeasureString("使用单位:         " + Company, new Font("微软雅黑", 10f), new PointF(0, 0), format1);
            else
                s = g.MeasureString("签章名称:         " + signetName, new Font("微软雅黑", 10f), new PointF(0, 0), format1);
            SizeF sSub = g.MeasureString("签章信息", new Font("微软雅黑", 12f));
            SizeF sTitle = g.MeasureString("验证结果：", new Font("微软雅黑", 10f));
            g.Dispose();


            // The panel is as wide as that longest row and 157 px tall (147 + 10): a 30 px header
            // band, then four rows at y 40, 65, 90 and 115.
            Bitmap _bitmap = new Bitmap((int)s.Width, 147 * 1 + 10, PixelFormat.Format32bppArgb);
            Graphics g2 = Graphics.FromImage(_bitmap);

            GraphicsPath p = new GraphicsPath();
            p.AddLine(0f, 0f, s.Width, 0);
            p.AddLine(s.Width, 0f, s.Width, 147 * 1 + 10);
            p.AddLine(s.Width, 147 * 1 + 10, 0f, 147 * 1 + 10);
            p.AddLine(0, 147 * 1 + 10, 0, 0);

            GraphicsPath pTop = new GraphicsPath();
            pTop.AddLine(0f, 0f, s.Width, 0);
            pTop.AddLine(s.Width, 0f, s.Width, 30);
            pTop.AddLine(s.Width, 30, 0f, 30);
            pTop.AddLine(0, 30, 0, 0);


            g2.FillPath(Brushes.White, p);
            g2.FillPath(new SolidBrush(Color.FromArgb(255, 136, 0, 21)), pTop);

            Font f = new Font("微软雅黑", 12.0f, FontStyle.Regular);
            g2.DrawString("签章信息", f, Brushes.White, s.Width / 2 - sSub.Width / 2, 2);


            Font f0 = new Font("微软雅黑", 10.0f, FontStyle.Regular);
            Font f1 = new Font("微软雅黑", 10.0f, FontStyle.Bold);

            g2.DrawString("使用单位: ", f1, Brushes.Black, 5, 25 + 15);
            // Values start at the width of the result label measured at 10 pt, so they line up to
            // the right of the labels.
            g2.DrawString(string.IsNullOrEmpty(Company) ? signetName : Company, f0, Brushes.Black, sTitle.Width, 25 + 15);

            g2.DrawString("签章名称: ", f1, Brushes.Black, 5, 50 + 15);
            g2.DrawString(signetName, f0, Brushes.Black, sTitle.Width, 50 + 15);

            g2.DrawString("签章时间: ", f1, Brushes.Black, 5, 75 + 15);
            g2.DrawString(SignTime, f0, Brushes.Black, sTitle.Width, 75 + 15);

            SolidBrush drawBrush = new SolidBrush(Color.Green);
            SolidBrush drawBrush2 = new SolidBrush(Color.FromArgb(255, 136, 0, 21));
            g2.DrawString("验证结果: ", f1, Brushes.Black, 5, 100 + 15);

            // A verified signature shows its result in green; any other shows it in the header's
            // dark red.
            if (Status.Equals("通过"))
                g2.DrawString(Status, f0, drawBrush, sTitle.Width, 100 + 15);
            else
                g2.DrawString(Status, f0, drawBrush2, sTitle.Width, 100 + 15);

            // The border is drawn last, over the fill. The right and bottom lines use width − 1
            // and height − 1 so they stay inside the bitmap.
            g2.DrawLine(Pens.DarkGray, 0, 0, 0, 147 * 1 + 10);
            g2.DrawLine(Pens.DarkGray, 0, 0, (int)s.Width, 0);
            g2.DrawLine(Pens.DarkGray, (int)s.Width - 1, 0, (int)s.Width - 1, 147 * 1 + 10);
            g2.DrawLine(Pens.DarkGray, 0, 147 * 1 + 10 - 1, (int)s.Width, 147 * 1 + 10 - 1);
            g2.Dispose();
            f.Dispose(); f0.Dispose(); f1.Dispose(); drawBrush.Dispose(); drawBrush2.Dispose(); p.Dispose(); pTop.Dispose();
            // SetVerifyCursor takes ownership of the bitmap and disposes it once the cursor is
            // made.
            SetVerifyCursor(_bitmap, new Point(0, 0), this, _renderer.Zoom / (4.0 / 3));
        }



        /// <summary>
        /// Lets a script switch toolbar items named in a semicolon-separated list: status 0
        /// enables, 1 disables, 2 hides and 3 shows them. Other status values and unmatched names
        /// change nothing. For example, ("btnSign;btnVerify", 2) hides both buttons.
        /// </summary>
        public void EnableToolBardItems(string items, int status)
        {
            ToolStripItemCollection toolBarItems = _toolStrip.Items;
            var _items = items.Split(';');

            foreach (ToolStripItem tsi in toolBarItems)
            {
                for (int i = 0; i < _items.Length; i++)
                {
                    if (_items[i].Equals(tsi.Name))
                    {
                        switch (status)
                        {
                            case 0:
                                tsi.Enabled = true;
                                break;
                            case 1:
                                tsi.Enabled = false;
                                break;
                            case 2:
                                tsi.Visible = false;
                                break;
                            case 3:
                                tsi.Visible = true;
                                break;
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Does nothing when no document is loaded. Otherwise it disposes the document, hides the
        /// renderer behind the mask, collapses bookmarks, closes the byte stream and returns the
        /// toolbar to its start-up state of open and import only. mnClose_Click, not this method,
        /// disables the menu items.
        /// </summary>
        public void Close()
        {

            if (Document != null)
            {
                Document.Dispose();
                _renderer.Visible = false;
                pnMask.Visible = true;

                // Setting the property also runs UpdateBookmarks, which collapses the panel.
                ShowBookmarks = false;
                ms_PDF_souce.Close();
                ms_PDF_souce.Dispose();
                foreach (ToolStripItem item in _toolStrip.Items)
                {
                    if (item.Name == "_openButton" || item.Name == "btnWord")
                    {
                        item.Enabled = true;
                    }
                    else
                        item.Enabled = false;
                }
            }
        }
        /// <summary>
        /// Places seals for a left click on a page while signing mode is active; every other click
        /// is ignored.
        /// </summary>
        private void _renderer_MouseClick(object sender, MouseEventArgs e)
        {
            PdfPoint point = _renderer.PointToPdf(e.Location);
            if (!_canBeSign || !_renderer.IsSigning || e.Button != MouseButtons.Left || !point.IsValid)
                return;
            // The seal image goes on the page at 96 dpi (3/4 point a pixel), centred on the cursor.
            float width = float.Parse(_signetWidth), height = float.Parse(_signetHeight);
            // targetBmp is rewritten on every click, so each signing call reads a seal image at
            // exactly the requested pixel size, whatever the scale of the on-screen cursor.
            using (FileStream file = new FileStream(targetBmp, FileMode.Create))
                new Bitmap(_signImage, (int)width, (int)height).Save(file, System.Drawing.Imaging.ImageFormat.Png);
            // frmSign: 0 single, 5 page range, 1 chosen pages, 2 cross-page, 4 keyword; the helpers: 1 range, 3 chosen pages.
            int signType = _signType == 5 ? 1 : _signType == 1 ? 3 : _signType;
            // Keyword mode ignores the click point and places one seal centred on each match. A
            // 160 × 80 px seal is 120 × 60 points, so its corner sits 60 and 30 points before the
            // match centre.
            if (_signType == 4)
            {
                foreach (IList<PdfRectangle> match in _bounds)
                {
                    RectangleF bounds = match[0].Bounds;
                    // Each match gets its own SignPDF call, with type 0 and the match's one-based
                    // page, and so its own undo entry when it succeeds.
                    SignPDF(targetBmp, (int)height, (int)width, (int)(bounds.X + bounds.Width / 2 - width * 3 / 8), (int)(bounds.Y + bounds.Height / 2 - height * 3 / 8),
                        0, _pages, match[0].Page + 1, _bWatermark, _watermark, pin, ukeyType);
                }
            }
            else
            {
                // The offset is half the seal size in points, for example 60 points for a 160 px
                // width, which makes the click point the seal's centre.
                SignPDF(targetBmp, (int)height, (int)width, (int)(point.Location.X - width * 3 / 8), (int)(point.Location.Y - height * 3 / 8),
                    signType, _pages, point.Page + 1, _bWatermark, _watermark, pin, ukeyType);
            }
            // Without the dialog's continue option, one click ends signing mode.
            if (!_continue)
                btnSignStop_Click(sender, e);
        }

        private void btnRotateRight_Click(object sender, EventArgs e)
        {
            _renderer.RotateRight();
            // Rotation can end signing mode; see RotateCheck.
            RotateCheck();
        }

        private void btnRotateLeft_Click(object sender, EventArgs e)
        {
            _renderer.RotateLeft();
            RotateCheck();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // The renderer page is zero-based; the box shows it one-based.
            _renderer.Page += 1;
            this.txtPageNum.Text = (this._renderer.Page + 1).ToString();
        }

        private void btnPrevious_Click(object sender, EventArgs e)
        {
            _renderer.Page -= 1;
            this.txtPageNum.Text = (this._renderer.Page + 1).ToString();
        }

        private void btnFirst_Click(object sender, EventArgs e)
        {
            _renderer.Page = 0;
            this.txtPageNum.Text = "1";
        }

        private void btnLast_Click(object sender, EventArgs e)
        {
            _renderer.Page = _document.PageCount;
            this.txtPageNum.Text = _document.PageCount.ToString();
        }

        private void txtZoom_TextChanged(object sender, EventArgs e)
        {

        }

        private void txtPageNum_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Keeps the zoom box matched to renderer zoom changes from any source. While signing, it
        /// rebuilds the seal cursor at the new scale so its on-screen size follows the page.
        /// </summary>
        private void _renderer_ZoomChanged(object sender, EventArgs e)
        {
            txtZoom.Text = ((int)((_renderer.Zoom / _defaultRate) * 100)).ToString() + "%";

            if (_canBeSign && _renderer.IsSigning)
            {
                // The scale is the zoom ratio times the physical rate rounded to two places. For
                // example, ratio 1.2 and rate 0.983 give 1.2 × 0.98 = 1.176, so a 160 × 80 seal
                // becomes a 188 × 94 cursor.
                Bitmap bitmap = PicSized(((Bitmap)this._signImage), _renderer.Zoom / _defaultRate * System.Math.Round((_physicalRate == 0 ? 1 : _physicalRate), 2), (int)float.Parse(_signetWidth), (int)float.Parse(_signetHeight));
                SetCursor(bitmap, new Point(bitmap.Width, bitmap.Height), this, _renderer.Zoom / (4.0 / 3));
            }
        }

        /// <summary>
        /// Case-sensitive, whole-word search over the renderer's document. A new manager is made on
        /// each click, so no search position carries over between presses.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            PdfSearchManager wSearchManager = new PdfSearchManager(_renderer);
            wSearchManager.MatchCase = true;
            wSearchManager.MatchWholeWord = true;

            if (!wSearchManager.Search(txtSearch.Text))
            {
                MessageBox.Show(this, @"未发现符合条件的内容。");
                return;
            }

            if (!wSearchManager.FindNext(true))
                MessageBox.Show(this, @"已到达搜索搜索区域底端。");
        }

        /// <summary>
        /// Lists the document's metadata fields in a message box; a null information object gives
        /// an empty box.
        /// </summary>
        private void btnInfo_Click(object sender, EventArgs e)
        {
            if (Document == null)
            {
                MessageBox.Show("请先打开文档", "文档信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                PdfInformation pdfInformation = Document.GetInformation();
                StringBuilder info = new StringBuilder();
                if (pdfInformation != null)
                {
                    info.AppendLine("作者：" + pdfInformation.Author);
                    info.AppendLine("创建人：" + pdfInformation.Creator);
                    info.AppendLine("关键字：" + pdfInformation.Keywords);
                    info.AppendLine("生产者：" + pdfInformation.Producer);
                    info.AppendLine("主题：" + pdfInformation.Subject);
                    info.AppendLine("标题：" + pdfInformation.Title);
                    info.AppendLine(string.Format("创建日期：{0}", pdfInformation.CreationDate));
                    info.AppendLine(string.Format("修改日期：{0}", pdfInformation.ModificationDate));
                }
                MessageBox.Show(info.ToString(), "文档信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Converts a chosen Word file to a GUID-named PDF in the TempFile subfolder and opens it
        /// like the open button, with the converted file at the base of the undo stack. The finally
        /// block sets the control enabled again on every path, including cancel and failure.
        /// </summary>
        private void btnWord_ButtonClick(object sender, EventArgs e)
        {
            MessageBox.Show("文件中复杂格式转换为PDF文件后可能出现排版与原文件不一致。如出现排版不一致，请使用专业工具转化后再进行操作！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            try
            {
                ofDialog.Filter = "Word文件|*.doc;*.docx";
                if (ofDialog.ShowDialog() == DialogResult.OK)
                {
                    // Processes pending messages so the area behind the closed dialog repaints
                    // before the conversion blocks the UI thread.
                    Application.DoEvents();
                    this.Enabled = false;

                    OfficeToPdfHelper officeToPdfHelper = new OfficeToPdfHelper(ofDialog.FileName);
                    sourcePdfFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\PRINERA\TempFile\" + Guid.NewGuid().ToString() + ".pdf";
                    bool converted = officeToPdfHelper.WordToPDF(ofDialog.FileName, sourcePdfFile);

                    if (!converted)
                    {
                        CalneVelESignetSignPDFClient.API.LogManager.WriteLog("文件转化失败：" + ofDialog.SafeFileName);
                        MessageBox.Show("文件转化失败，请使用专业工具转化后再进行操作！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    CalneVelESignetSignPDFClient.API.LogManager.WriteLog("文件转化成功：" + ofDialog.SafeFileName);
                    // Ends any signing session before the document changes.
                    btnSignStop_Click(this, e);
                    _fileId = Guid.NewGuid().ToString();
                    // The log's FileName header gets the Word file's short name rather than the
                    // temp PDF path.
                    _FileName = ofDialog.SafeFileName;
                    FileStream fs = new FileStream(sourcePdfFile, FileMode.Open);
                    byte[] bytes = new byte[fs.Length];

                    fs.Read(bytes, 0, bytes.Length);
                    fs.Close();

                    ms_PDF_souce = new MemoryTributary(bytes);

                    IPdfDocument previous = Document;
                    Document = PdfDocument.Load(sourcePdfFile);
                    if (previous != null)
                        previous.Dispose();
                    _document = Document;
                    _renderer.Visible = true;
                    _renderer.Zoom = 1;

                    TempPDFFileStack.Clear();
                    TempPDFFileStack.Push(sourcePdfFile);

                    double widthRate = _document.PageSizes[0].Width / (float)A4.Width72DPI;

                    _defaultRate = (4.0 / 3) / widthRate;

                    // On this path the page edges are measured while the zoom is still 1; the
                    // default zoom is applied afterwards.
                    var point = _renderer.PointFromPdf(new PdfPoint(0, new PointF(0, 0)));
                    var point1 = _renderer.PointFromPdf(new PdfPoint(0, new PointF(_document.PageSizes[0].Width - 1, 0)));
                    _physicalRate = (point1.X - point.X) / ((double)A4.Width72DPI * 4 / 3);
                    _renderer.Zoom = _defaultRate;
                    if (btnStop.Enabled)
                    {
                        btnSignStop_Click(sender, e);
                    }

                    txtZoom.Text = "100%";
                    foreach (ToolStripItem item in _toolStrip.Items)
                    {
                        if (item.Name == "btnRedo" || item.Name == "btnStop" || item.Name == "btnVerify")
                        {
                            item.Enabled = false;
                        }
                        else
                            item.Enabled = true;
                    }
                    menuDo.Enabled = true;
                    menuSign.Enabled = true;
                    mnSave.Enabled = true;
                    mnPrint.Enabled = true;
                    mnClose.Enabled = true;
                    mnInfo.Enabled = true;



                    if (_document.PageCount == 1)
                    {
                        btnFirst.Enabled = btnPrevious.Enabled = btnNext.Enabled = btnLast.Enabled = false;
                    }


                    _oldCursor = _renderer.Cursor;
                    btnVerify.Enabled = true;
                    _containnerContent.Panel2Collapsed = true;
                    txtPageNum.Text = "1";
                }

            }
            catch (Exception ex)
            {
                // Any exception, including one from reading the converted file, is logged with its
                // message and clears _fileId.
                CalneVelESignetSignPDFClient.API.LogManager.WriteLog("打开文件异常：" + ex.Message);
                MessageBox.Show("Word文件转化失败！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                _fileId = string.Empty;
            }
            finally
            {
                this.Enabled = true;
            }
        }

        private void _toolStrip_TextChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Puts the placeholder back when the box is left empty.
        /// </summary>
        private void txtSearch_LostFocus(object sender, EventArgs e)
        {
            if (txtSearch.Text == "")
            {
                txtSearch.Text = "关键字";
                txtSearch.ForeColor = System.Drawing.Color.DarkGray;
            }
        }
        private void txtSearch_GotFocus(object sender, EventArgs e)
        {
            // Clears the box only if it still holds the exact placeholder text, so typed text
            // survives focus changes.
            if (txtSearch.Text == "关键字")
            {
                txtSearch.Text = "";
                txtSearch.ForeColor = System.Drawing.Color.Black;
            }
        }


        /// <summary>
        /// Starts a signing session. It prepares the working subfolders, checks the UKey device
        /// when the key option is on, shows the signing dialog, and on acceptance copies the
        /// dialog's choices into the static state and builds the seal cursor. The seal is placed
        /// later by _renderer_MouseClick.
        /// </summary>
        private void btnSign_Click(object sender, EventArgs e)
        {
            try
            {

                // Creates the working subfolders used during signing.
                if (!System.IO.Directory.Exists(_tempFolder + "\\TempImages"))
                {
                    System.IO.Directory.CreateDirectory(_tempFolder + "\\TempImages");
                }

                if (!System.IO.Directory.Exists(_tempFolder + "\\ConvertBmp"))
                {
                    System.IO.Directory.CreateDirectory(_tempFolder + "\\ConvertBmp");
                }
                if (_isUseKeySign)
                {
                    HTUKeyBusiness keyBusiness = new HTUKeyBusiness();

                    // DeviceOperations returns "0" on success. One retry is made before reporting,
                    // and a message containing the DLL-load failure text is reported as a missing
                    // driver.
                    string res = keyBusiness.DeviceOperations(UKeyType.HuaToUKey);
                    if (!res.Equals("0"))
                    {
                        res = keyBusiness.DeviceOperations(UKeyType.HuaToUKey);
                        if (!res.Equals("0"))
                        {
                            string msg = string.Empty;
                            if (res.IndexOf("无法加载 DLL") > -1)
                            {
                                msg = "未找到UKey驱动";
                            }
                            else
                            {
                                msg = res;
                            }

                            MessageBox.Show("UKey设备异常(" + msg + "),请检查后，再进行操作。", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            this.Enabled = true;

                            return;
                        }
                        else
                            ukeyType = UKeyType.HuaToUKey;
                    }
                    else
                        ukeyType = UKeyType.HuaToUKey;
                    // Null device info stops before the dialog opens. Otherwise the device's
                    // serial number is forwarded to the dialog.
                    HTUKeyBusiness.DevInfoReturn dev = keyBusiness.GetDevInfo(ukeyType);

                    if (dev == null)
                    {
                        MessageBox.Show("获取设备信息失败", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        _canBeSign = false;
                        return;
                    }
                    SerialNumber = dev.SerialNumber;
                }
                else
                    ukeyType = UKeyType.HuaToUKey;

                // The dialog receives the page count, the server and the key settings, and returns
                // the seal image, PIN, pages, watermark and seal size chosen by the user.
                frmSign frmSign = new frmSign(ClientID);
                CalneVelESignetSignPDFClient.API.LogManager.WriteLog("_tempFolder:" + _tempFolder);
                CalneVelESignetSignPDFClient.API.LogManager.WriteLog("_isKeySign:" + _isKeySign.ToString());
                CalneVelESignetSignPDFClient.API.LogManager.WriteLog("_isUseKeySign:" + _isUseKeySign.ToString());
                frmSign._tempFolder = _tempFolder;
                frmSign._PageCount = _renderer.Document.PageCount;
                frmSign._serverUrl = _serverUrl;
                frmSign._isKeySign = _isKeySign;
                frmSign._keysn = _keysn;
                frmSign._isUseKeySign = _isUseKeySign;
                frmSign.ukeyType = ukeyType;
                frmSign.ukeys = _ukeys;
                frmSign._adminPhone = _adminPhone;
                frmSign.SerialNumber = SerialNumber;
                frmSign.ShowDialog();

                // Nothing changes unless the dialog both allowed signing and started it; a
                // cancelled dialog leaves the earlier state as it was.
                if (frmSign._canBeSign && frmSign.IsSigning)
                {
                    _signType = frmSign.SignType;
                    // Keyword mode runs the search before signing mode starts. With no match it
                    // shows a message and returns, so signing mode is never entered.
                    if (_signType == 4)
                    {
                        PdfSearchManager wSearchManager = new PdfSearchManager(_renderer);
                        wSearchManager.MatchCase = true;
                        wSearchManager.MatchWholeWord = true;

                        if (!wSearchManager.Search(frmSign._keyWord))
                        {

                            System.Windows.Forms.MessageBox.Show("未发现符合条件的关键字。", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;

                        }


                        // The manager's match rectangles and indexes are kept for
                        // _renderer_MouseClick and the signing helpers.
                        _bounds = wSearchManager._bounds;
                        _matches = wSearchManager._matches;
                    }

                    // Both flags must be set for _renderer_MouseClick to place seals.
                    _canBeSign = true;
                    _renderer.IsSigning = true;
                    pin = frmSign.pin;
                    _signImage = frmSign._signImage;
                    ukeyType = frmSign.ukeyType;
                    _startPage = frmSign.startPage;
                    _endPage = frmSign.endPage;
                    _pages = frmSign._pages;
                    _bWatermark = frmSign._bAddWaterMark;
                    _watermark = frmSign._watermark;
                    SerialNumber = frmSign.SerialNumber;
                    _signet = frmSign.item;
                    _continue = frmSign._continue;
                    _signetWidth = frmSign._signWidth;
                    _signetHeight = frmSign._signHeight;

                    if (!System.IO.Directory.Exists(_tempFolder + "\\Signet"))
                    {
                        System.IO.Directory.CreateDirectory(_tempFolder + "\\Signet");
                    }
                    // One PNG path per session; each click overwrites the file.
                    targetBmp = _tempFolder + "\\Signet\\" + Guid.NewGuid().ToString() + ".png";
                    // The seal width and height strings from the dialog are parsed as floats and
                    // truncated. A value that does not parse throws, and the catch below then
                    // disables signing.
                    Bitmap _bitmap = PicSized((Bitmap)frmSign._signImage, _renderer.Zoom / _defaultRate * System.Math.Round((_physicalRate == 0 ? 1 : _physicalRate), 2), (int)float.Parse(_signetWidth), (int)float.Parse(_signetHeight));

                    // Passing the bitmap size as the hot point makes SetCursor's canvas the same
                    // size as the bitmap.
                    SetCursor(_bitmap, new Point(_bitmap.Width, _bitmap.Height), this, _renderer.Zoom / (4.0 / 3));
                    this.btnStop.Enabled = true;
                    mnStop.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the device, the dialog or the parsing ends with signing
                // disabled and the exception logged.
                _canBeSign = false;
                MessageBox.Show("读取Ukey发生错误，请确认是否绑定电子印章？", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                CalneVelESignetSignPDFClient.API.LogManager.WriteLog(ex.Message);
                CalneVelESignetSignPDFClient.API.LogManager.WriteLog(ex.StackTrace);
                CalneVelESignetSignPDFClient.API.LogManager.WriteLog(ex.Source);
            }
        }

        /// <summary>
        /// Builds a cursor from a bitmap placed on a transparent canvas of (2w − hotX) × (2h −
        /// hotY), drawing the image at (w − hotX, h − hotY). With the hot point at (w, h) the
        /// canvas equals the bitmap; with (0, 0) it is twice as large and the image fills the
        /// lower-right quarter. It records the width for MouseMove, keeps the cursor as _newCursor
        /// and disposes the bitmap it was passed.
        /// </summary>
        private void SetCursor(Bitmap cursor, Point hotPoint, SignControl pic, double zoom)
        {
            if (cursor == null) { return; }


            _cursorWidth = cursor.Width;
            Int32 hotX = hotPoint.X;
            Int32 hotY = hotPoint.Y;
            Bitmap newSignBitmap = new Bitmap(cursor.Width * 2 - hotX,
                                               cursor.Height * 2 - hotY);

            Graphics g = Graphics.FromImage(newSignBitmap);
            g.Clear(Color.FromArgb(0, 0, 0, 0));
            g.DrawImage(cursor, cursor.Width - hotX, cursor.Height - hotY, cursor.Width, cursor.Height);

            pic._renderer.IsSigning = true;
            _renderer.Cursor = new Cursor(newSignBitmap.GetHicon());
            _newCursor = _renderer.Cursor;

            g.Dispose();
            newSignBitmap.Dispose();
            cursor.Dispose();
        }

        /// <summary>
        /// Same construction as SetCursor, but the result is kept in _verifyCursor.
        /// DrawVerifyResult calls it with hot point (0, 0), so the panel fills the lower-right
        /// quarter of a canvas twice its size.
        /// </summary>
        private void SetVerifyCursor(Bitmap cursor, Point hotPoint, SignControl pic, double zoom)
        {
            if (cursor == null) { return; }


            _cursorWidth = cursor.Width;
            Int32 hotX = hotPoint.X;
            Int32 hotY = hotPoint.Y;
            Bitmap newSignBitmap = new Bitmap(cursor.Width * 2 - hotX,
                                               cursor.Height * 2 - hotY);

            Graphics g = Graphics.FromImage(newSignBitmap);
            g.Clear(Color.FromArgb(0, 0, 0, 0));
            g.DrawImage(cursor, cursor.Width - hotX, cursor.Height - hotY, cursor.Width, cursor.Height);
            pic._renderer.IsSigning = true;
            _renderer.Cursor = new Cursor(newSignBitmap.GetHicon());
            _verifyCursor = _renderer.Cursor;

            g.Dispose();
            newSignBitmap.Dispose();
            cursor.Dispose();
        }
        /// <summary>
        /// Loads an image file and scales both sides by zoom with high-quality interpolation,
        /// truncating to whole pixels; 200 × 100 at 0.5 gives 100 × 50.
        /// </summary>
        private Bitmap PicSized(String picPath, double zoom)
        {
            Bitmap originBmp = new Bitmap(picPath);
            int width = (int)(originBmp.Width * zoom);
            int height = (int)(originBmp.Height * zoom);

            Bitmap bitmap = new Bitmap(width, height);
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            graphics.DrawImage(originBmp,
                                new Rectangle(0, 0, width, height),
                                new Rectangle(0, 0, originBmp.Width, originBmp.Height),
                                GraphicsUnit.Pixel);
            graphics.Dispose();
            return bitmap;
        }

        /// <summary>
        /// Same scaling for an in-memory bitmap; null gives null. The result is a new bitmap, and
        /// the source is left unchanged.
        /// </summary>
        private Bitmap PicSized(Bitmap originBmp, double zoom)
        {
            if (originBmp == null) return null;
            int width = (int)(originBmp.Width * zoom);
            int height = (int)(originBmp.Height * zoom);

            Bitmap bitmap = new Bitmap(width, height);
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            graphics.DrawImage(originBmp,
                                new Rectangle(0, 0, width, height),
                                new Rectangle(0, 0, originBmp.Width, originBmp.Height),
                                GraphicsUnit.Pixel);
            graphics.Dispose();
            return bitmap;
        }
        /// <summary>
        /// Scales to a target size: a positive w1 or h1 replaces the source side before zoom is
        /// applied. A 300 × 300 image with w1 160 and h1 80 at zoom 1.5 becomes 240 × 120; zero or
        /// negative values fall back to the source sides.
        /// </summary>
        private Bitmap PicSized(Bitmap originBmp, double zoom, int w1, int h1)
        {
            if (originBmp == null) return null;

            int width = (int)(originBmp.Width * zoom);
            int height = (int)(originBmp.Height * zoom);
            if (w1 > 0)
            {
                width = (int)(w1 * zoom);
            }
            if (h1 > 0)
            {
                height = (int)(h1 * zoom);
            }
            Bitmap bitmap = new Bitmap(width, height);
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            graphics.DrawImage(originBmp,
                                new Rectangle(0, 0, width, height),
                                new Rectangle(0, 0, originBmp.Width, originBmp.Height),
                                GraphicsUnit.Pixel);
            graphics.Dispose();
            return bitmap;
        }

        /// <summary>
        /// Returns the first IPv4 unicast address across all interfaces in enumeration order,
        /// without filtering by interface type or state, or null when there is none. The cloud sign
        /// log sends it as PrintIP.
        /// </summary>
        private System.Net.IPAddress GetInternalIP()
        {
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface networkInterface in interfaces)
            {
                foreach (UnicastIPAddressInformation address in networkInterface.GetIPProperties().UnicastAddresses)
                {
                    if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        return address.Address;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 签署印章操作
        /// </summary>
        /// <param name="targetBmp">印章图片</param>
        /// <param name="height">印章高度</param>
        /// <param name="width">印章宽度</param>
        /// <param name="x">X坐标</param>
        /// <param name="y">Y坐标</param>
        /// <param name="SignType">签署类型：1是电子印章，2是数据电文</param>
        /// <param name="pages">签名页数</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="watermark">水印信息</param>
        private void SignPDF(string targetBmp, int height, int width, int x, int y, int SignType, int[] pages, int pageIndex, bool bWatermark, string watermark, string SignaturePwd, UKeyType keyType)
        {
            // Disables the control and shows a 10-step progress bar, then signs a copy of the
            // current bytes into signedMs, through the local key helper or the cloud API. On
            // success the signed bytes replace ms_PDF_souce and are written to a new temp file.
            // The renderer reloads from that file, which is then pushed on the undo stack before a
            // background verification starts.
            this.Enabled = false;
            pbProgress.Visible = true;

            pbProgress.Maximum = 10;
            pbProgress.Value = 1;
            MemoryTributary ms = new MemoryTributary();
            MemoryTributary signedMs = new MemoryTributary();
            ms_PDF_souce.CopyTo(ms);
            ms.Seek(0, SeekOrigin.Begin);

            // The helper receives the source path through a static field set before the call.
            PDFHelper._sourceFile = sourcePdfFile;


            SignPDFResult result = new SignPDFResult();
            PageCount = _renderer.Document.PageCount;
            pbProgress.Value++;
            // Local signing through PDFHelper when either key flag is set; otherwise cloud
            // signing, with the seal's company name, phone and credit code as the signer details.
            if (_isKeySign || _isUseKeySign)
            {
                if (_isQRCode)
                {
                    SignType = 4;
                }
                result = PDFHelper.SignPDF(ms, ref signedMs, targetBmp, height, width,
                x, y, SignType, pages, pageIndex, PageCount, bWatermark, watermark,
                pin, SerialNumber, keyType, _tempFolder, _matches, _bounds);
            }
            else
            {
                if (_isQRCode)
                {
                    SignType = 4;
                }
                APIUserInfo userInfo = new APIUserInfo();
                userInfo.Name = _signet.CorpName;
                userInfo.Phone = _signet.AdminPhone;
                userInfo.IDCard = _signet.CreditCode;
                result = PDFAPIHelper.CloudSignPDF(ms, ref signedMs, targetBmp, height, width,
                x, y, SignType, pages, pageIndex, PageCount, bWatermark, watermark,
                pin, SerialNumber, _signet, userInfo, pin, _serverUrl, _tempFolder, _matches, _bounds);

            }

            // A new file id is issued after every attempt, whether or not it succeeded.
            _fileId = Guid.NewGuid().ToString();
            pbProgress.Value++;
            bool signed = false;
            // Results from key signing count as signed at once. Cloud results are confirmed with
            // the server first: for a counted seal (IsTimesSign 1) the use is reported and must be
            // accepted before a log entry is posted; for other seals the log entry is posted
            // directly.
            if (result.Result)
            {
                if (_isKeySign)
                {
                    signed = true;
                }
                else
                {
                    if (_isUseKeySign)
                    {
                        signed = true;
                    }
                    else
                    {
                        CalneVelESignetSignPDFClient.API.ESignetHelper eSignetHelper = new CalneVelESignetSignPDFClient.API.ESignetHelper();

                        if (_signet.IsTimesSign == 1)//1=计次 否则永久
                        {
                            // The seal and timed-sign IDs are parsed as long, so IDs that are not
                            // numeric throw out of SignPDF.
                            APIReturn apiReturn = eSignetHelper.TimesSignSuccess(long.Parse(_signet.ESignetTimesSignID),
                                long.Parse(_signet.ESignetID), _signet.KeySn, 1);
                            if (apiReturn.Code == ErrorCode.成功)
                            {
                                SignleftTime--;

                                Dictionary<string, string> header = new Dictionary<string, string>();
                                header.Add("SignetName", _signet.SignetName);
                                header.Add("KeySn", _signet.KeySn);
                                header.Add("FileName", _FileName);
                                header.Add("AdminPhone", _signet.AdminPhone);
                                // The assignee's phone is logged when IsAssign parses as true, and
                                // the admin's phone otherwise. bool.Parse accepts only true or
                                // false text, in any letter case.
                                header.Add("AssignPhone", bool.Parse(_signet.IsAssign) ? _signet.AssignPhone : _signet.AdminPhone);
                                header.Add("PrintIP", GetInternalIP().ToString());


                                eSignetHelper.AddSignLog(_serverUrl, header);

                                signed = true;
                            }
                            else
                            {
                                MessageBox.Show("签章失败！" + apiReturn.Msg, "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                this.Enabled = true;
                            }

                        }
                        else
                        {

                            Dictionary<string, string> header = new Dictionary<string, string>();
                            header.Add("SignetName", _signet.SignetName);
                            header.Add("KeySn", _signet.KeySn);
                            header.Add("FileName", _FileName);
                            header.Add("AdminPhone", _signet.AdminPhone);
                            header.Add("AssignPhone", bool.Parse(_signet.IsAssign) ? _signet.AssignPhone : _signet.AdminPhone);
                            header.Add("PrintIP", GetInternalIP().ToString());


                            eSignetHelper.AddSignLog(_serverUrl, header);

                            signed = true;
                        }

                    }
                }
                pbProgress.Value++;
            }
            else
            {
                CalneVelESignetSignPDFClient.API.LogManager.WriteLog("签章失败：" + result.Message);
                MessageBox.Show("签章失败！" + result.Message, "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Enabled = true;
                pbProgress.Visible = false;
            }
            // When not signed, the current bytes are kept and only rewound, so the document on
            // screen does not change.
            if (!signed)
            {
                ms_PDF_souce.Seek(0, SeekOrigin.Begin);
                System.Windows.Forms.Application.DoEvents();
            }
            else
            {
                pbProgress.Value++;
                signedMs.Seek(0, SeekOrigin.Begin);
                // The signed bytes go into a fresh stream assigned to ms_PDF_souce.
                ms_PDF_souce = new MemoryTributary();
                signedMs.CopyTo(ms_PDF_souce);
                ms_PDF_souce.Seek(0, SeekOrigin.Begin);
                signedMs.Seek(0, SeekOrigin.Begin);
                signedMs = new MemoryTributary(signedMs.ToArray());

                _bWatermark = false;
                FileIsSave = false;
                pbProgress.Value++;

                if (!System.IO.Directory.Exists(_tempFolder + "\\TempFile"))
                {
                    System.IO.Directory.CreateDirectory(_tempFolder + "\\TempFile");
                }
                // Each signing writes a new GUID-named .bin file in TempFile, and each such file
                // becomes one undo entry.
                tempPdfFile = _tempFolder + "\\TempFile\\" + Guid.NewGuid().ToString() + ".bin";

                using (FileStream fs = new FileStream(tempPdfFile, FileMode.Create))
                {
                    byte[] bytes = ms_PDF_souce.ToArray();

                    fs.Write(bytes, 0, bytes.Length);

                    fs.Close();
                    fs.Dispose();

                }


                ms_PDF_souce.Seek(0, SeekOrigin.Begin);
                pbProgress.Value++;
                // The file is read back so that ms_PDF_souce and the reloaded renderer come from
                // the same copy on disk.
                FileStream fs1 = new FileStream(tempPdfFile, FileMode.Open);
                byte[] bytes1 = new byte[fs1.Length];
                fs1.Read(bytes1, 0, bytes1.Length);

                fs1.Close();

                ms_PDF_souce = new MemoryTributary(bytes1);
                System.Windows.Forms.Application.DoEvents();
                pbProgress.Value++;
                if (Document != null)
                    Document.Dispose();
                // Loading through the Document setter pushes the new document into the renderer
                // and rebuilds the bookmarks.
                Document = PdfDocument.Load(tempPdfFile);
                _renderer.SetDisplayRectLocation(new Point(0, -_vsScrollValue));

                _renderer.Markers.Clear();

                System.Windows.Forms.Application.DoEvents();
                pbProgress.Value++;
                TempPDFFileStack.Push(tempPdfFile);
                RefreshVerify(ms_PDF_souce);
                // Undo is offered once the stack holds more than the opened file.
                if (TempPDFFileStack.Count > 1)
                {
                    btnRedo.Enabled = true;
                    mnRedo.Enabled = true;
                }

                else
                {
                    btnRedo.Enabled = false;
                    mnRedo.Enabled = false;
                }

                ms.Close();
                signedMs.Close();
                ms.Dispose();
                signedMs.Dispose();
                pbProgress.Visible = false;
                pbProgress.Value = 0;
                this.Enabled = true;
            }
        }

        private void _toolStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        /// <summary>
        /// The menu handlers below forward to the matching toolbar handlers, so the menu and the
        /// toolbar share one code path.
        /// </summary>
        private void mnOpen_Click(object sender, EventArgs e)
        {
            _openButton_Click(sender, e);
        }

        private void mnSave_Click(object sender, EventArgs e)
        {
            _saveButton_Click(sender, e);
        }

        private void mnWord_Click(object sender, EventArgs e)
        {
            btnWord_ButtonClick(sender, e);
        }

        private void mnPrint_Click(object sender, EventArgs e)
        {
            _printButton_Click(sender, e);
        }

        private void mnZoomIn_Click(object sender, EventArgs e)
        {
            _zoomInButton_Click(sender, e);
        }

        private void mnZoomout_Click(object sender, EventArgs e)
        {
            _zoomOutButton_Click(sender, e);
        }

        private void mnFirst_Click(object sender, EventArgs e)
        {
            btnFirst_Click(sender, e);
        }

        private void mnPrevious_Click(object sender, EventArgs e)
        {
            btnPrevious_Click(sender, e);
        }

        private void mnNext_Click(object sender, EventArgs e)
        {
            btnNext_Click(sender, e);
        }

        private void mnLast_Click(object sender, EventArgs e)
        {
            btnLast_Click(sender, e);
        }

        private void mnLeftRotate_Click(object sender, EventArgs e)
        {
            btnRotateLeft_Click(sender, e);
        }

        private void mnRightRotate_Click(object sender, EventArgs e)
        {
            btnRotateRight_Click(sender, e);
        }

        /// <summary>
        /// Keeps at most one search window. Its Disposed handler clears the field so the next click
        /// makes a new one; an existing window is only focused.
        /// </summary>
        private void mnContent_Click(object sender, EventArgs e)
        {
            if (_searchForm == null)
            {
                _searchForm = new SearchForm(_renderer);
                _searchForm.Disposed += (s, ea) => _searchForm = null;
                _searchForm.Show(this);
            }

            _searchForm.Focus();
        }

        private void mnSign_Click(object sender, EventArgs e)
        {
            btnSign_Click(sender, e);
        }

        private void mnRedo_Click(object sender, EventArgs e)
        {
            btnRedo_Click(sender, e);

        }

        /// <summary>
        /// Undoes the last signing after confirmation. It pops the newest temp file unless only the
        /// opened file remains, then reloads the bytes and the renderer from the file now on top.
        /// With [opened, sign1, sign2] it pops sign2 and reloads sign1; with [opened] it reloads
        /// the opened file.
        /// </summary>
        private void btnRedo_Click(object sender, EventArgs e)
        {
            FileIsSave = false;
            DialogResult dr = MessageBox.Show("您确定要撤销签章操作吗？", "系统提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr == DialogResult.Yes)
            {
                string previousFileName = string.Empty;
                if (TempPDFFileStack.Count > 1)
                {
                    TempPDFFileStack.Pop();
                }
                previousFileName = TempPDFFileStack.Peek();

                using (FileStream fs1 = new FileStream(previousFileName, FileMode.Open))
                {
                    byte[] bytes1 = new byte[fs1.Length];
                    fs1.Read(bytes1, 0, bytes1.Length);

                    fs1.Close();

                    ms_PDF_souce = new MemoryTributary(bytes1);
                }
                if (Document != null)
                    Document.Dispose();
                Document = PdfDocument.Load(previousFileName);
                _document = Document;



                if (TempPDFFileStack.Count < 1)
                {
                    btnRedo.Enabled = false;
                }
                else
                {
                    btnRedo.Enabled = true;
                }

                // The verify panel is emptied and hidden, and the shown result is dropped, before
                // a new background check runs on the restored bytes.
                lvVerify.Items.Clear();
                lvVerify.BeginUpdate();
                lvVerify.EndUpdate();
                _containnerContent.Panel2Collapsed = true;
                verifyPDFResult = null;

                MemoryTributary ms = new MemoryTributary();
                ms_PDF_souce.CopyTo(ms);
                ms_PDF_souce.Seek(0, SeekOrigin.Begin);
                ms.Seek(0, SeekOrigin.Begin);


                RefreshVerify(ms);
            }
        }

        /// <summary>
        /// Lists the document's signatures in the side panel. It waits on the UI thread, sleeping
        /// 10 ms at a time, until any background check finishes, then uses the cached result. A
        /// synchronous check through the SDK runs only when no cached result exists.
        /// </summary>
        private void btnVerify_Click(object sender, EventArgs e)
        {
            MemoryTributary ms = new MemoryTributary();
            ms_PDF_souce.CopyTo(ms);
            ms_PDF_souce.Seek(0, SeekOrigin.Begin);
            ms.Seek(0, SeekOrigin.Begin);
            AYYESignSDKAPI api = new AYYESignSDKAPI();

            if (_verifyResult != null)
            {
                while (_isVerifying) { Thread.Sleep(10); }
                verifyPDFResult = _verifyResult;
            }
            else
                verifyPDFResult = api.VerifyPDF(ms);
            ms.Close();
            ms.Dispose();
            if (verifyPDFResult == null)
            {
                MessageBox.Show("核验文档失败！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // With zero signatures it shows a message and keeps the panel hidden.
            if (verifyPDFResult.SignetCount == 0)
            {
                MessageBox.Show("没有检测到电子印章！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                _containnerContent.Panel2Collapsed = true;
                return;
            }
            this._containnerContent.Panel2Collapsed = false;
            lvVerify.Items.Clear();
            lvVerify.BeginUpdate();
            for (int i = 0; i < verifyPDFResult.PDFSignetInfos.Count; i++)
            {
                ListViewItem listViewItem = new ListViewItem();
                // Image 0 marks a verified signature and image 1 a failed one; failed rows are
                // also drawn in red.
                listViewItem.ImageIndex = verifyPDFResult.PDFSignetInfos[i].isVerify ? 0 : 1;
                listViewItem.Text = verifyPDFResult.PDFSignetInfos[i].SubjectDN;
                listViewItem.Name = verifyPDFResult.PDFSignetInfos[i].SignetID;
                // Tag holds the one-based signing page, which lvVerify_SelectedIndexChanged uses
                // to jump there; Name holds the seal ID.
                listViewItem.Tag = verifyPDFResult.PDFSignetInfos[i].SignPage;

                // Shows only the CN value when one is present, so "CN=Seal A, O=Org B" becomes
                // "Seal A"; without a CN the full DN stays.
                if (verifyPDFResult.PDFSignetInfos[i].SubjectDN.IndexOf("CN=") >= 0)
                {
                    string val = verifyPDFResult.PDFSignetInfos[i].SubjectDN.Substring(verifyPDFResult.PDFSignetInfos[i].SubjectDN.IndexOf("CN="));

                    if (val.IndexOf(",") > 0)
                    {
                        val = val.Substring(0, val.IndexOf(","));
                        listViewItem.Text = val.Substring(val.IndexOf("CN=") + 3);
                    }
                    else
                        listViewItem.Text = val.Substring(val.IndexOf("CN=") + 3);
                }

                Font font = new Font("微软雅黑", 9.0f);
                listViewItem.Font = font;
                if (!verifyPDFResult.PDFSignetInfos[i].isVerify)
                {
                    listViewItem.ForeColor = Color.Red;
                }
                lvVerify.Items.Add(listViewItem);
            }
            lvVerify.EndUpdate();
            // The column header reports how many rows were added.
            lvVerify.Columns[0].Text = "电子签章列表：" + lvVerify.Items.Count.ToString() + "个";
        }

        private void mnOfflineVerify_Click(object sender, EventArgs e)
        {
            btnVerify_Click(sender, e);
        }

        private void mnInfo_Click(object sender, EventArgs e)
        {
            btnInfo_Click(sender, e);
        }

        /// <summary>
        /// Toggles the bookmark panel and switches the menu caption between hide and show.
        /// </summary>
        private void mnBookMarks_Click(object sender, EventArgs e)
        {
            ShowBookmarks = !ShowBookmarks;

            if (ShowBookmarks)
            {
                mnBookMarks.Text = "隐藏目录";
            }
            else
            {
                mnBookMarks.Text = "显示目录";
            }
        }
        /// <summary>
        /// Opens the platform certificate viewer for the selected row's signer. Rows were added in
        /// the order of verifyPDFResult.PDFSignetInfos, so the row index selects the matching
        /// entry. A missing certificate gives a warning instead.
        /// </summary>
        private void lvVerify_DoubleClick(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection col = lvVerify.SelectedItems;
            if (col.Count == 0)
            {
                MessageBox.Show("请选择签名，再进行操作。", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            PDFSignetInfo signInfo = verifyPDFResult.PDFSignetInfos[col[0].Index];
            if (signInfo.Cert == null)
            {
                MessageBox.Show("未找到证书。", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The certificate's encoded bytes are imported into an X509Certificate2, and the
            // viewer is owned by the foreground window.
            X509Certificate2 certificate = new X509Certificate2();
            certificate.Import(signInfo.Cert.GetEncoded());

            X509Certificate2UI.DisplayCertificate(certificate, WinAPIHelper.GetForegroundWindow());
        }
        private void btnHide_Click(object sender, EventArgs e)
        {
            _containnerContent.Panel2Collapsed = true;
        }
        private void lvVerify_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Tag holds the one-based signing page; a value that does not parse leaves the page
            // unchanged.
            if (lvVerify.SelectedItems.Count > 0)
            {
                int pageIndex = 0;
                if (int.TryParse(lvVerify.SelectedItems[0].Tag.ToString(), out pageIndex))
                {
                    _renderer.Page = pageIndex - 1;
                }
            }
        }

        /// <summary>
        /// Shows seal details for the point last reported in the coordinate labels, which MouseMove
        /// truncated to whole units, on the current page. Nothing appears when no annotation is
        /// found there.
        /// </summary>
        private void CheckSealBtn_Click(object sender, EventArgs e)
        {
            MemoryTributary ms = new MemoryTributary();
            ms_PDF_souce.CopyTo(ms);
            ms_PDF_souce.Seek(0, SeekOrigin.Begin);
            ms.Seek(0, SeekOrigin.Begin);

            var verifyPdfAnnotMod = PDFHelper.VerifyPdfAnnot(ms, _renderer.Page + 1,
                (float)Convert.ToDouble(lblX.Text), (float)Convert.ToDouble(lblY.Text));
            if (verifyPdfAnnotMod != null)
            {
                var signetInfoForm = new SignetInfoFrm(verifyPdfAnnotMod);
                signetInfoForm.ShowDialog();
            }
            ms.Close();
            ms.Dispose();
        }

        private void txtPageNum_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter jumps to the typed one-based page. For example, "3" sets Page 2; text that
            // does not parse, or a number outside 1..PageCount, shows an error.
            if (e.KeyCode == Keys.Enter)
            {
                var pageIndex = 0;
                var isSuccess = int.TryParse(txtPageNum.Text, out pageIndex);
                if (isSuccess && pageIndex > 0 && pageIndex <= _document.PageCount)
                {
                    _renderer.Page = pageIndex - 1;
                }
                else
                {
                    MessageBox.Show("输入页码有误！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Calls this class's own Close, then disables the document menus that Close leaves
        /// enabled.
        /// </summary>
        private void mnClose_Click(object sender, EventArgs e)
        {
            this.Close();
            menuDo.Enabled = false;
            menuSign.Enabled = false;
            mnInfo.Enabled = false;
            mnSave.Enabled = false;
            mnPrint.Enabled = false;
            mnClose.Enabled = false;
        }

        private void 控件版本ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StringBuilder info = new StringBuilder();
            info.AppendLine("版本：" + ProductVersion);
            info.AppendLine("所有权：" + System.Configuration.ConfigurationManager.AppSettings["CopyRight"]);
            MessageBox.Show(info.ToString(), "版本信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Same lookup as CheckSealBtn_Click, but it opens the certificate of the annotation it
        /// finds. A found annotation without a certificate gives a warning.
        /// </summary>
        private void CheckSealCertBtn_Click(object sender, EventArgs e)
        {
            MemoryTributary ms = new MemoryTributary();
            ms_PDF_souce.CopyTo(ms);
            ms_PDF_souce.Seek(0, SeekOrigin.Begin);
            ms.Seek(0, SeekOrigin.Begin);

            VerifyPdfAnnotMod verifyPdfAnnotMod = PDFHelper.VerifyPdfAnnot(ms, _renderer.Page + 1,
                (float)Convert.ToDouble(lblX.Text), (float)Convert.ToDouble(lblY.Text));
            if (verifyPdfAnnotMod != null)
            {
                if (verifyPdfAnnotMod.Cert == null)
                {
                    MessageBox.Show("未找到证书。", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                X509Certificate2 certificate = new X509Certificate2();
                certificate.Import(verifyPdfAnnotMod.Cert.GetEncoded());

                X509Certificate2UI.DisplayCertificate(certificate, WinAPIHelper.GetForegroundWindow());
            }
            ms.Close();
            ms.Dispose();
        }

        private void mnExcel_Click(object sender, EventArgs e)
        {
            btnImportExcel_Click(sender, e);
        }

        /// <summary>
        /// Excel counterpart of btnWord_ButtonClick, with the same open steps once conversion
        /// succeeds. The finally block sets the control enabled on every path.
        /// </summary>
        private void btnImportExcel_Click(object sender, EventArgs e)
        {
            MessageBox.Show("文件中复杂格式转换为PDF文件后可能出现排版与原文件不一致。如出现排版不一致，请使用专业工具转化后再进行操作！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            try
            {
                ofDialog.Filter = "Excel文件|*.xls;*.xlsx";
                if (ofDialog.ShowDialog() == DialogResult.OK)
                {
                    Application.DoEvents();

                    OfficeToPdfHelper officeToPdfHelper = new OfficeToPdfHelper(ofDialog.FileName);
                    sourcePdfFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\PRINERA\TempFile\" + Guid.NewGuid().ToString() + ".pdf";
                    bool converted = officeToPdfHelper.ExcelToPDF(ofDialog.FileName, sourcePdfFile);

                    if (!converted)
                    {
                        MessageBox.Show("文件转化失败，请使用专业工具转化后再进行操作！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    CalneVelESignetSignPDFClient.API.LogManager.WriteLog("文件转化成功：" + ofDialog.SafeFileName);

                    btnSignStop_Click(this, e);
                    _fileId = Guid.NewGuid().ToString();
                    _FileName = ofDialog.SafeFileName;

                    FileStream fs1 = new FileStream(sourcePdfFile, FileMode.Open);
                    byte[] bytes1 = new byte[fs1.Length];
                    fs1.Read(bytes1, 0, bytes1.Length);

                    fs1.Close();

                    ms_PDF_souce = new MemoryTributary(bytes1);

                    IPdfDocument previous = Document;
                    Document = PdfDocument.Load(sourcePdfFile);
                    if (previous != null)
                        previous.Dispose();
                    _document = Document;
                    _renderer.Visible = true;
                    _renderer.Zoom = 1;

                    TempPDFFileStack.Clear();
                    TempPDFFileStack.Push(sourcePdfFile);

                    double widthRate = _document.PageSizes[0].Width / (float)A4.Width72DPI;


                    _defaultRate = (4.0 / 3) / widthRate;
                    _renderer.Zoom = _defaultRate;

                    if (btnStop.Enabled)
                    {
                        btnSignStop_Click(sender, e);
                    }

                    txtZoom.Text = "100%";
                    foreach (ToolStripItem item in _toolStrip.Items)
                    {
                        if (item.Name == "btnRedo" || item.Name == "btnStop" || item.Name == "btnVerify")
                        {
                            item.Enabled = false;
                        }
                        else
                            item.Enabled = true;
                    }

                    if (_document.PageCount == 1)
                    {
                        btnFirst.Enabled = btnPrevious.Enabled = btnNext.Enabled = btnLast.Enabled = false;
                    }


                    _oldCursor = _renderer.Cursor;
                    btnVerify.Enabled = true;
                    _containnerContent.Panel2Collapsed = true;
                    txtPageNum.Text = "1";
                }


            }
            catch (Exception)
            {
                MessageBox.Show("PDF文件打开失败！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                _fileId = string.Empty;
            }
            finally
            {
                this.Enabled = true;
            }
        }

        /// <summary>
        /// Leaves signing mode. It clears the flags and the seal image and restores the normal
        /// cursor, also assigning it to _newCursor so MouseMove cannot bring the seal cursor back.
        /// The stop button and menu call it, as do the open, import and click paths.
        /// </summary>
        private void btnSignStop_Click(object sender, EventArgs e)
        {
            _canBeSign = false;
            _renderer.IsSigning = false;
            _signImage = null;
            _renderer.Cursor = _oldCursor;
            _newCursor = _oldCursor;
            btnStop.Enabled = false;
            mnStop.Enabled = false;
        }

        /// <summary>
        /// Seals can be placed only when the view is not rotated. Any rotation disables the sign
        /// commands and leaves signing mode, and rotating back to 0 enables the commands again.
        /// </summary>
        private void RotateCheck()
        {
            if (_renderer.Rotation == PdfRotation.Rotate0)
            {
                mnSign.Enabled = true;
                btnSign.Enabled = true;
            }
            else
            {
                mnSign.Enabled = false;
                btnSign.Enabled = false;
                _canBeSign = false;
                _renderer.IsSigning = false;
                _signImage = null;
                _renderer.Cursor = _oldCursor;
                btnStop.Enabled = false;
            }
        }

        private void pnMask_Paint(object sender, PaintEventArgs e)
        {
        }

        private void SealMenuStrip_Opening(object sender, CancelEventArgs e)
        {
        }

        private void mnExit_Click(object sender, EventArgs e)
        {
            // Application.Exit closes every message loop in the host process, not only this
            // control's.
            DialogResult dr = MessageBox.Show("您确定要退出系统吗？", "系统提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr == DialogResult.Yes)
            {
                Application.Exit();
            }
        }

        private void mnStop_Click(object sender, EventArgs e)
        {
            btnSignStop_Click(sender, e);
        }

        /// <summary>
        /// Callback for the background check. It stores the result where the hover code and
        /// btnVerify_Click read it, then clears _isVerifying. That order means a waiter released by
        /// the volatile flag sees the new result.
        /// </summary>
        public static void ResultCallback(VerifyPDFResult result)
        {
            _verifyResult = result;
            _isVerifying = false;
            Console.WriteLine("Independent task printed {0} lines.", 0);
        }

        /// <summary>
        /// Starts a background verification on a private copy of the stream, so later changes to
        /// ms_PDF_souce cannot affect it. The flag is set before Start, so the callback's clearing
        /// of it cannot be overwritten afterwards. sourceMs is rewound for its next reader.
        /// </summary>
        private void RefreshVerify(MemoryTributary sourceMs)
        {
            MemoryTributary ms = new MemoryTributary();
            sourceMs.CopyTo(ms);
            sourceMs.Seek(0, SeekOrigin.Begin);
            ms.Seek(0, SeekOrigin.Begin);
            ThreadWithState threadWithState = new ThreadWithState(ms, new RefreshCallback(ResultCallback));
            Thread thread = new Thread(new ThreadStart(threadWithState.ThreadProc));
            _isVerifying = true;
            thread.Start();
        }

        private void btnBookMark_Click(object sender, EventArgs e)
        {
            mnBookMarks_Click(sender, e);
        }

        private void _renderer_DoubleClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Disposes the designer components registered with the container (the image list, tooltip
        /// and seal context menu) and then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: toolbar, menus, bookmark tree and renderer in nested split panels, plus
        /// the verification list, with resources applied and every event handler wired. The toolbar
        /// item Names set here are the keys matched by the constructor, the open paths and
        /// EnableToolBardItems.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignControl));
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._openButton = new System.Windows.Forms.ToolStripButton();
            this.btnWord = new System.Windows.Forms.ToolStripSplitButton();
            this.btnImportWord = new System.Windows.Forms.ToolStripMenuItem();
            this.btnImportExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.sp0 = new System.Windows.Forms.ToolStripSeparator();
            this._saveButton = new System.Windows.Forms.ToolStripButton();
            this._printButton = new System.Windows.Forms.ToolStripButton();
            this.sp1 = new System.Windows.Forms.ToolStripSeparator();
            this._zoomInButton = new System.Windows.Forms.ToolStripButton();
            this.txtZoom = new System.Windows.Forms.ToolStripTextBox();
            this._zoomOutButton = new System.Windows.Forms.ToolStripButton();
            this.sp2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnFirst = new System.Windows.Forms.ToolStripButton();
            this.btnPrevious = new System.Windows.Forms.ToolStripButton();
            this.txtPageNum = new System.Windows.Forms.ToolStripTextBox();
            this.btnNext = new System.Windows.Forms.ToolStripButton();
            this.btnLast = new System.Windows.Forms.ToolStripButton();
            this.sp3 = new System.Windows.Forms.ToolStripSeparator();
            this.btnRotateLeft = new System.Windows.Forms.ToolStripButton();
            this.btnRotateRight = new System.Windows.Forms.ToolStripButton();
            this.sp4 = new System.Windows.Forms.ToolStripSeparator();
            this.btnSign = new System.Windows.Forms.ToolStripButton();
            this.btnRedo = new System.Windows.Forms.ToolStripButton();
            this.btnStop = new System.Windows.Forms.ToolStripButton();
            this.btnVerify = new System.Windows.Forms.ToolStripButton();
            this.sp5 = new System.Windows.Forms.ToolStripSeparator();
            this.lblSearch = new System.Windows.Forms.ToolStripLabel();
            this.txtSearch = new System.Windows.Forms.ToolStripTextBox();
            this.btnSearch = new System.Windows.Forms.ToolStripButton();
            this.sp6 = new System.Windows.Forms.ToolStripSeparator();
            this.lblL = new System.Windows.Forms.ToolStripLabel();
            this.lblX = new System.Windows.Forms.ToolStripLabel();
            this.lblT = new System.Windows.Forms.ToolStripLabel();
            this.lblY = new System.Windows.Forms.ToolStripLabel();
            this.sp7 = new System.Windows.Forms.ToolStripSeparator();
            this.btnInfo = new System.Windows.Forms.ToolStripButton();
            this.pbProgress = new System.Windows.Forms.ToolStripProgressBar();
            this._container = new System.Windows.Forms.SplitContainer();
            this._containnerContent = new System.Windows.Forms.SplitContainer();
            this.pnMask = new System.Windows.Forms.Panel();
            this.btnHide = new System.Windows.Forms.Button();
            this.lvVerify = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.ImgLst = new System.Windows.Forms.ImageList(this.components);
            this._menuStrip = new System.Windows.Forms.MenuStrip();
            this.文件ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnSave = new System.Windows.Forms.ToolStripMenuItem();
            this.mnPrint = new System.Windows.Forms.ToolStripMenuItem();
            this.mnClose = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnWord = new System.Windows.Forms.ToolStripMenuItem();
            this.mnExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.mnExit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDo = new System.Windows.Forms.ToolStripMenuItem();
            this.mnZoomIn = new System.Windows.Forms.ToolStripMenuItem();
            this.mnZoomout = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.mnFirst = new System.Windows.Forms.ToolStripMenuItem();
            this.mnPrevious = new System.Windows.Forms.ToolStripMenuItem();
            this.mnNext = new System.Windows.Forms.ToolStripMenuItem();
            this.mnLast = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.mnLeftRotate = new System.Windows.Forms.ToolStripMenuItem();
            this.mnRightRotate = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.mnContent = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripSeparator();
            this.mnBookMarks = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSign = new System.Windows.Forms.ToolStripMenuItem();
            this.mnSign = new System.Windows.Forms.ToolStripMenuItem();
            this.mnRedo = new System.Windows.Forms.ToolStripMenuItem();
            this.mnStop = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
            this.mnOnlineVerify = new System.Windows.Forms.ToolStripMenuItem();
            this.mnOfflineVerify = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.关于ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
            this.控件版本ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTipSign = new System.Windows.Forms.ToolTip(this.components);
            this.SealMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.CheckSealBtn = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.CheckSealCertBtn = new System.Windows.Forms.ToolStripMenuItem();
            this.ofDialog = new System.Windows.Forms.OpenFileDialog();
            this.btnBookMark = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._bookmarks = new PdfiumViewer.NativeTreeView();
            this._renderer = new PdfiumViewer.PdfRenderer();
            this._toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._container)).BeginInit();
            this._container.Panel1.SuspendLayout();
            this._container.Panel2.SuspendLayout();
            this._container.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._containnerContent)).BeginInit();
            this._containnerContent.Panel1.SuspendLayout();
            this._containnerContent.Panel2.SuspendLayout();
            this._containnerContent.SuspendLayout();
            this._menuStrip.SuspendLayout();
            this.SealMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _toolStrip
            // 
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._openButton,
            this.btnWord,
            this.sp0,
            this._saveButton,
            this._printButton,
            this.sp1,
            this._zoomInButton,
            this.txtZoom,
            this._zoomOutButton,
            this.sp2,
            this.btnFirst,
            this.btnPrevious,
            this.txtPageNum,
            this.btnNext,
            this.btnLast,
            this.sp3,
            this.btnRotateLeft,
            this.btnRotateRight,
            this.sp4,
            this.btnSign,
            this.btnRedo,
            this.btnStop,
            this.btnVerify,
            this.sp5,
            this.btnBookMark,
            this.btnInfo,
            this.toolStripSeparator2,
            this.lblSearch,
            this.txtSearch,
            this.btnSearch,
            this.sp6,
            this.lblL,
            this.lblX,
            this.lblT,
            this.lblY,
            this.sp7,
            this.pbProgress});
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.Name = "_toolStrip";
            this._toolStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this._toolStrip_ItemClicked);
            this._toolStrip.TextChanged += new System.EventHandler(this._toolStrip_TextChanged);
            // 
            // _openButton
            // 
            this._openButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._openButton, "_openButton");
            this._openButton.Name = "_openButton";
            this._openButton.Click += new System.EventHandler(this._openButton_Click);
            // 
            // btnWord
            // 
            this.btnWord.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnWord.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnImportWord,
            this.btnImportExcel});
            resources.ApplyResources(this.btnWord, "btnWord");
            this.btnWord.Name = "btnWord";
            this.btnWord.ButtonClick += new System.EventHandler(this.btnWord_ButtonClick);
            // 
            // btnImportWord
            // 
            resources.ApplyResources(this.btnImportWord, "btnImportWord");
            this.btnImportWord.Name = "btnImportWord";
            this.btnImportWord.Click += new System.EventHandler(this.btnWord_ButtonClick);
            // 
            // btnImportExcel
            // 
            resources.ApplyResources(this.btnImportExcel, "btnImportExcel");
            this.btnImportExcel.Name = "btnImportExcel";
            this.btnImportExcel.Click += new System.EventHandler(this.btnImportExcel_Click);
            // 
            // sp0
            // 
            this.sp0.Name = "sp0";
            resources.ApplyResources(this.sp0, "sp0");
            // 
            // _saveButton
            // 
            this._saveButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._saveButton, "_saveButton");
            this._saveButton.Name = "_saveButton";
            this._saveButton.Click += new System.EventHandler(this._saveButton_Click);
            // 
            // _printButton
            // 
            this._printButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._printButton, "_printButton");
            this._printButton.Name = "_printButton";
            this._printButton.Click += new System.EventHandler(this._printButton_Click);
            // 
            // sp1
            // 
            this.sp1.Name = "sp1";
            resources.ApplyResources(this.sp1, "sp1");
            // 
            // _zoomInButton
            // 
            this._zoomInButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._zoomInButton, "_zoomInButton");
            this._zoomInButton.Name = "_zoomInButton";
            this._zoomInButton.Click += new System.EventHandler(this._zoomInButton_Click);
            // 
            // txtZoom
            // 
            this.txtZoom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.txtZoom, "txtZoom");
            this.txtZoom.Name = "txtZoom";
            this.txtZoom.TextChanged += new System.EventHandler(this.txtZoom_TextChanged);
            // 
            // _zoomOutButton
            // 
            this._zoomOutButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._zoomOutButton, "_zoomOutButton");
            this._zoomOutButton.Name = "_zoomOutButton";
            this._zoomOutButton.Click += new System.EventHandler(this._zoomOutButton_Click);
            // 
            // sp2
            // 
            this.sp2.Name = "sp2";
            resources.ApplyResources(this.sp2, "sp2");
            // 
            // btnFirst
            // 
            this.btnFirst.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnFirst, "btnFirst");
            this.btnFirst.Name = "btnFirst";
            this.btnFirst.Click += new System.EventHandler(this.btnFirst_Click);
            // 
            // btnPrevious
            // 
            this.btnPrevious.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnPrevious, "btnPrevious");
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.Click += new System.EventHandler(this.btnPrevious_Click);
            // 
            // txtPageNum
            // 
            this.txtPageNum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.txtPageNum, "txtPageNum");
            this.txtPageNum.Name = "txtPageNum";
            this.txtPageNum.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPageNum_KeyDown);
            this.txtPageNum.TextChanged += new System.EventHandler(this.txtPageNum_TextChanged);
            // 
            // btnNext
            // 
            this.btnNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnNext, "btnNext");
            this.btnNext.Name = "btnNext";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnLast
            // 
            this.btnLast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnLast, "btnLast");
            this.btnLast.Name = "btnLast";
            this.btnLast.Click += new System.EventHandler(this.btnLast_Click);
            // 
            // sp3
            // 
            this.sp3.Name = "sp3";
            resources.ApplyResources(this.sp3, "sp3");
            // 
            // btnRotateLeft
            // 
            this.btnRotateLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnRotateLeft, "btnRotateLeft");
            this.btnRotateLeft.Name = "btnRotateLeft";
            this.btnRotateLeft.Click += new System.EventHandler(this.btnRotateLeft_Click);
            // 
            // btnRotateRight
            // 
            this.btnRotateRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnRotateRight, "btnRotateRight");
            this.btnRotateRight.Name = "btnRotateRight";
            this.btnRotateRight.Click += new System.EventHandler(this.btnRotateRight_Click);
            // 
            // sp4
            // 
            this.sp4.Name = "sp4";
            resources.ApplyResources(this.sp4, "sp4");
            // 
            // btnSign
            // 
            this.btnSign.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnSign, "btnSign");
            this.btnSign.Name = "btnSign";
            this.btnSign.Click += new System.EventHandler(this.btnSign_Click);
            // 
            // btnRedo
            // 
            this.btnRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnRedo, "btnRedo");
            this.btnRedo.Name = "btnRedo";
            this.btnRedo.Click += new System.EventHandler(this.btnRedo_Click);
            // 
            // btnStop
            // 
            this.btnStop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnStop, "btnStop");
            this.btnStop.Name = "btnStop";
            this.btnStop.Click += new System.EventHandler(this.btnSignStop_Click);
            // 
            // btnVerify
            // 
            this.btnVerify.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnVerify, "btnVerify");
            this.btnVerify.Name = "btnVerify";
            this.btnVerify.Click += new System.EventHandler(this.btnVerify_Click);
            // 
            // sp5
            // 
            this.sp5.Name = "sp5";
            this.sp5.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
            resources.ApplyResources(this.sp5, "sp5");
            // 
            // lblSearch
            // 
            this.lblSearch.Name = "lblSearch";
            resources.ApplyResources(this.lblSearch, "lblSearch");
            // 
            // txtSearch
            // 
            this.txtSearch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.txtSearch, "txtSearch");
            this.txtSearch.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.txtSearch.Name = "txtSearch";
            // 
            // btnSearch
            // 
            this.btnSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnSearch, "btnSearch");
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // sp6
            // 
            this.sp6.Name = "sp6";
            resources.ApplyResources(this.sp6, "sp6");
            // 
            // lblL
            // 
            this.lblL.Name = "lblL";
            resources.ApplyResources(this.lblL, "lblL");
            // 
            // lblX
            // 
            this.lblX.Name = "lblX";
            resources.ApplyResources(this.lblX, "lblX");
            // 
            // lblT
            // 
            this.lblT.Name = "lblT";
            resources.ApplyResources(this.lblT, "lblT");
            // 
            // lblY
            // 
            this.lblY.Name = "lblY";
            resources.ApplyResources(this.lblY, "lblY");
            // 
            // sp7
            // 
            this.sp7.Name = "sp7";
            resources.ApplyResources(this.sp7, "sp7");
            // 
            // btnInfo
            // 
            this.btnInfo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnInfo, "btnInfo");
            this.btnInfo.Name = "btnInfo";
            this.btnInfo.Click += new System.EventHandler(this.btnInfo_Click);
            // 
            // pbProgress
            // 
            this.pbProgress.Name = "pbProgress";
            resources.ApplyResources(this.pbProgress, "pbProgress");
            this.pbProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // _container
            // 
            resources.ApplyResources(this._container, "_container");
            this._container.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this._container.Name = "_container";
            // 
            // _container.Panel1
            // 
            this._container.Panel1.Controls.Add(this._bookmarks);
            // 
            // _container.Panel2
            // 
            this._container.Panel2.Controls.Add(this._containnerContent);
            this._container.TabStop = false;
            // 
            // _containnerContent
            // 
            resources.ApplyResources(this._containnerContent, "_containnerContent");
            this._containnerContent.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this._containnerContent.Name = "_containnerContent";
            // 
            // _containnerContent.Panel1
            // 
            this._containnerContent.Panel1.Controls.Add(this.pnMask);
            this._containnerContent.Panel1.Controls.Add(this._renderer);
            // 
            // _containnerContent.Panel2
            // 
            this._containnerContent.Panel2.Controls.Add(this.btnHide);
            this._containnerContent.Panel2.Controls.Add(this.lvVerify);
            this._containnerContent.Panel2Collapsed = true;
            // 
            // pnMask
            // 
            this.pnMask.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            resources.ApplyResources(this.pnMask, "pnMask");
            this.pnMask.Name = "pnMask";
            this.pnMask.Paint += new System.Windows.Forms.PaintEventHandler(this.pnMask_Paint);
            // 
            // btnHide
            // 
            resources.ApplyResources(this.btnHide, "btnHide");
            this.btnHide.Name = "btnHide";
            this.btnHide.UseVisualStyleBackColor = true;
            this.btnHide.Click += new System.EventHandler(this.btnHide_Click);
            // 
            // lvVerify
            // 
            this.lvVerify.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            resources.ApplyResources(this.lvVerify, "lvVerify");
            this.lvVerify.FullRowSelect = true;
            this.lvVerify.HideSelection = false;
            this.lvVerify.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("lvVerify.Items")))});
            this.lvVerify.LargeImageList = this.ImgLst;
            this.lvVerify.Name = "lvVerify";
            this.lvVerify.SmallImageList = this.ImgLst;
            this.lvVerify.UseCompatibleStateImageBehavior = false;
            this.lvVerify.View = System.Windows.Forms.View.Details;
            this.lvVerify.SelectedIndexChanged += new System.EventHandler(this.lvVerify_SelectedIndexChanged);
            this.lvVerify.DoubleClick += new System.EventHandler(this.lvVerify_DoubleClick);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // ImgLst
            // 
            this.ImgLst.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImgLst.ImageStream")));
            this.ImgLst.TransparentColor = System.Drawing.Color.Transparent;
            this.ImgLst.Images.SetKeyName(0, "- 证书.png");
            this.ImgLst.Images.SetKeyName(1, "- 证书 (1).png");
            // 
            // _menuStrip
            // 
            this._menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.文件ToolStripMenuItem,
            this.menuDo,
            this.menuSign,
            this.关于ToolStripMenuItem});
            resources.ApplyResources(this._menuStrip, "_menuStrip");
            this._menuStrip.Name = "_menuStrip";
            // 
            // 文件ToolStripMenuItem
            // 
            this.文件ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnOpen,
            this.toolStripMenuItem1,
            this.mnSave,
            this.mnPrint,
            this.mnClose,
            this.toolStripMenuItem2,
            this.mnWord,
            this.mnExcel,
            this.toolStripMenuItem3,
            this.mnExit});
            this.文件ToolStripMenuItem.Name = "文件ToolStripMenuItem";
            resources.ApplyResources(this.文件ToolStripMenuItem, "文件ToolStripMenuItem");
            // 
            // mnOpen
            // 
            this.mnOpen.Name = "mnOpen";
            resources.ApplyResources(this.mnOpen, "mnOpen");
            this.mnOpen.Click += new System.EventHandler(this.mnOpen_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // mnSave
            // 
            resources.ApplyResources(this.mnSave, "mnSave");
            this.mnSave.Name = "mnSave";
            this.mnSave.Click += new System.EventHandler(this.mnSave_Click);
            // 
            // mnPrint
            // 
            resources.ApplyResources(this.mnPrint, "mnPrint");
            this.mnPrint.Name = "mnPrint";
            this.mnPrint.Click += new System.EventHandler(this.mnPrint_Click);
            // 
            // mnClose
            // 
            resources.ApplyResources(this.mnClose, "mnClose");
            this.mnClose.Name = "mnClose";
            this.mnClose.Click += new System.EventHandler(this.mnClose_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // mnWord
            // 
            this.mnWord.Name = "mnWord";
            resources.ApplyResources(this.mnWord, "mnWord");
            this.mnWord.Click += new System.EventHandler(this.mnWord_Click);
            // 
            // mnExcel
            // 
            this.mnExcel.Name = "mnExcel";
            resources.ApplyResources(this.mnExcel, "mnExcel");
            this.mnExcel.Click += new System.EventHandler(this.mnExcel_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
            // 
            // mnExit
            // 
            this.mnExit.Name = "mnExit";
            resources.ApplyResources(this.mnExit, "mnExit");
            this.mnExit.Click += new System.EventHandler(this.mnExit_Click);
            // 
            // menuDo
            // 
            this.menuDo.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnZoomIn,
            this.mnZoomout,
            this.toolStripMenuItem4,
            this.mnFirst,
            this.mnPrevious,
            this.mnNext,
            this.mnLast,
            this.toolStripMenuItem5,
            this.mnLeftRotate,
            this.mnRightRotate,
            this.toolStripMenuItem6,
            this.mnContent,
            this.toolStripMenuItem9,
            this.mnBookMarks});
            resources.ApplyResources(this.menuDo, "menuDo");
            this.menuDo.Name = "menuDo";
            // 
            // mnZoomIn
            // 
            this.mnZoomIn.Name = "mnZoomIn";
            resources.ApplyResources(this.mnZoomIn, "mnZoomIn");
            this.mnZoomIn.Click += new System.EventHandler(this.mnZoomIn_Click);
            // 
            // mnZoomout
            // 
            this.mnZoomout.Name = "mnZoomout";
            resources.ApplyResources(this.mnZoomout, "mnZoomout");
            this.mnZoomout.Click += new System.EventHandler(this.mnZoomout_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            resources.ApplyResources(this.toolStripMenuItem4, "toolStripMenuItem4");
            // 
            // mnFirst
            // 
            this.mnFirst.Name = "mnFirst";
            resources.ApplyResources(this.mnFirst, "mnFirst");
            this.mnFirst.Click += new System.EventHandler(this.mnFirst_Click);
            // 
            // mnPrevious
            // 
            this.mnPrevious.Name = "mnPrevious";
            resources.ApplyResources(this.mnPrevious, "mnPrevious");
            this.mnPrevious.Click += new System.EventHandler(this.mnPrevious_Click);
            // 
            // mnNext
            // 
            this.mnNext.Name = "mnNext";
            resources.ApplyResources(this.mnNext, "mnNext");
            this.mnNext.Click += new System.EventHandler(this.mnNext_Click);
            // 
            // mnLast
            // 
            this.mnLast.Name = "mnLast";
            resources.ApplyResources(this.mnLast, "mnLast");
            this.mnLast.Click += new System.EventHandler(this.mnLast_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            resources.ApplyResources(this.toolStripMenuItem5, "toolStripMenuItem5");
            // 
            // mnLeftRotate
            // 
            this.mnLeftRotate.Name = "mnLeftRotate";
            resources.ApplyResources(this.mnLeftRotate, "mnLeftRotate");
            this.mnLeftRotate.Click += new System.EventHandler(this.mnLeftRotate_Click);
            // 
            // mnRightRotate
            // 
            this.mnRightRotate.Name = "mnRightRotate";
            resources.ApplyResources(this.mnRightRotate, "mnRightRotate");
            this.mnRightRotate.Click += new System.EventHandler(this.mnRightRotate_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            resources.ApplyResources(this.toolStripMenuItem6, "toolStripMenuItem6");
            // 
            // mnContent
            // 
            this.mnContent.Name = "mnContent";
            resources.ApplyResources(this.mnContent, "mnContent");
            this.mnContent.Click += new System.EventHandler(this.mnContent_Click);
            // 
            // toolStripMenuItem9
            // 
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            resources.ApplyResources(this.toolStripMenuItem9, "toolStripMenuItem9");
            // 
            // mnBookMarks
            // 
            resources.ApplyResources(this.mnBookMarks, "mnBookMarks");
            this.mnBookMarks.Name = "mnBookMarks";
            this.mnBookMarks.Click += new System.EventHandler(this.mnBookMarks_Click);
            // 
            // menuSign
            // 
            this.menuSign.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnSign,
            this.mnRedo,
            this.mnStop,
            this.toolStripMenuItem8,
            this.mnOnlineVerify,
            this.mnOfflineVerify,
            this.toolStripSeparator9});
            resources.ApplyResources(this.menuSign, "menuSign");
            this.menuSign.Name = "menuSign";
            // 
            // mnSign
            // 
            this.mnSign.Name = "mnSign";
            resources.ApplyResources(this.mnSign, "mnSign");
            this.mnSign.Click += new System.EventHandler(this.mnSign_Click);
            // 
            // mnRedo
            // 
            resources.ApplyResources(this.mnRedo, "mnRedo");
            this.mnRedo.Name = "mnRedo";
            this.mnRedo.Click += new System.EventHandler(this.mnRedo_Click);
            // 
            // mnStop
            // 
            resources.ApplyResources(this.mnStop, "mnStop");
            this.mnStop.Name = "mnStop";
            this.mnStop.Click += new System.EventHandler(this.mnStop_Click);
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            resources.ApplyResources(this.toolStripMenuItem8, "toolStripMenuItem8");
            // 
            // mnOnlineVerify
            // 
            this.mnOnlineVerify.Name = "mnOnlineVerify";
            resources.ApplyResources(this.mnOnlineVerify, "mnOnlineVerify");
            // 
            // mnOfflineVerify
            // 
            this.mnOfflineVerify.Name = "mnOfflineVerify";
            resources.ApplyResources(this.mnOfflineVerify, "mnOfflineVerify");
            this.mnOfflineVerify.Click += new System.EventHandler(this.mnOfflineVerify_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            // 
            // 关于ToolStripMenuItem
            // 
            this.关于ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnInfo,
            this.toolStripMenuItem7,
            this.控件版本ToolStripMenuItem});
            this.关于ToolStripMenuItem.Name = "关于ToolStripMenuItem";
            resources.ApplyResources(this.关于ToolStripMenuItem, "关于ToolStripMenuItem");
            // 
            // mnInfo
            // 
            resources.ApplyResources(this.mnInfo, "mnInfo");
            this.mnInfo.Name = "mnInfo";
            this.mnInfo.Click += new System.EventHandler(this.mnInfo_Click);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            resources.ApplyResources(this.toolStripMenuItem7, "toolStripMenuItem7");
            // 
            // 控件版本ToolStripMenuItem
            // 
            this.控件版本ToolStripMenuItem.Name = "控件版本ToolStripMenuItem";
            resources.ApplyResources(this.控件版本ToolStripMenuItem, "控件版本ToolStripMenuItem");
            this.控件版本ToolStripMenuItem.Click += new System.EventHandler(this.控件版本ToolStripMenuItem_Click);
            // 
            // toolTipSign
            // 
            this.toolTipSign.AutoPopDelay = 5000;
            this.toolTipSign.InitialDelay = 200;
            this.toolTipSign.IsBalloon = true;
            this.toolTipSign.ReshowDelay = 200;
            this.toolTipSign.ToolTipTitle = "签章信息";
            // 
            // SealMenuStrip
            // 
            resources.ApplyResources(this.SealMenuStrip, "SealMenuStrip");
            this.SealMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CheckSealBtn,
            this.toolStripSeparator1,
            this.CheckSealCertBtn});
            this.SealMenuStrip.Name = "CheckSeal";
            this.SealMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.SealMenuStrip_Opening);
            // 
            // CheckSealBtn
            // 
            resources.ApplyResources(this.CheckSealBtn, "CheckSealBtn");
            this.CheckSealBtn.Name = "CheckSealBtn";
            this.CheckSealBtn.Click += new System.EventHandler(this.CheckSealBtn_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // CheckSealCertBtn
            // 
            resources.ApplyResources(this.CheckSealCertBtn, "CheckSealCertBtn");
            this.CheckSealCertBtn.Name = "CheckSealCertBtn";
            this.CheckSealCertBtn.Click += new System.EventHandler(this.CheckSealCertBtn_Click);
            // 
            // ofDialog
            // 
            this.ofDialog.FileName = "openFileDialog1";
            // 
            // btnBookMark
            // 
            this.btnBookMark.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnBookMark, "btnBookMark");
            this.btnBookMark.Name = "btnBookMark";
            this.btnBookMark.Tag = "显示/隐藏目录";
            this.btnBookMark.Click += new System.EventHandler(this.btnBookMark_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // _bookmarks
            // 
            resources.ApplyResources(this._bookmarks, "_bookmarks");
            this._bookmarks.Name = "_bookmarks";
            this._bookmarks.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this._bookmarks_AfterSelect);
            // 
            // _renderer
            // 
            this._renderer.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            resources.ApplyResources(this._renderer, "_renderer");
            this._renderer.IsSigning = false;
            this._renderer.Name = "_renderer";
            this._renderer.Page = 0;
            this._renderer.Rotation = PdfiumViewer.PdfRotation.Rotate0;
            this._renderer.ZoomMode = PdfiumViewer.PdfViewerZoomMode.FitHeight;
            this._renderer.ZoomChanged += new System.EventHandler(this._renderer_ZoomChanged);
            this._renderer.DoubleClick += new System.EventHandler(this._renderer_DoubleClick);
            this._renderer.MouseClick += new System.Windows.Forms.MouseEventHandler(this._renderer_MouseClick);
            this._renderer.MouseDown += new System.Windows.Forms.MouseEventHandler(this._renderer_MouseDown);
            this._renderer.MouseMove += new System.Windows.Forms.MouseEventHandler(this._renderer_MouseMove);
            // 
            // SignControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._container);
            this.Controls.Add(this._toolStrip);
            this.Controls.Add(this._menuStrip);
            this.Name = "SignControl";
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this._container.Panel1.ResumeLayout(false);
            this._container.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._container)).EndInit();
            this._container.ResumeLayout(false);
            this._containnerContent.Panel1.ResumeLayout(false);
            this._containnerContent.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._containnerContent)).EndInit();
            this._containnerContent.ResumeLayout(false);
            this._menuStrip.ResumeLayout(false);
            this._menuStrip.PerformLayout();
            this.SealMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
