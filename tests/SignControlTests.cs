/*
 * Runs SignControl inside the form that SignHost.Program.CreateHost builds and turns the message
 * loop by hand with Pump. The control's private items, handlers and statics are reached through
 * reflection by field name. A modal window blocks the click that opens it, so each answer is
 * queued before that click, and a 50 ms timer started in Open hands each new window its answer.
 * The text of every message box lands in messages, which most tests then check. WritePdf builds
 * the test PDFs byte by byte, and results are read from the control's PDF bytes with the SDK's
 * VerifyPDF and PDFHelper.VerifyPdfAnnot, and from the server's private lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AYYESignSDK;
using iTextSharp.Prinera.Common;
using Newtonsoft.Json.Linq;
using PdfiumViewer;
using Xunit;
using Timer = System.Windows.Forms.Timer;

// The jobs of SignControl as SignHost joins it: the host form is shown, the control's buttons, menus and mouse handlers
// are driven, and the modal windows they open are answered from a timer (message boxes: first button, text kept).
[Collection("env")]
public class SignControlTests : IDisposable
{
    /// <summary>
    /// Every binding combination, so one lookup finds private, protected, public and static members
    /// alike.
    /// </summary>
    private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    private readonly TestEnv env;
    private readonly string dir = Path.Combine(Path.GetTempPath(), "sc-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Besides message box texts, Answer adds notes for windows that had no queued answer or were
    /// left open, so an empty list also means that no dialog went wrong.
    /// </summary>
    private readonly List<string> messages = new List<string>();
    /// <summary>
    /// Consumed first in, first out, one per new modal window that is not a message box, so answers
    /// must be queued in the order those windows open.
    /// </summary>
    private readonly Queue<Action<Form>> answers = new Queue<Action<Form>>();
    /// <summary>
    /// Keeps a window that stays open over several ticks from being answered twice.
    /// </summary>
    private readonly HashSet<Form> seen = new HashSet<Form>();
    private Timer timer;
    private Form host;
    private SignControl control;

    public SignControlTests(TestEnv env)
    {
        this.env = env;
        Directory.CreateDirectory(dir);
    }

    // The verification a job started in the background ends before the next job (its result is the control's static).
    private static bool Verifying
    {
        // A static field, so it is read with a null target.
        get { return (bool)typeof(SignControl).GetField("_isVerifying", Any).GetValue(null); }
    }

    public void Dispose()
    {
        // A verification still running after Pump's limit fails the test here, before the timer,
        // host and folder are torn down.
        Pump(() => !Verifying);
        timer?.Dispose();
        host?.Dispose();
        Directory.Delete(dir, true);
    }

    [Fact]
    public void OpenDialogOpensAndVerifiesInBackground()
    {
        // Two distinct files, so that the second one, once opened, can be told apart from the
        // first by its bytes.
        string first = WritePdf(), second = WritePdf();
        Open(first, "KeySN=KS1002");
        Sign(0, 300, 400, ("txtPassWord", "222222"), ("btnOK", null));
        Pump(() => !Verifying);
        // The result object is kept so that the moment the second file's verification replaces it
        // can be spotted by reference.
        object verified = Field(control, "_verifyResult");
        answers.Enqueue(PickFile(second));
        Click("mnOpen");
        Assert.Equal(3, control.Document.PageCount);
        Assert.True(control.Renderer.Visible && Item<ToolStripItem>("btnSign").Enabled);
        Assert.Equal("1", Item<ToolStripTextBox>("txtPageNum").Text);
        Pump(() => !Verifying && Field(control, "_verifyResult") != verified);
        Assert.Empty(messages);

        // Undo after the first signing of a file opened here, or by OpenFile after another file, gives back that file.
        Sign(0, 300, 400, ("txtPassWord", "222222"), ("btnOK", null));
        Click("btnRedo");
        Assert.Equal(File.ReadAllBytes(second), Pdf());
        IPdfDocument shown = control.Document;
        Assert.True(control.OpenFile(first, ""));
        Assert.Null(shown.GetInformation());
        Sign(0, 300, 400, ("txtPassWord", "222222"), ("btnOK", null));
        Click("btnRedo");
        Click("btnRedo");
        Assert.Equal(File.ReadAllBytes(first), Pdf());
        // Each btnRedo click raises one confirmation box, so the three clicks above leave exactly
        // three messages, and no other box appeared.
        Assert.Equal(3, messages.Count);
    }

    [Fact]
    public void OpenFileTakesThePassword()
    {
        string file = WritePdf("secret");
        Open(WritePdf());
        Assert.False(control.OpenFile(file, "wrong"));
        // The file stays open for reading with only read sharing, so OpenFile must succeed without
        // asking for write access.
        using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
            Assert.True(control.OpenFile(file, "secret"));
        Assert.Equal(3, control.Document.PageCount);
        // The control keeps the encrypted file's bytes unchanged.
        Assert.Equal(File.ReadAllBytes(file), Pdf());
    }

    [Fact]
    public void OpenFileFromUrlAfterUpload()
    {
        string file = WritePdf();
        Open(WritePdf());
        string folder = PDFAPIHelper.UploadFile(env.ServerUrl + "/eseal/upload", file, "doc.pdf", "");
        Assert.True(control.OpenFileFromUrl(env.ServerUrl + "/files/" + folder + "/doc.pdf"));
        Assert.Equal(File.ReadAllBytes(file), Pdf());
        Assert.Equal(3, control.Document.PageCount);
        // The same upload route with text that is not a PDF makes OpenFileFromUrl return false
        // rather than throw.
        File.WriteAllText(file, "not a PDF");
        folder = PDFAPIHelper.UploadFile(env.ServerUrl + "/eseal/upload", file, "bad.pdf", "");
        Assert.False(control.OpenFileFromUrl(env.ServerUrl + "/files/" + folder + "/bad.pdf"));
    }

    /// <summary>
    /// RTF text under a .doc name and an HTML table under an .xls name; conversion must still give
    /// a PDF in which the word can be found, with exactly one message box, the complex-format
    /// notice.
    /// </summary>
    [Theory]
    [InlineData("btnImportWord", "w.doc", @"{\rtf1\ansi{\fonttbl{\f0 Helvetica;}}\f0 Wordimport\par}", "Wordimport")]
    [InlineData("mnExcel", "e.xls", "<table><tr><td>Excelimport</td><td>42</td></tr></table>", "Excelimport")]
    public void ImportConvertsOfficeFile(string item, string name, string content, string word)
    {
        string file = Path.Combine(dir, name);
        File.WriteAllText(file, content);
        Open(null);
        answers.Enqueue(PickFile(file));
        Click(item);
        Assert.StartsWith("文件中复杂格式", Assert.Single(messages));
        Assert.StartsWith("%PDF", Encoding.ASCII.GetString(Pdf(), 0, 4));
        Assert.True(new PdfSearchManager(control.Renderer).Search(word));
        Assert.True(Item<ToolStripItem>("btnSign").Enabled);
    }

    [Fact]
    public void SaveWritesTheShownPdf()
    {
        Open(WritePdf());
        // second is a bare file name, the form Save accepts.
        string first = Path.Combine(dir, "menu.pdf"), second = "call-" + Guid.NewGuid().ToString("N") + ".pdf";
        answers.Enqueue(PickFile(first));
        Click("mnSave");
        Assert.Equal(Pdf(), File.ReadAllBytes(first));
        // Save, which a page's script calls, writes only inside the control's folder.
        Assert.True(control.Save(second));
        // Save places the file in the control's _tempFolder, joined with '/'.
        Assert.Equal(Pdf(), File.ReadAllBytes(Field(control, "_tempFolder") + "/" + second));
        File.Delete(Field(control, "_tempFolder") + "/" + second);
        // A missing subfolder, an absolute path elsewhere and a parent-relative path are each
        // refused with the save-failed text, counted below.
        Assert.False(control.Save("missing/x.pdf"));
        Assert.False(control.Save(Path.Combine(dir, "call.pdf")));
        Assert.False(control.Save("../call.pdf"));
        Assert.False(File.Exists(Path.Combine(dir, "call.pdf")));
        Assert.Equal(3, messages.Count(m => m == PdfiumViewer.Properties.Resources.SaveAsFailedText));
    }

    [Fact]
    public void ZoomAndPageNavigation()
    {
        Open(WritePdf());
        var zoom = Item<ToolStripTextBox>("txtZoom");
        var page = Item<ToolStripTextBox>("txtPageNum");
        // Zooming in from 100% gives 120%, and zooming out returns to 100%.
        Click("_zoomInButton");
        Assert.Equal("120%", zoom.Text);
        Click("mnZoomout");
        Assert.Equal("100%", zoom.Text);
        // Each pair is a button and the 0-based page it must land on, starting from page 0: last
        // gives 2, previous 1, first 0, next 1; the page box shows the page 1-based.
        foreach (var (item, index) in new[] { ("btnLast", 2), ("btnPrevious", 1), ("btnFirst", 0), ("mnNext", 1) })
        {
            Click(item);
            Assert.Equal(index, control.Renderer.Page);
            Assert.Equal((index + 1).ToString(), page.Text);
        }
        // Page 9 of a 3-page file is refused with a single message; the private KeyDown handler is
        // called directly with Enter.
        page.Text = "9";
        Call("txtPageNum_KeyDown", page, new KeyEventArgs(Keys.Enter));
        Assert.Equal("输入页码有误！", Assert.Single(messages));
        page.Text = "3";
        Call("txtPageNum_KeyDown", page, new KeyEventArgs(Keys.Enter));
        Assert.Equal(2, control.Renderer.Page);
    }

    [Fact]
    public void RotateTurnsSigningOff()
    {
        Open(WritePdf(), "KeySN=KS1002");
        answers.Enqueue(Dialog(("txtPassWord", "222222"), ("btnOK", null)));
        Click("btnSign");
        Assert.True(control.Renderer.IsSigning);
        // Rotation ends the signing started above without a seal, and turning back left to no
        // rotation enables signing again.
        Click("btnRotateRight");
        Assert.Equal(PdfRotation.Rotate90, control.Renderer.Rotation);
        Assert.False(Item<ToolStripItem>("btnSign").Enabled || Item<ToolStripItem>("btnStop").Enabled || control.Renderer.IsSigning);
        Mouse("OnMouseClick", MouseButtons.Left, 0, 300, 400);
        Assert.Empty(Signatures());
        Click("mnLeftRotate");
        Assert.True(Item<ToolStripItem>("btnSign").Enabled);
    }

    [Fact]
    public void BookmarksPaneFollowsOutline()
    {
        Open(WritePdf());
        // The pane and tree come from the outline that WritePdf writes: three entries, each
        // pointing at its own page.
        var pane = Item<SplitContainer>("_container");
        var tree = Item<TreeView>("_bookmarks");
        Assert.False(pane.Panel1Collapsed);
        Assert.Equal(new[] { "Chapter 1", "Chapter 2", "Chapter 3" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
        tree.SelectedNode = tree.Nodes[2];
        Assert.Equal(2, control.Renderer.Page);
        Click("btnBookMark");
        Assert.True(pane.Panel1Collapsed);
        Click("mnBookMarks");
        Assert.False(pane.Panel1Collapsed);
    }

    [Fact]
    public void InfoAndVersionBoxes()
    {
        Open(WritePdf());
        // The info box comes first in messages and the version box second; the title and author
        // come from WritePdf's Info object.
        Click("btnInfo");
        Click("控件版本ToolStripMenuItem");
        Assert.Contains("标题：Test Contract", messages[0]);
        Assert.Contains("作者：Tester", messages[0]);
        Assert.Contains("版本：" + control.ProductVersion, messages[1]);
    }

    [Fact]
    public void SearchBoxAndSearchWindowMarkMatches()
    {
        Open(WritePdf());
        // gamma is written only on page 3 (index 2), beta only on page 2, and delta nowhere, which
        // gives the not-found message.
        Item<ToolStripTextBox>("txtSearch").Text = "gamma";
        Click("btnSearch");
        Assert.Contains(control.Renderer.Markers, m => m.Page == 2);
        Item<ToolStripTextBox>("txtSearch").Text = "delta";
        Click("btnSearch");
        Assert.Equal("未发现符合条件的内容。", Assert.Single(messages));
        Click("mnContent");
        // The search window is not modal, so the timer leaves it alone, and it is driven and
        // closed here directly.
        Form search = Application.OpenForms.OfType<SearchForm>().Last();
        search.Controls.OfType<TextBox>().Single().Text = "beta";
        search.Controls.OfType<Button>().Single().PerformClick();
        Assert.Contains(control.Renderer.Markers, m => m.Page == 1);
        search.Close();
    }

    [Fact]
    public void PrintRendersEveryPageToTheChosenPrinter()
    {
        Open(WritePdf());
        // The print dialog is expected to preselect the control's DefaultPrinter.
        control.DefaultPrinter = "PDF";
        var preview = new PreviewPrintController();
        string printer = null;
        answers.Enqueue(form =>
        {
            // The modal form's owner field holds the PrintDialog; the preview controller set here
            // renders the pages to images instead of sending them to a printer.
            var dialog = (PrintDialog)Field(form, "owner");
            printer = dialog.Document.PrinterSettings.PrinterName;
            dialog.Document.PrintController = preview;
            ((Button)Field(dialog, "accept_button")).PerformClick();
        });
        Click("_printButton");
        Assert.Equal("PDF", printer);
        PreviewPageInfo[] pages = preview.GetPreviewPageInfo();
        Assert.Equal(3, pages.Length);
        var image = (Bitmap)pages[0].Image;
        // Page 1's text is drawn at y 760 of an 842 pt page, about 82 pt from the top, so a dark
        // pixel must appear within the top quarter of the image.
        Assert.Contains(Enumerable.Range(0, image.Height / 4), y => Enumerable.Range(0, image.Width).Any(x => image.GetPixel(x, y).R < 128));

        // A printer that fails is told, not passed over.
        answers.Enqueue(form =>
        {
            var dialog = (PrintDialog)Field(form, "owner");
            // A controller that throws when printing starts must produce exactly one message box.
            dialog.Document.PrintController = new UnavailablePrinter();
            ((Button)Field(dialog, "accept_button")).PerformClick();
        });
        Click("_printButton");
        Assert.Single(messages);
    }

    /// <summary>
    /// Fails at the start of every print job with the document's printer settings, as an
    /// unavailable printer would.
    /// </summary>
    private class UnavailablePrinter : StandardPrintController
    {
        public override void OnStartPrint(PrintDocument document, PrintEventArgs e)
        {
            throw new InvalidPrinterException(document.PrinterSettings);
        }
    }

    /// <summary>
    /// mode names the frmSign check box, box and text name the field it needs, and pages lists the
    /// 1-based pages expected to carry a seal at (x, y); chkQF is probed at x 590, near the right
    /// edge of a 595 pt page, and chkKey near SEALHERE at (300, 500), which gives one signature for
    /// each of pages 1 and 3.
    /// </summary>
    [Theory]
    [InlineData("chkSingle", null, null, "2", 300, 400)]
    [InlineData("chkMulSign", "txtchkMulSignPages", "1-3", "1,2,3", 300, 400)]
    [InlineData("chkCustome", "txtCustomeNumber", "1,3", "1,3", 300, 400)]
    [InlineData("chkQF", null, null, "1,2,3", 590, 400)]
    [InlineData("chkKey", "txtKey", "SEALHERE", "1,3", 330, 505)]
    public void CloudSignWithAdminAccountInEachMode(string mode, string box, string text, string pages, float x, float y)
    {
        Open(WritePdf(), "AdminAccount=" + TestEnv.AdminPhone);
        var steps = new List<(string, string)> { ("btnRight", null), (mode, null) };
        if (box != null)
            steps.Add((box, text));
        // The click goes to page index 1 at (300, 400).
        Sign(1, 300, 400, steps.Concat(new[] { ("txtPassWord", "222222"), ("btnOK", (string)null) }).ToArray());
        Assert.Empty(messages);
        List<PDFSignetInfo> signatures = Signatures();
        Assert.Equal(mode == "chkKey" ? 2 : 1, signatures.Count);
        Assert.All(signatures, s => Assert.Contains("广州测试集团有限公司", s.SubjectDN));
        for (int page = 1; page <= 3; page++)
            Assert.Equal(pages.Contains(page.ToString()), SealAt(page, x, y));
        // Without chkContinue, signing mode ends after the one click.
        Assert.False(Item<ToolStripItem>("btnStop").Enabled);
    }

    // A page range that is not "A-B" with 1 <= A <= B <= pages is refused, and Cancel then signs nothing.
    [Fact]
    public void PageRangeMistakesKeepTheDialogOpen()
    {
        Open(WritePdf(), "KeySN=KS1002");
        var steps = new List<(string, string)> { ("txtPassWord", "222222") };
        // Each range fails a different check, matching the three messages in order: 1-3-x has a
        // third part, 0-2 starts below 1, and 3-1 ends before its start.
        foreach (string range in new[] { "1-3-x", "0-2", "3-1" })
            steps.AddRange(new[] { ("chkMulSign", null), ("txtchkMulSignPages", range), ("btnOK", (string)null) });
        steps.Add(("btnCancel", null));
        answers.Enqueue(Dialog(steps.ToArray()));
        Click("btnSign");
        // Messages are compared only up to their first full-width comma.
        Assert.Equal(new[] { "设置失败", "设置开始页范围有误", "设置终止页范围有误" }.Select(m => "多页连续签章" + m), messages.Select(m => m.Split('，')[0]));
        Assert.False(Item<ToolStripItem>("btnStop").Enabled || control.Renderer.IsSigning);
    }

    [Fact]
    public void CloudSignWithKeySNRefusesWrongPasswordAndCountsTheSeal()
    {
        Open(WritePdf(), "KeySN=KS1001");
        // The seal's remaining count and its number of sign logs are read from the server before
        // signing.
        int count = (int)SealData("KS1001")["TimesCount"], logs = SignLogs("KS1001");
        // The wrong password's message box opens inside this dialog step's click; the timer
        // answers it during that modal loop, and the remaining steps then type the right password.
        Sign(0, 200, 300, ("txtPassWord", "000000"), ("btnOK", null), ("txtPassWord", "111111"), ("btnOK", null));
        Assert.Equal("签章密码错误，请重新输入！", Assert.Single(messages));
        Assert.Contains("深圳测试科技有限公司", Assert.Single(Signatures()).SubjectDN);
        Assert.True(SealAt(1, 200, 300));
        // One successful signing takes one count from the seal and adds one log.
        Assert.Equal(count - 1, (int)SealData("KS1001")["TimesCount"]);
        Assert.Equal(logs + 1, SignLogs("KS1001"));
    }

    [Fact]
    public void UKeySignWithSealImagesFromTheKey()
    {
        Open(WritePdf(), "IsKeySign=true");
        // btnKey switches the dialog to the UKey, whose PIN TestEnv provides; the click at page
        // index 2 puts the seal on page 3.
        Sign(2, 300, 300, ("btnKey", null), ("txtPassWord", TestEnv.KeyPin), ("btnOK", null));
        Assert.Empty(messages);
        Assert.Contains("CN=Test Seal", Assert.Single(Signatures()).SubjectDN);
        Assert.True(SealAt(3, 300, 300));
    }

    [Fact]
    public void UKeySignWithSealImagesFromTheServer()
    {
        Open(WritePdf(), "IsUseKeySign=true");
        Sign(0, 300, 300, ("txtPassWord", "000000"), ("btnOK", null), ("txtPassWord", TestEnv.KeyPin), ("btnOK", null));
        // A wrong PIN gives exactly one message before the second attempt succeeds.
        Assert.StartsWith("签证密码错误", Assert.Single(messages));
        Assert.Contains("CN=Test Seal", Assert.Single(Signatures()).SubjectDN);
        Assert.True(SealAt(1, 350, 350)); // the server's seal image is 40 mm (113 pt) wide
    }

    [Fact]
    public void ContinuousSigningStopsAndUndoes()
    {
        Open(WritePdf(), "KeySN=KS1002");
        Sign(0, 300, 400, ("chkContinue", null), ("txtPassWord", "222222"), ("btnOK", null));
        // With chkContinue, a second click on page index 1 signs again, while after btnStop a
        // click on page index 2 signs nothing.
        Mouse("OnMouseClick", MouseButtons.Left, 1, 300, 400);
        Click("btnStop");
        Mouse("OnMouseClick", MouseButtons.Left, 2, 300, 400);
        Assert.Equal(new[] { 1, 2 }, Signatures().Select(s => s.SignPage).OrderBy(p => p));
        Click("btnRedo");
        // Undo asks for confirmation and removes only the most recent signature, the one on page
        // 2.
        Assert.Equal("您确定要撤销签章操作吗？", Assert.Single(messages));
        Assert.Equal(1, Assert.Single(Signatures()).SignPage);
        Assert.True(SealAt(1, 300, 400));
        Assert.False(SealAt(2, 300, 400));
    }

    [Fact]
    public void VerifyListsSignaturesAndJumpsToTheirPage()
    {
        Open(WritePdf(), "KeySN=KS1002");
        Sign(1, 300, 400, ("txtPassWord", "222222"), ("btnOK", null));
        Click("btnVerify");
        Assert.Empty(messages);
        var list = Item<ListView>("lvVerify");
        ListViewItem item = list.Items.Cast<ListViewItem>().Single();
        // ImageIndex 0 marks a verified signature; the tampered file below gets 1.
        Assert.Equal(0, item.ImageIndex);
        // Moving to page 0 first shows that selecting the item is what jumps to the signature's
        // page, index 1.
        control.Renderer.Page = 0;
        item.Selected = true;
        Assert.Equal(1, control.Renderer.Page);
        // Double-clicking the entry ends in the same X509Certificate2 window as CheckSealCertBtn
        // below.
        Assert.Contains("X509Certificate2", Record.Exception(() => Call("lvVerify_DoubleClick", list, EventArgs.Empty)).StackTrace);
        Mouse("OnMouseMove", MouseButtons.None, 1, 300, 400);
        // Hovering over a seal swaps in the control's own verify cursor.
        Assert.Same(Field(control, "_verifyCursor"), control.Renderer.Cursor);
        Assert.NotNull(control.Renderer.Cursor);

        // The same file with its signed text changed: listed as tampered.
        string tampered = Path.Combine(dir, "tampered.pdf");
        // Code page 28591 maps each byte to one char and back, and "bets" has as many letters as
        // "beta", so only signed bytes change while every offset stays valid.
        File.WriteAllBytes(tampered, Encoding.GetEncoding(28591).GetBytes(Encoding.GetEncoding(28591).GetString(Pdf()).Replace("Page 2 beta", "Page 2 bets")));
        Assert.True(control.OpenFile(tampered, ""));
        Click("mnOfflineVerify");
        Assert.Equal(1, list.Items.Cast<ListViewItem>().Single().ImageIndex);

        // A signer's name without a CN part is listed whole.
        string token = Path.Combine(dir, "token"), signed = Path.Combine(dir, "nocn.pdf");
        // A soft token whose certificate subject has no CN; UKEY_DIR points at it for this one
        // signing and is reset in finally to the fixture's folder.
        UKey.SoftToken.Create(token, TestEnv.KeySerial, TestEnv.KeyPin, "O=No Name Corp");
        Environment.SetEnvironmentVariable("UKEY_DIR", token);
        try
        {
            // XSignService signs the base64 PDF with the token at (50, 60) on page 1 and returns
            // the result base64-encoded in pdf.
            var request = new JObject { { "pdf", Convert.ToBase64String(File.ReadAllBytes(WritePdf())) }, { "pin", TestEnv.KeyPin }, { "page", 1 }, { "x", 50 }, { "y", 60 } };
            File.WriteAllBytes(signed, Convert.FromBase64String((string)JObject.Parse(new XSignService.SignApi().Handle(request.ToString()))["pdf"]));
        }
        finally
        {
            Environment.SetEnvironmentVariable("UKEY_DIR", env.UKeyDir);
        }
        Assert.True(control.OpenFile(signed, ""));
        Click("btnVerify");
        Assert.Equal("O=No Name Corp", list.Items.Cast<ListViewItem>().Single().Text);
    }

    [Fact]
    public void SealMenuShowsSealInfoAndCertificate()
    {
        Open(WritePdf(), "KeySN=KS1002");
        Sign(1, 300, 400, ("txtPassWord", "222222"), ("btnOK", null));
        // A right-click over the seal sets SealMenuStrip as the renderer's menu; one at (100,
        // 100), away from any seal, clears it below.
        Mouse("OnMouseMove", MouseButtons.None, 1, 300, 400);
        Mouse("OnMouseDown", MouseButtons.Right, 1, 300, 400);
        Assert.Same(Item<ContextMenuStrip>("SealMenuStrip"), control.Renderer.ContextMenuStrip);
        string info = null;
        answers.Enqueue(form =>
        {
            // The seal info window's labels are joined, so the company and the verification result
            // can be checked.
            info = string.Join("\n", form.Controls.OfType<Label>().Select(l => l.Text));
            form.Close();
        });
        Click("CheckSealBtn");
        Assert.Contains("广州测试集团有限公司", info);
        Assert.Contains("验证结果：通过", info);
        // The certificate menu stops at Windows' certificate window (Mono has none) with the certificate of the seal under the cursor.
        Assert.Contains("X509Certificate2", Record.Exception(() => Click("CheckSealCertBtn")).StackTrace);
        Assert.Empty(messages);
        // lblX and lblY show the PDF coordinates of the last mouse position, so parsing them back
        // finds the seal the menu acted on.
        var seal = PDFHelper.VerifyPdfAnnot(new MemoryTributary(Pdf()), control.Renderer.Page + 1, float.Parse(Item<ToolStripLabel>("lblX").Text), float.Parse(Item<ToolStripLabel>("lblY").Text));
        Assert.Contains("广州测试集团有限公司", seal.Cert.SubjectDN.ToString());
        Mouse("OnMouseDown", MouseButtons.Right, 1, 100, 100);
        Assert.Null(control.Renderer.ContextMenuStrip);
    }

    [Fact]
    public void EnableToolBardItemsSetsTheItems()
    {
        Open(WritePdf());
        var items = new[] { Item<ToolStripItem>("btnSign"), Item<ToolStripItem>("btnVerify") };
        // Mode 1 disables the named items and 0 enables them; 2 hides them and 3 shows them; the
        // names are split on ';'.
        control.EnableToolBardItems("btnSign;btnVerify", 1);
        Assert.All(items, i => Assert.False(i.Enabled));
        control.EnableToolBardItems("btnSign;btnVerify", 0);
        Assert.All(items, i => Assert.True(i.Enabled));
        control.EnableToolBardItems("btnSign;btnVerify", 2);
        Assert.All(items, i => Assert.False(i.Available));
        control.EnableToolBardItems("btnSign;btnVerify", 3);
        Assert.All(items, i => Assert.True(i.Available));
    }

    // What COM registration left under the class key (the Control key, InprocServer32's CodeBase) goes at unregistering.
    [Fact]
    public void UnregisterClassRemovesControlAndCodeBase()
    {
        // A fresh CLSID key under HKEY_CLASSES_ROOT, so nothing already registered is touched; it
        // is deleted at the end.
        string key = @"CLSID\{" + Guid.NewGuid() + "}";
        using (Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(key))
        {
            k.CreateSubKey("Control").Close();
            k.CreateSubKey("InprocServer32").SetValue("CodeBase", "file:///SignControl.dll");
        }
        // UnregisterClass takes the full key path, root name included.
        SignControl.UnregisterClass(@"HKEY_CLASSES_ROOT\" + key);
        using (Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(key))
        {
            Assert.Null(k.OpenSubKey("Control"));
            // The InprocServer32 key itself stays; only its CodeBase value goes.
            Assert.Null(k.OpenSubKey("InprocServer32").GetValue("CodeBase"));
        }
        Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree(key);
    }

    [Fact]
    public void CloseFileLeavesOnlyOpening()
    {
        Open(WritePdf());
        Click("mnClose");
        Assert.False(control.Renderer.Visible);
        Assert.True(Item<Panel>("pnMask").Visible);
        Assert.True(Item<ToolStripItem>("_openButton").Enabled);
        Assert.False(Item<ToolStripItem>("btnSign").Enabled || Item<ToolStripItem>("mnSave").Enabled);
    }

    // --- the host and its driving ---

    private void Open(string file, params string[] args)
    {
        // The key-sign options are appended after the test's own arguments, and the file path, if
        // any, goes last.
        var all = args.Concat(new[] { "IsKeySign=false", "IsUseKeySign=false" });
        host = SignHost.Program.CreateHost((file == null ? all : all.Concat(new[] { file })).ToArray());
        control = (SignControl)host.Controls[0];
        // Checks for new windows every 50 ms; the timer starts before Show, so dialogs opened
        // while loading are answered too.
        timer = new Timer { Interval = 50 };
        timer.Tick += Answer;
        timer.Start();
        host.Show();
        // With a file, waits until the control has loaded a document; without one, returns at
        // once.
        Pump(() => file == null || control.Document != null);
    }

    // Answers each new modal window once: a message box by its first button (its text kept), any other by the next answer
    // (closed if the answer left it open, so that a broken job fails rather than waits).
    private void Answer(object sender, EventArgs e)
    {
        foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
        {
            if (!form.Visible || !form.Modal || !seen.Add(form))
                continue;
            if (form.GetType().Name == "MessageBoxForm")
            {
                messages.Add((string)Field(form, "msgbox_text"));
                // The click is posted to the box's own message loop with BeginInvoke rather than
                // run inside the timer tick.
                form.BeginInvoke((Action)(() => ((Button[])Field(form, "buttons"))[0].PerformClick()));
            }
            else
            {
                // With no queued answer, the window is only recorded as unexpected, and the check
                // below then closes it.
                Action<Form> answer = answers.Count > 0 ? answers.Dequeue() : f => messages.Add("unexpected " + f.Text);
                form.BeginInvoke((Action)(() =>
                {
                    answer(form);
                    // A window still visible with no DialogResult means the answer did not end it;
                    // closing it lets the blocked click return.
                    if (form.Visible && form.DialogResult == DialogResult.None)
                    {
                        messages.Add("left open: " + form.Text);
                        form.Close();
                    }
                }));
            }
        }
    }

    private static void Pump(Func<bool> done)
    {
        // At most 600 rounds with a 20 ms sleep, about 12 s plus event handling, before the final
        // check fails with "timed out".
        for (int i = 0; i < 600 && !done(); i++)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
        Assert.True(done(), "timed out");
    }

    // Fills text boxes (value given), ticks check boxes and clicks buttons (value null) of a dialog, in order.
    private static Action<Form> Dialog(params (string name, string value)[] steps)
    {
        return form =>
        {
            foreach (var (name, value) in steps)
            {
                // Searches nested controls too and takes the first match; a missing name throws.
                Control c = form.Controls.Find(name, true)[0];
                if (value != null)
                    c.Text = value;
                else if (c is CheckBox box)
                    box.Checked = true;
                else
                    ((Button)c).PerformClick();
            }
        };
    }

    // Answers an open or save file dialog with the path.
    private static Action<Form> PickFile(string path)
    {
        return form =>
        {
            // The form's owner field holds the file dialog; its name box and open or save button
            // are used as a user would use them.
            object dialog = Field(form, "owner");
            ((ComboBox)Field(dialog, "fileNameComboBox")).Text = path;
            ((Button)Field(dialog, "openSaveButton")).PerformClick();
        };
    }

    // Starts signing through frmSign (answered by the steps) and clicks at the PDF point of the 0-based page.
    private void Sign(int page, float x, float y, params (string, string)[] steps)
    {
        answers.Enqueue(Dialog(steps));
        Click("btnSign");
        // btnStop being enabled shows that signing mode began; otherwise the collected messages
        // explain why.
        Assert.True(Item<ToolStripItem>("btnStop").Enabled, string.Join("; ", messages));
        Mouse("OnMouseClick", MouseButtons.Left, page, x, y);
    }

    private void Mouse(string what, MouseButtons button, int page, float x, float y)
    {
        // The page is shown first, then the PDF point is turned into control pixels for that page.
        control.Renderer.Page = page;
        Point p = control.Renderer.PointFromPdf(new PdfPoint(page, new PointF(x, y)));
        // Control's protected mouse handler is invoked on the renderer as if the mouse had acted
        // there.
        Invoke(control.Renderer, typeof(Control).GetMethod(what, Any), new MouseEventArgs(button, 1, p.X, p.Y, 0));
    }

    private void Click(string item)
    {
        Item<ToolStripItem>(item).PerformClick();
    }

    private T Item<T>(string name)
    {
        return (T)Field(control, name);
    }

    private object Call(string method, params object[] args)
    {
        return Invoke(control, typeof(SignControl).GetMethod(method, Any), args);
    }

    private static object Invoke(object target, MethodInfo method, params object[] args)
    {
        try
        {
            return method.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            // The inner exception is rethrown with its own stack trace, which tests inspect for
            // X509Certificate2.
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            throw;
        }
    }

    private static object Field(object o, string name)
    {
        // Walks up the base types, since a private field declared in a base class is not found on
        // the derived type.
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, Any);
            if (f != null)
                return f.GetValue(o);
        }
        throw new MissingFieldException(name);
    }

    // --- checks on the control's PDF ---

    // The server stand-in's record of a seal.
    private JObject SealData(string keySn)
    {
        return ((List<JObject>)Field(env.Server, "_seals")).Single(s => (string)s["KeySn"] == keySn);
    }

    private int SignLogs(string keySn)
    {
        // Counts the server's sign log entries for one seal.
        return ((List<JObject>)Field(env.Server, "_signLogs")).Count(l => (string)l["KeySn"] == keySn);
    }

    private byte[] Pdf()
    {
        // The control's current PDF bytes, including any signatures made so far.
        return control.ms_PDF_souce.ToArray();
    }

    // Every signature of the PDF, each checked to verify.
    private List<PDFSignetInfo> Signatures()
    {
        VerifyPDFResult result = new AYYESignSDKAPI().VerifyPDF(new MemoryTributary(Pdf()));
        // Any signature that fails to verify fails the calling test here.
        Assert.All(result.PDFSignetInfos, s => Assert.True(s.isVerify));
        return result.PDFSignetInfos;
    }

    // Whether a seal annotation covers the PDF point of the 1-based page.
    private bool SealAt(int page, float x, float y)
    {
        return PDFHelper.VerifyPdfAnnot(new MemoryTributary(Pdf()), page, x, y) != null;
    }

    // --- documents ---

    private static readonly byte[] Padding = Hex("28BF4E5E4E758A4164004E56FFFA01082E2E00B6D0683E802F0CA9FE6453697A");

    // A 3-page A4 PDF: "Page N alpha|beta|gamma" at the top of each page, SEALHERE at (300, 500) on pages 1 and 3,
    // an outline entry a page and a title; with a password, RC4-encrypted (standard security handler, revision 2).
    private string WritePdf(string password = null)
    {
        // id fills both /ID entries in the trailer and, when encrypting, also goes into the key
        // derivation.
        byte[] id = Guid.NewGuid().ToByteArray(), key = null;
        string encrypt = null;
        if (password != null)
        {
            // The password is padded or cut to 32 bytes with Padding; the owner and user passwords
            // are the same here.
            byte[] padded = Encoding.ASCII.GetBytes(password).Concat(Padding).Take(32).ToArray();
            // The /O entry: the padded password encrypted with the first 5 bytes of its own MD5, a
            // 40-bit key as revision 2 uses.
            byte[] owner = Rc4(Md5(padded).Take(5).ToArray(), padded);
            // The file key: MD5 over the padded password, /O, the /P value -4 as four bytes and
            // the first ID, cut to 5 bytes.
            key = Md5(padded.Concat(owner).Concat(BitConverter.GetBytes(-4)).Concat(id).ToArray()).Take(5).ToArray();
            // Revision 2's /U is Padding encrypted with the file key; /P -4 matches the bytes
            // hashed above.
            encrypt = "<< /Filter /Standard /V 1 /R 2 /O <" + ToHex(owner) + "> /U <" + ToHex(Rc4(key, Padding)) + "> /P -4 >>";
        }
        // Per-object key: the file key plus the low 3 bytes of the object number and a 2-byte
        // generation 0, hashed and cut to 5 + 5 = 10 bytes; with no password, data passes
        // unchanged.
        Func<int, byte[], byte[]> crypt = (n, data) => key == null ? data
            : Rc4(Md5(key.Concat(BitConverter.GetBytes(n).Take(3)).Concat(new byte[2]).ToArray()).Take(10).ToArray(), data);
        // Strings are written as hex and encrypted with the key of the object that contains them.
        Func<int, string, string> text = (n, s) => "<" + ToHex(crypt(n, Encoding.ASCII.GetBytes(s))) + ">";
        string[] words = { "alpha", "beta", "gamma" };
        // Object numbers follow list position from 1: catalog 1, pages 2, font 3, outlines 4, page
        // and content pairs 5 to 10, outline entries 11 to 13, info 14, encrypt 15.
        var objects = new List<object>
        {
            "<< /Type /Catalog /Pages 2 0 R /Outlines 4 0 R >>",
            "<< /Type /Pages /Kids [5 0 R 7 0 R 9 0 R] /Count 3 >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            "<< /Type /Outlines /First 11 0 R /Last 13 0 R /Count 3 >>"
        };
        for (int i = 0; i < 3; i++)
        {
            // Page i is object 5 + 2i and its content stream is object 6 + 2i, so pages 5, 7 and 9
            // have contents 6, 8 and 10.
            objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (6 + 2 * i) + " 0 R >>");
            // Stored as bytes so that the writer emits it as an encrypted stream; SEALHERE is left
            // off page 2.
            objects.Add(Encoding.ASCII.GetBytes("BT /F1 14 Tf 72 760 Td (Page " + (i + 1) + " " + words[i] + ") Tj ET" + (i == 1 ? "" : " BT /F1 14 Tf 300 500 Td (SEALHERE) Tj ET")));
        }
        for (int i = 0; i < 3; i++)
        {
            // Entry i is object 11 + i and points at page object 5 + 2i: i = 1 gives object 12 on
            // page 7, with Prev 11 and Next 13.
            objects.Add("<< /Title " + text(11 + i, "Chapter " + (i + 1)) + " /Parent 4 0 R /Dest [" + (5 + 2 * i) + " 0 R /Fit]" + (i > 0 ? " /Prev " + (10 + i) + " 0 R" : "") + (i < 2 ? " /Next " + (12 + i) + " 0 R" : "") + " >>");
        }
        objects.Add("<< /Title " + text(14, "Test Contract") + " /Author " + text(14, "Tester") + " >>");
        // The encrypt dictionary is added as a plain string, so it is never encrypted itself.
        if (encrypt != null)
            objects.Add(encrypt);
        var pdf = new MemoryStream();
        // Writes ASCII only, so s.Length is also the byte count.
        Action<string> write = s => pdf.Write(Encoding.ASCII.GetBytes(s), 0, s.Length);
        write("%PDF-1.4\n");
        var offsets = new List<long>();
        for (int n = 1; n <= objects.Count; n++)
        {
            // Each object's start offset is recorded for the cross-reference table.
            offsets.Add(pdf.Position);
            write(n + " 0 obj\n");
            if (objects[n - 1] is byte[] content)
            {
                // /Length is the length of the written data, which RC4 leaves equal to the plain
                // length.
                byte[] data = crypt(n, content);
                write("<< /Length " + data.Length + " >>\nstream\n");
                pdf.Write(data, 0, data.Length);
                write("\nendstream");
            }
            else
                write((string)objects[n - 1]);
            write("\nendobj\n");
        }
        long xref = pdf.Position;
        // Entry 0 heads the free list; each entry is 20 bytes, its line ending in a space and a
        // newline.
        write("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
        offsets.ForEach(o => write(o.ToString("D10") + " 00000 n \n"));
        // The /Info 14 and /Encrypt 15 references rely on the object order listed above.
        write("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R /Info 14 0 R" + (encrypt != null ? " /Encrypt 15 0 R" : "") +
            " /ID [<" + ToHex(id) + "> <" + ToHex(id) + ">] >>\nstartxref\n" + xref + "\n%%EOF\n");
        string path = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".pdf");
        File.WriteAllBytes(path, pdf.ToArray());
        return path;
    }

    private static byte[] Md5(byte[] data)
    {
        using (MD5 md5 = MD5.Create())
            return md5.ComputeHash(data);
    }

    private static byte[] Rc4(byte[] key, byte[] data)
    {
        byte[] s = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray(), output = new byte[data.Length];
        // Key scheduling mixes the key, repeated as needed, into a permutation of 0 to 255.
        for (int i = 0, j = 0; i < 256; i++)
        {
            j = (j + s[i] + key[i % key.Length]) & 255;
            byte t = s[i]; s[i] = s[j]; s[j] = t;
        }
        // Each data byte is XORed with the next keystream byte, so the same call both encrypts and
        // decrypts.
        for (int k = 0, i = 0, j = 0; k < data.Length; k++)
        {
            i = (i + 1) & 255;
            j = (j + s[i]) & 255;
            byte t = s[i]; s[i] = s[j]; s[j] = t;
            output[k] = (byte)(data[k] ^ s[(s[i] + s[j]) & 255]);
        }
        return output;
    }

    private static string ToHex(byte[] data)
    {
        return BitConverter.ToString(data).Replace("-", "");
    }

    private static byte[] Hex(string hex)
    {
        // Reads two hex digits per byte; an odd final digit is dropped.
        return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
    }
}
