/*
 * Lets a user choose an electronic seal image, a page mode and a password, then hands the choices
 * back through public fields. Load picks the seal source from _isKeySign, _isUseKeySign and
 * _adminPhone, which the caller sets, together with _PageCount, _serverUrl and related fields,
 * before the form loads. Seal images are decoded into Bitmaps and fitted into the preview by
 * ShowImage, and the arrow buttons step _signetIndex through the list. The mode checkboxes behave
 * as one exclusive group that sets SignType and parses page text into _pages. OK verifies the
 * password by certificate, UKey device or server, re-checks the page settings, fills _signImage,
 * pin, _keyWord and the watermark fields, sets _canBeSign and IsSigning, and closes the form.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Security;
using PdfiumViewer;
using System.Drawing.Printing;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.Windows.Forms;
namespace PdfiumViewer
{
	public partial class frmSign : Form
	{
		/// <summary>
		/// Passed to the PDFHelper server calls in Load together with _serverUrl.
		/// </summary>
		private string ClientID = string.Empty;

		/// <summary>
		/// Copied from _PageCount in Load. The page-range checks and the QF warning read this
		/// field, not _PageCount.
		/// </summary>
		private int PageCount = 0;

		/// <summary>
		/// Written by GetMulSignPage and GetCustomSignPage through int.TryParse, whether or not
		/// validation later succeeds.
		/// </summary>
		public int endPage = 0;

		public int startPage = 0;

		/// <summary>
		/// Set by the caller before the form loads. It seeds the default page texts and PageCount.
		/// </summary>
		public int _PageCount = 0;

		/// <summary>
		/// Pages chosen by the last successful page parse. For the continuous mode it holds the two
		/// range ends; for the custom mode it holds every listed page.
		/// </summary>
		public int[] _pages;

		public bool _bAddWaterMark = false;

		public string _watermark;

		public string _imgUrl;

		public string m_password = string.Empty;

		public Guid QRCodeID;

		/// <summary>
		/// Set by the CheckedChanged handlers: 0 single, 1 custom, 2 QF, 4 keyword, 5 continuous
		/// range. btnOK_Click requires keyword text only when it is 4.
		/// </summary>
		public int SignType = 0;

		public static int _signType = 0;

		/// <summary>
		/// Set to true only when OK gets past every check. Each failure after the outputs are
		/// written resets it to false.
		/// </summary>
		public bool _canBeSign = false;

		public static int _startPage = 0;

		public static int _endPage = 0;

		public static int _startHeight = 0;

		public static bool _bWatermark = false;

		public string SerialNumber;

		public string pin;

		public static int _endIndex = 0;

		public static string _FileName;

		public iTextSharp.Prinera.Key.UKeyType ukeyType = iTextSharp.Prinera.Key.UKeyType.ACCL;

		public List<iTextSharp.Prinera.Key.UKeyType> ukeys = new List<iTextSharp.Prinera.Key.UKeyType>();

		public string _tempFolder;

		public bool IsSigning = false;

		/// <summary>
		/// The preview image that is current when OK is pressed. Its pixel size also fills
		/// _signWidth and _signHeight.
		/// </summary>
		public System.Drawing.Image _signImage;

		public string _serverUrl;

		public bool _continue = false;

		/// <summary>
		/// Index of the shown seal. It is read by Load's admin-phone branch and moved by the arrow
		/// buttons.
		/// </summary>
		public int _signetIndex = 0;

		public bool _isKeySign = false;

		public string _keysn;

		public string _adminPhone;

		public CalneVelESignetSignPDFClient.Models.API.ESignet.SignetList _signets;

		public CalneVelESignetSignPDFClient.Models.API.ESignet.SignetsItem item = null;

		public bool _isUseKeySign = false;

		public string _keyWord;

		public string _signWidth;

		public string _signHeight;

		/// <summary>
		/// These four values describe the square preview box (10,21 and 151x151, the same as in the
		/// designer) that ShowImage fits each seal into.
		/// </summary>
		private int picSign_Top = 21;

		private int picSign_Left = 10;

		private int picSign_Width = 151;

		private int picSign_Height = 151;

		/// <summary>
		/// Browsed by the arrow buttons when _isKeySign is true. Nothing in this form assigns it.
		/// </summary>
		private System.Drawing.Image[] _keyImages = null;

		private ImageList imageList_Signet;

		private ColumnHeader columnHeader1;

		private CheckBox chkSingle;

		private CheckBox chkMulSign;

		private CheckBox chkCustome;

		private CheckBox chkQF;

		private CheckBox chkWatermark;

		private TextBox txtchkMulSignPages;

		private TextBox txtCustomeNumber;

		private TextBox txtWaterMark;

		private Label lblPass;

		private TextBox txtPassWord;

		private Button btnOK;

		private Button btnCancel;

		private GroupBox groupBox1;

		private PictureBox picSign;

		private GroupBox groupBox2;

		private Button btnRight;

		private Button btnLeft;

		private Button btnKey;

		private CheckBox chkContinue;
		private TextBox txtKey;

		private CheckBox chkKey;

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// ClientID is stored before the designer code runs. Load reads it later for the server
		/// calls.
		/// </summary>
		public frmSign(string ClientID)
		{
			this.ClientID = ClientID;
			this.InitializeComponent();
		}

		/// <summary>
		/// Delegates to BandData_SignetList, whose body is empty.
		/// </summary>
		private void BandData()
		{
			this.BandData_SignetList();
		}

		private void BandData_SignetList()
		{
		}

		/// <summary>
		/// Runs once when the form loads. _isKeySign skips seal loading here. Otherwise
		/// _isUseKeySign fetches seals by serial number from the eseal endpoint, a null or empty
		/// _adminPhone fetches a single seal by key serial number, and any other phone fetches that
		/// account's seal list. btnOK stays disabled until a seal is shown.
		/// </summary>
		private void frmSign_Load(object sender, EventArgs e)
		{
			CalneVelESignetSignPDFClient.Common.LogHelper.WriteLog("_tempFolder:" + this._tempFolder);
			CalneVelESignetSignPDFClient.Common.LogHelper.WriteLog("_isKeySign:" + this._isKeySign.ToString());
			CalneVelESignetSignPDFClient.Common.LogHelper.WriteLog("_isUseKeySign:" + this._isUseKeySign.ToString());
			CalneVelESignetSignPDFClient.Common.LogHelper.WriteLog("_PageCount:" + this._PageCount.ToString());
			// Default texts cover the whole document. For example, _PageCount 12 gives "1-12" for
			// the range and "1,12" for the custom list.
			this.txtchkMulSignPages.Text = "1-" + this._PageCount.ToString();
			this.txtCustomeNumber.Text = "1," + this._PageCount.ToString();
			this.PageCount = this._PageCount;
			if (!this._isKeySign)
			{
				if (this._isUseKeySign)
				{
					// Builds the request {apiUser: {user, password, signedValue}, data: base64 of
					// the AES-encrypted SerialNumber}.
					Newtonsoft.Json.Linq.JObject request = new Newtonsoft.Json.Linq.JObject();
					Newtonsoft.Json.Linq.JObject apiUser = new Newtonsoft.Json.Linq.JObject();
					apiUser.Add("user", "api_user");
					apiUser.Add("password", "<API_PASSWORD>");
					// signedValue is an HMAC-SHA256 computed with BouncyCastle. GetMacSize gives
					// 32 bytes, so the hex string is 64 characters long.
					Org.BouncyCastle.Crypto.Macs.HMac hMac = new Org.BouncyCastle.Crypto.Macs.HMac(new Org.BouncyCastle.Crypto.Digests.Sha256Digest());
					hMac.Init(new Org.BouncyCastle.Crypto.Parameters.KeyParameter(System.Text.Encoding.UTF8.GetBytes("<API_PASSWORD>")));
					hMac.BlockUpdate(System.Text.Encoding.UTF8.GetBytes("<API_PASSWORD>"), 0, System.Text.Encoding.UTF8.GetBytes("<API_PASSWORD>").Length);
					byte[] mac = new byte[hMac.GetMacSize()];
					hMac.DoFinal(mac, 0);
					apiUser.Add("signedValue", Org.BouncyCastle.Utilities.Encoders.Hex.ToHexString(mac));
					request.Add("apiUser", apiUser);
					request.Add("data", Convert.ToBase64String(AesUtil.Encrypt(System.Text.Encoding.UTF8.GetBytes(this.SerialNumber))));
					// The reply must be JSON whose "data" member is a JSON array. Parse throws on
					// anything else, which would abort Load.
					string response = CalneVelESignetSignPDFClient.Common.HTTPInterface.HttpPost(this._serverUrl + "/eseal/getSealImgByKeysn", request.ToString());
					CalneVelESignetSignPDFClient.Common.LogHelper.WriteLog("json:" + request["data"].ToString());
					CalneVelESignetSignPDFClient.Common.LogHelper.WriteLog("ret:" + response);
					Newtonsoft.Json.Linq.JObject reply = Newtonsoft.Json.Linq.JObject.Parse(response);
					this._signets = new CalneVelESignetSignPDFClient.Models.API.ESignet.SignetList();
					this._signets.Signets = new List<CalneVelESignetSignPDFClient.Models.API.ESignet.SignetsItem>();
					// reply["data"] is turned back into text and re-parsed, so each element must
					// be a plain string value for the JValue cast below.
					Newtonsoft.Json.Linq.JArray jArray = Newtonsoft.Json.Linq.JArray.Parse(Convert.ToString(reply["data"]));
					foreach (Newtonsoft.Json.Linq.JToken token in jArray)
					{
						Newtonsoft.Json.Linq.JValue jValue = (Newtonsoft.Json.Linq.JValue)token;
						// Each element is base64 of AES-encrypted JSON carrying img (base64
						// image), sealCode, width and height.
						byte[] sealJson = AesUtil.Decrypt(Convert.FromBase64String(Convert.ToString(jValue)));
						System.Collections.Generic.Dictionary<string, object> dictionary = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, object>>(System.Text.Encoding.UTF8.GetString(sealJson));
						byte[] buffer = Convert.FromBase64String(dictionary["img"].ToString());
						CalneVelESignetSignPDFClient.Models.API.ESignet.SignetsItem signetsItem = new CalneVelESignetSignPDFClient.Models.API.ESignet.SignetsItem();
						signetsItem.ESignetID = dictionary["sealCode"].ToString();
						signetsItem.IsTimesSign = 0;
						MemoryStream stream = new MemoryStream(buffer);
						System.Drawing.Image image = System.Drawing.Image.FromStream(stream);
						Bitmap originBmp = (Bitmap)image;
						// The seal is redrawn at the size given by width and height, which
						// PicSized treats as millimetres, and stored again as PNG base64.
						signetsItem.ImpressionBase64 = Convert.ToBase64String(this.PicSized(originBmp, int.Parse(dictionary["width"].ToString()), int.Parse(dictionary["height"].ToString())));
						this._signets.Signets.Add(signetsItem);
						stream.Dispose();
						image.Dispose();
					}
					// With more than one seal, only the right arrow starts enabled because the
					// list opens at index 0.
					if (this._signets.Signets.Count > 1)
					{
						this.btnLeft.Enabled = false;
						this.btnRight.Enabled = true;
					}
				    // An empty data array leaves Signets empty: nothing is shown and OK stays disabled.
				    // The first seal is shown here regardless of _signetIndex.
				    if (this._signets.Signets.Count > 0)
				    {
				        // Copying into a new Bitmap detaches the image from the stream. A GDI+
				        // image made by Image.FromStream needs its stream open, so closing the
				        // stream right after is only possible because of this copy.
				        MemoryStream stream2 = new MemoryStream(Convert.FromBase64String(this._signets.Signets[0].ImpressionBase64));
				        System.Drawing.Image img = new Bitmap(System.Drawing.Image.FromStream(stream2));
				        stream2.Close();
				        stream2.Dispose();
				        this.ShowImage(img);
				        this.btnOK.Enabled = true;
				    }
				}
				else
				{
					if (string.IsNullOrEmpty(this._adminPhone))
					{
					    // If the server returns no Data, item stays null: no image is shown and OK
					    // stays disabled.
					    this.item = PDFHelper.GetElectronicSignetInfo(this._serverUrl, this._keysn, this.ClientID).Data;
					    if (this.item != null)
					    {
					        byte[] bytes = Convert.FromBase64String(this.item.ImpressionBase64);
					        MemoryStream stream = new MemoryStream(bytes);
					        System.Drawing.Image img = new Bitmap(System.Drawing.Image.FromStream(stream));
					        stream.Close();
					        stream.Dispose();
					        this.ShowImage(img);
					        this.btnOK.Enabled = true;
					        // Only one seal exists in this branch, so both arrows are turned off.
					        this.btnLeft.Enabled = (this.btnRight.Enabled = false);
					    }
					}
					else
					{
					    this._signets = PDFHelper.GetSignets(this._serverUrl, this._adminPhone, this.ClientID);
					    if (this._signets.Signets.Count > 1)
					    {
					        this.btnLeft.Enabled = false;
					        this.btnRight.Enabled = true;
					    }
					    // Uses the caller's _signetIndex (0 by default). The value is not
					    // range-checked against the list returned.
					    this.item = this._signets.Signets[this._signetIndex];
					    byte[] bytes = Convert.FromBase64String(this.item.ImpressionBase64);
					    MemoryStream stream = new MemoryStream(bytes);
					    System.Drawing.Image img = new Bitmap(System.Drawing.Image.FromStream(stream));
					    stream.Close();
					    stream.Dispose();
					    this.ShowImage(img);
					    this.btnOK.Enabled = true;
					}
				}
				// btnKey is hidden for every source loaded in this method. It stays visible only
				// when _isKeySign is true.
				this.btnKey.Visible = false;
				if (this._isUseKeySign)
				{
					this.lblPass.Text = "UKey密码：";
				}
			}
			else
			{
				this.lblPass.Text = "UKey密码：";
			}
		}

		/// <summary>
		/// Scales the image to fit the 151x151 box while keeping its aspect ratio, and centres it
		/// on the short side; StretchImage then fills the resized control. For example, 300x150
		/// gives ratio 2, height 75, width 151 and Top 21+(151-75)/2 = 59. A 100x200 image gives
		/// width 75 and Left 10+38 = 48.
		/// </summary>
		private void ShowImage(System.Drawing.Image img)
		{
			int width = img.Width;
			int height = img.Height;
			double ratio = (double)width / height;
			if (width > height)
			{
				height = (int)((double)this.picSign_Width / ratio);
				width = this.picSign_Width;
				// width now equals picSign_Width, so this centres against the box width. That
				// matches the box height only because the box is square.
				this.picSign.Top = this.picSign_Top + (width - height) / 2;
				this.picSign.Left = this.picSign_Left;
			}
			else if (width == height)
			{
				width = this.picSign_Width;
				height = this.picSign_Height;
				this.picSign.Top = this.picSign_Top;
				this.picSign.Left = this.picSign_Left;
			}
			else
			{
				width = (int)((double)this.picSign_Height * ratio);
				height = this.picSign_Height;
				this.picSign.Top = this.picSign_Top;
				this.picSign.Left = this.picSign_Left + (height - width) / 2;
			}
			this.picSign.Image = img;
			this.picSign.Width = width;
			this.picSign.Height = height;
		}

		/// <summary>
		/// Unchecking the other boxes fires their handlers, but they find chkSingle checked and
		/// change nothing. Unchecking the last checked mode re-checks it, so one mode is always
		/// selected.
		/// </summary>
		private void chkSingle_CheckedChanged(object sender, EventArgs e)
		{
			if (this.chkSingle.Checked)
			{
				this.SignType = 0;
				this.chkMulSign.Checked = false;
				this.chkQF.Checked = false;
				this.txtchkMulSignPages.Enabled = false;
				this.chkCustome.Checked = false;
				this.txtCustomeNumber.Enabled = false;
				chkKey.Checked = false;
				txtKey.Enabled = false;
				return;
			}
			if (!this.chkSingle.Checked && !this.chkMulSign.Checked && !this.chkQF.Checked && !this.chkCustome.Checked && !this.chkKey.Checked)
			{
				this.chkSingle.Checked = true;
			}
		}

		private void chkMulSign_CheckedChanged(object sender, EventArgs e)
		{
			if (this.chkMulSign.Checked)
			{
				this.SignType = 5;
				this.chkSingle.Checked = false;
				this.chkQF.Checked = false;
				this.txtchkMulSignPages.Enabled = true;
				this.chkCustome.Checked = false;
				this.txtCustomeNumber.Enabled = false;
				chkKey.Checked = false;
				txtKey.Enabled = false;
				 // Validates the current range text right away. The result is ignored here, but
				 // bad text is reset to "1-N" and _pages is filled on success.
				 GetMulSignPage();
				return;
			}
			if (!this.chkSingle.Checked && !this.chkMulSign.Checked && !this.chkQF.Checked && !this.chkCustome.Checked && !this.chkKey.Checked)
			{
				this.chkMulSign.Checked = true;
			}
		}

		private void chkQF_CheckedChanged(object sender, EventArgs e)
		{
			if (this.chkQF.Checked)
			{
				// Only a notice: the mode is still selected for documents over 20 pages.
				if (this.PageCount > 20)
				{
					MessageBox.Show("您要签章的文档大于20页，骑缝章将每20页左右签署一个章。", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				this.SignType = 2;
				this.chkSingle.Checked = false;
				this.chkMulSign.Checked = false;
				this.txtchkMulSignPages.Enabled = false;
				this.chkCustome.Checked = false;
				this.txtCustomeNumber.Enabled = false;
				chkKey.Checked = false;
				txtKey.Enabled = false;
				return;
			}
			if (!this.chkSingle.Checked && !this.chkMulSign.Checked && !this.chkQF.Checked && !this.chkCustome.Checked && !this.chkKey.Checked)
			{
				this.chkQF.Checked = true;
			}
		}

		/// <summary>
		/// Accepts "A-B" where both parts are integers, 1 &lt;= A &lt;= B &lt;= PageCount. On success _pages
		/// holds the parsed parts, so "2-5" gives [2, 5]. On failure the text is reset to "1-N".
		/// startPage and endPage are written by TryParse even when validation fails.
		/// </summary>
		private bool GetMulSignPage()
		{
			bool result = false;
			// "2-5" splits into ["2","5"]. "5" gives one part and "-1-3" gives three, and both
			// fail the length check.
			string[] array = this.txtchkMulSignPages.Text.Split(new char[]
			{
				'-'
			});
			if (array.Length != 2)
			{
				MessageBox.Show("多页连续签章设置失败，格式为‘A-B’，A为起始页，B为终止页，请重新设置！", "系统提示", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			else if (!int.TryParse(array[0], out this.startPage))
			{
				MessageBox.Show("多页连续签章设置开始页有误，请重新设置！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			else if (this.startPage < 1 || this.startPage > this.PageCount)
			{
				MessageBox.Show("多页连续签章设置开始页范围有误，请重新设置！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			else if (!int.TryParse(array[1], out this.endPage))
			{
				MessageBox.Show("多页连续签章设置终止页有误，请重新设置！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			else if (this.endPage < this.startPage || this.endPage > this.PageCount)
			{
				MessageBox.Show("多页连续签章设置终止页范围有误，请重新设置！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			else
			{
				result = true;
			}
			if (!result)
			{
				this.txtchkMulSignPages.Text = "1-" + this.PageCount.ToString();
			}
			else
			{
				// int.Parse cannot throw here because both parts already passed TryParse.
				this._pages = new int[array.Length];
				for (int i = 0; i < array.Length; i++)
				{
					this._pages[i] = int.Parse(array[i]);
				}
			}
			return result;
		}

		/// <summary>
		/// Needs at least two comma-separated entries. The first and last are parsed into startPage
		/// and endPage and checked against PageCount, then every entry must be an integer from 1 to
		/// PageCount. For example, "1,3,7" with 10 pages gives _pages [1,3,7]. Entries keep their
		/// typed order, and duplicates are kept.
		/// </summary>
		private bool GetCustomSignPage()
		{
			bool result = false;
			string[] array = this.txtCustomeNumber.Text.Split(new char[]
			{
				','
			});
			if (array.Length <= 1)
			{
				MessageBox.Show("多页定制签章设置失败，格式为‘A,B,C’，请重新设置！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			else if (!int.TryParse(array[0], out this.startPage))
			{
				MessageBox.Show("多页定制签章设置开始页有误，请重新设置！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			else if (this.startPage > this.PageCount)
			{
				MessageBox.Show("多页定制签章设置开始页范围有误，请重新设置！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			else if (!int.TryParse(array[array.Length - 1], out this.endPage))
			{
				MessageBox.Show("多页定制签章设置终止页有误，请重新设置！", "系统提示", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			else if (this.endPage > this.PageCount)
			{
				MessageBox.Show("多页定制签章设置终止页范围有误，请重新设置！", "系统提示", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			else
			{
				result = true;
			}
			// Only the first-stage failures reset the text to "1,N". A bad middle entry returns
			// false below and leaves the text as typed.
			if (!result)
			{
				this.txtCustomeNumber.Text = "1," + this.PageCount.ToString();
			}
			else
			{
				// The list is copied into a new array of its own length, so _pages ends up with
				// exactly the accepted entries.
				this._pages = new int[array.Length];
				List<int> list = new List<int>();
				for (int i = 0; i < array.Length; i++)
				{
					int item = 0;
					if (int.TryParse(array[i], out item))
					{
						if (item <= 0 || item > this.PageCount)
						{
							MessageBox.Show("多页定制签章设置终止页范围有误，请重新设置！", "系统提示",System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Hand);
							return false;
						}
						list.Add(item);
					}
					else
					{
						MessageBox.Show("多页定制签章设置终止页范围有误，请重新设置！", "系统提示", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Hand);
						return false;
					}
				}
				this._pages = new int[list.Count];
				for (int j = 0; j < list.Count; j++)
				{
					this._pages[j] = list[j];
				}
			}
			return result;
		}

		private void chkCustome_CheckedChanged(object sender, EventArgs e)
		{
			if (this.chkCustome.Checked)
			{
				// Checking the box validates the current list at once, and the mode is kept even
				// if validation fails.
				this.SignType = 1;
				this.chkSingle.Checked = false;
				this.chkQF.Checked = false;
				this.chkMulSign.Checked = false;
				this.txtCustomeNumber.Enabled = true;
				this.txtchkMulSignPages.Enabled = false;
				this.chkCustome.Checked = true;
				this.txtCustomeNumber.Enabled = true;
				chkKey.Checked = false;
				txtKey.Enabled = false;
				GetCustomSignPage();
				return;
			}
			if (!this.chkSingle.Checked && !this.chkMulSign.Checked && !this.chkQF.Checked && !this.chkCustome.Checked && !this.chkKey.Checked)
			{
				this.chkCustome.Checked = true;
			}
		}

		private void labelX1_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The watermark text box can be edited only while its checkbox is ticked.
		/// </summary>
		private void chkWatermark_CheckedChanged(object sender, EventArgs e)
		{
			if (this.chkWatermark.Checked)
			{
				this.txtWaterMark.Enabled = true;
				return;
			}
			this.txtWaterMark.Enabled = false;
		}

		/// <summary>
		/// A password is required before any mode-specific check, and keyword text is required for
		/// SignType 4. Then one of three verifications runs: certificate expiry for _isKeySign,
		/// device status and password for _isUseKeySign, or the server check for the shown item.
		/// Any failure returns with the dialog still open.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(this.txtPassWord.Text))
			{
				MessageBox.Show("请先输入签章密码再进行操作！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			if (string.IsNullOrEmpty(this.txtKey.Text) && this.SignType == 4)
			{
				MessageBox.Show("请先输入签章关键字再进行操作！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			
			if (this._isKeySign)
			{
					HTUKeyBusiness keyBusiness = new HTUKeyBusiness();
					// This reads the certificate with the pin field as the caller left it. The
					// text box value is copied into pin only after the expiry check passes.
					iTextSharp.Prinera.Key.GetUKeyCertificateResp uKeyCertificate = keyBusiness.GetUKeyCertificate(this.pin, ukeyType);
					if (uKeyCertificate.Certificate.NotAfter < DateTime.Now)
					{
						MessageBox.Show("您的证书已过期，无法进行操作！证书过期日期：" + uKeyCertificate.Certificate.NotAfter.ToString(), "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						return;
					}
					else
					{
						this._signImage = this.picSign.Image;
						this._canBeSign = true;
						this.IsSigning = true;
						this.pin = this.txtPassWord.Text;
						_keyWord = txtKey.Text;
					}
				

			}
			else if(_isUseKeySign)
			{
				HTUKeyBusiness keyBusiness = new HTUKeyBusiness();
				// A status of "0" means the device is usable. Any other status is shown to the
				// user, with a DLL-load failure replaced by a driver-not-found message.
				string deviceStatus = keyBusiness.DeviceOperations(ukeyType);
				if (!deviceStatus.Equals("0"))
				{
                    
					string message = string.Empty;
					if (deviceStatus.IndexOf("无法加载 DLL") > -1)
					{
						message = "未找到UKey驱动";
					}
					else
					{
						message = deviceStatus;
					}
					MessageBox.Show("UKey设备异常(" + message + "),请检查后，再进行操作。", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					base.Enabled = true;
					return;
				}
				if (string.IsNullOrEmpty(this.txtPassWord.Text))
				{
					MessageBox.Show("请先输入签章密码在进行操作！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
				if (!string.IsNullOrEmpty(this.txtPassWord.Text))
				{
					HTUKeyBusiness.VerifyPasswordReturn verifyPasswordReturn = keyBusiness.VerifyPassword(this.txtPassWord.Text, ukeyType);
					if (!verifyPasswordReturn.Result)
					{
						MessageBox.Show("签证密码错误，请核对后再进行输入！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						this._canBeSign = false;
						return;
					}
				}
			}
			else
			{
				// item must be non-null here. It is set by Load or by the arrow buttons to the
				// seal being previewed.
				bool passwordOk = PDFHelper.VerifySignPassword(this._serverUrl, this.item.KeySn, this.txtPassWord.Text, this.item.IsAssign, this.item.AssignPhone);
				if (!passwordOk)
				{
					MessageBox.Show("签章密码错误，请重新输入！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
			}
			// These outputs are set before the page settings are re-checked. If a check below
			// fails, the dialog stays open with _canBeSign and IsSigning reset to false.
			this._signImage = this.picSign.Image;
			this._signWidth = this._signImage.Width.ToString();
			this._signHeight = this._signImage.Height.ToString();
			this._canBeSign = true;
			this.IsSigning = true;
			this.pin = this.txtPassWord.Text;
			_keyWord = txtKey.Text;

			// Single, QF and keyword modes need no page re-check. The range and custom texts are
			// parsed again because the user may have edited them after ticking the box.
			if (this.chkSingle.Checked)
			{
			}
			else if (this.chkMulSign.Checked)
			{
				if (!GetMulSignPage())
				{
					this._canBeSign = this.IsSigning = false;
					chkMulSign.Checked = false;
					return;
				}

			}
			else if (this.chkCustome.Checked)
			{
				if (!GetCustomSignPage())
				{
					this._canBeSign = this.IsSigning = false;
					chkMulSign.Checked = false;
					return;
				}
			}
			else
			{
			}
			if (this.chkWatermark.Checked)
			{
				if (string.IsNullOrEmpty(this.txtWaterMark.Text))
				{
					MessageBox.Show("水印内容不能为空！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					this._canBeSign = this.IsSigning = false;
					return;
				}
				// Choosing No cancels the whole OK action, not just the watermark, and the dialog
				// stays open.
				DialogResult answer = MessageBox.Show("水印添加只能在第一次加盖电子印章时使用，否则会导致以前的签章失效，是否确认添加水印？！", "系统提示", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
				if (answer == System.Windows.Forms.DialogResult.No)
				{
					this._canBeSign = this.IsSigning = false;
					return;
				}
			}
			// The watermark outputs are written only after every check has passed, right before
			// the form closes.
			this._bAddWaterMark = this.chkWatermark.Checked;
			this._watermark = this.txtWaterMark.Text;
			base.Close();
		}

		/// <summary>
		/// Clears the password and image URL outputs before closing. _canBeSign and IsSigning are
		/// not changed here.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.m_password = string.Empty;
			this._imgUrl = string.Empty;
			base.Close();
		}

		private void chkSingle_ValueChanged(object sender, bool value)
		{
			if (this.chkSingle.Checked)
			{
				this.SignType = 0;
				this.chkMulSign.Checked = false;
				this.chkQF.Checked = false;
				this.txtchkMulSignPages.Enabled = false;
				this.chkCustome.Checked = false;
				this.txtCustomeNumber.Enabled = false;
				return;
			}
			if (!this.chkSingle.Checked && !this.chkMulSign.Checked && !this.chkQF.Checked && !this.chkCustome.Checked)
			{
				this.chkSingle.Checked = true;
			}
		}

		/// <summary>
		/// Same exclusivity logic as chkMulSign_CheckedChanged, but it sets SignType 1, does not
		/// validate the page text and ignores chkKey.
		/// </summary>
		private void chkMulSign_ValueChanged(object sender, bool value)
		{
			if (this.chkMulSign.Checked)
			{
				this.SignType = 1;
				this.chkSingle.Checked = false;
				this.chkQF.Checked = false;
				this.txtchkMulSignPages.Enabled = true;
				this.chkCustome.Checked = false;
				this.txtCustomeNumber.Enabled = false;
				return;
			}
			if (!this.chkSingle.Checked && !this.chkMulSign.Checked && !this.chkQF.Checked && !this.chkCustome.Checked)
			{
				this.chkMulSign.Checked = true;
			}
		}

		/// <summary>
		/// Mirrors chkCustome_CheckedChanged but sets SignType 3, does not validate the list and
		/// ignores chkKey.
		/// </summary>
		private void chkCustome_ValueChanged(object sender, bool value)
		{
			if (this.chkCustome.Checked)
			{
				this.SignType = 3;
				this.chkSingle.Checked = false;
				this.chkQF.Checked = false;
				this.chkMulSign.Checked = false;
				this.txtCustomeNumber.Enabled = true;
				this.txtchkMulSignPages.Enabled = false;
				this.txtCustomeNumber.Enabled = true;
				return;
			}
			if (!this.chkSingle.Checked && !this.chkMulSign.Checked && !this.chkQF.Checked && !this.chkCustome.Checked)
			{
				this.chkCustome.Checked = true;
			}
		}

		private void chkQF_ValueChanged(object sender, bool value)
		{
			if (this.chkQF.Checked)
			{
				if (this.PageCount > 20)
				{
					MessageBox.Show("您要签章的文档大于20页，骑缝章将每20页左右签署一个章。", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				this.SignType = 2;
				this.chkSingle.Checked = false;
				this.chkMulSign.Checked = false;
				this.txtchkMulSignPages.Enabled = false;
				this.chkCustome.Checked = false;
				this.txtCustomeNumber.Enabled = false;
				return;
			}
			if (!this.chkSingle.Checked && !this.chkMulSign.Checked && !this.chkQF.Checked && !this.chkCustome.Checked)
			{
				this.chkQF.Checked = true;
			}
		}

		private void chkWatermark_ValueChanged(object sender, bool value)
		{
			if (this.chkWatermark.Checked)
			{
				this.txtWaterMark.Enabled = true;
				return;
			}
			this.txtWaterMark.Enabled = false;
		}

		private void lblPass_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Returns the elements that contain key as a substring, in their original order, using a
		/// culture-sensitive IndexOf. For example, ["a.pfx","b.cer"] with ".pfx" gives ["a.pfx"].
		/// An empty key matches every element.
		/// </summary>
		private string[] FindLKeyArray(string[] source, string key)
		{
			List<string> list = new List<string>();
			for (int i = 0; i < source.Length; i++)
			{
				if (source[i].IndexOf(key) != -1)
				{
					list.Add(source[i]);
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Moves to the next seal and shows it. Outside key-sign mode it also updates item, so OK
		/// verifies the password for the seal on screen. With 3 seals, index 0→1 keeps the right
		/// arrow enabled, and 1→2 disables it because 2 equals 3-1.
		/// </summary>
		private void btnRight_Click(object sender, EventArgs e)
		{
			if (this._isKeySign)
			{
				if (this._signetIndex < this._keyImages.Length)
				{
					this._signetIndex++;
					this.ShowImage(this._keyImages[this._signetIndex]);
					this.btnOK.Enabled = true;
					this.btnLeft.Enabled = true;
					this.btnRight.Enabled = (this._signetIndex != this._keyImages.Length - 1);
					return;
				}
				this.btnRight.Enabled = false;
				return;
			}
			
			if (this._signetIndex < this._signets.Signets.Count)
			{
				this._signetIndex++;
				this.item = this._signets.Signets[this._signetIndex];
				byte[] bytes = Convert.FromBase64String(this.item.ImpressionBase64);
				MemoryStream stream = new MemoryStream(bytes);
				System.Drawing.Image img = new Bitmap(System.Drawing.Image.FromStream(stream));
				stream.Close();
				stream.Dispose();
				this.ShowImage(img);
				this.btnOK.Enabled = true;
				this.btnLeft.Enabled = true;
				this.btnRight.Enabled = (this._signetIndex != this._signets.Signets.Count - 1);
				return;
			}
			this.btnRight.Enabled = false;
		}

		/// <summary>
		/// Mirror of btnRight_Click. The left arrow is disabled once the index reaches 0, and the
		/// right arrow is re-enabled because a later seal now exists.
		/// </summary>
		private void btnLeft_Click(object sender, EventArgs e)
		{
			if (this._isKeySign)
			{
				if (this._signetIndex > 0)
				{
					this._signetIndex--;
					this.ShowImage(this._keyImages[this._signetIndex]);
					this.btnOK.Enabled = true;
					this.btnRight.Enabled = true;
					this.btnLeft.Enabled = (this._signetIndex != 0);
					return;
				}
				this.btnLeft.Enabled = false;
				return;
			}
			if (this._signetIndex > 0)
			{
				this._signetIndex--;
				this.item = this._signets.Signets[this._signetIndex];
				byte[] bytes = Convert.FromBase64String(this.item.ImpressionBase64);
				MemoryStream stream = new MemoryStream(bytes);
				System.Drawing.Image img = new Bitmap(System.Drawing.Image.FromStream(stream));
				stream.Close();
				stream.Dispose();
				this.ShowImage(img);
				this.btnOK.Enabled = true;
				this.btnRight.Enabled = true;
				this.btnLeft.Enabled = (this._signetIndex != 0);
				return;
			}
			this.btnLeft.Enabled = false;
		}

		/// <summary>
		/// _continue follows the checkbox and is read by the caller after the form closes.
		/// </summary>
		private void chkContinue_CheckedChanged(object sender, EventArgs e)
		{
			if (this.chkContinue.Checked)
			{
				this._continue = true;
				return;
			}
			this._continue = false;
		}

		/// <summary>
		/// Treats w and h as millimetres and converts them to pixels at 96 DPI. For example, 40 mm
		/// gives 40/25.4*96 = 151.18, truncated to 151. The source is redrawn into that size with
		/// high-quality interpolation and returned as PNG bytes.
		/// </summary>
		private byte[] PicSized(Bitmap originBmp, int w, int h)
		{
			int width = (int)(w / 25.4 * 96.0);
			int height = (int)(h / 25.4 * 96.0);
			Bitmap bitmap = new Bitmap(width, height);
			Graphics graphics = Graphics.FromImage(bitmap);
			graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
			graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
			graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			graphics.DrawImage(originBmp, new Rectangle(0, 0, width, height), new Rectangle(0, 0, originBmp.Width, originBmp.Height), GraphicsUnit.Pixel);
			graphics.Dispose();
			MemoryStream memoryStream = new MemoryStream();
			bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
			byte[] buffer = memoryStream.GetBuffer();
			memoryStream.Close();
			bitmap.Dispose();
			return buffer;
		}

		/// <summary>
		/// Sets keyword mode and enables txtKey. If chkKey is unchecked and no other mode is left,
		/// chkSingle is checked rather than chkKey itself.
		/// </summary>
		private void chkKey_CheckedChanged(object sender, EventArgs e)
		{
			if (this.chkKey.Checked)
			{
				this.SignType = 4;
				this.chkMulSign.Checked = false;
				this.chkQF.Checked = false;
				this.txtchkMulSignPages.Enabled = false;
				this.chkCustome.Checked = false;
				this.txtCustomeNumber.Enabled = false;
				this.chkSingle.Checked = false;
				this.chkMulSign.Checked = false;
				this.txtchkMulSignPages.Enabled = false;
				this.txtKey.Enabled = true;
				return;
			}
			if (!this.chkSingle.Checked && !this.chkMulSign.Checked && !this.chkQF.Checked && !this.chkCustome.Checked)
			{
				this.chkSingle.Checked = true;
			}
		}

		/// <summary>
		/// Releases the designer components container, which owns imageList_Signet, and then the
		/// form itself.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. btnOK and both arrows start disabled, so Load must enable them, and
		/// chkSingle starts checked, which matches the SignType default of 0. The watermark
		/// controls are hidden, and picSign is placed at the box described by the picSign_* fields.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSign));
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.imageList_Signet = new System.Windows.Forms.ImageList(this.components);
			this.chkSingle = new System.Windows.Forms.CheckBox();
			this.chkMulSign = new System.Windows.Forms.CheckBox();
			this.chkCustome = new System.Windows.Forms.CheckBox();
			this.chkQF = new System.Windows.Forms.CheckBox();
			this.chkWatermark = new System.Windows.Forms.CheckBox();
			this.txtchkMulSignPages = new System.Windows.Forms.TextBox();
			this.txtCustomeNumber = new System.Windows.Forms.TextBox();
			this.txtWaterMark = new System.Windows.Forms.TextBox();
			this.lblPass = new System.Windows.Forms.Label();
			this.txtPassWord = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnKey = new System.Windows.Forms.Button();
			this.btnRight = new System.Windows.Forms.Button();
			this.btnLeft = new System.Windows.Forms.Button();
			this.picSign = new System.Windows.Forms.PictureBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.txtKey = new System.Windows.Forms.TextBox();
			this.chkKey = new System.Windows.Forms.CheckBox();
			this.chkContinue = new System.Windows.Forms.CheckBox();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picSign)).BeginInit();
			this.groupBox2.SuspendLayout();
			base.SuspendLayout();
			this.columnHeader1.Text = "印章内容：";
			this.columnHeader1.Width = 200;
			this.imageList_Signet.ColorDepth = ColorDepth.Depth8Bit;
			this.imageList_Signet.ImageSize = new Size(151, 151);
			this.imageList_Signet.TransparentColor = Color.Transparent;
			this.chkSingle.AutoSize = true;
			this.chkSingle.Checked = true;
			this.chkSingle.CheckState = CheckState.Checked;
			this.chkSingle.Location = new Point(22, 24);
			this.chkSingle.Name = "chkSingle";
			this.chkSingle.Size = new Size(60, 16);
			this.chkSingle.TabIndex = 47;
			this.chkSingle.Text = "单页签";
			this.chkSingle.UseVisualStyleBackColor = true;
			this.chkSingle.CheckedChanged += new System.EventHandler(this.chkSingle_CheckedChanged);
			this.chkMulSign.AutoSize = true;
			this.chkMulSign.Location = new Point(22, 52);
			this.chkMulSign.Name = "chkMulSign";
			this.chkMulSign.Size = new Size(72, 16);
			this.chkMulSign.TabIndex = 48;
			this.chkMulSign.Text = "多页连签";
			this.chkMulSign.UseVisualStyleBackColor = true;
			this.chkMulSign.CheckedChanged += new System.EventHandler(this.chkMulSign_CheckedChanged);
			this.chkCustome.AutoSize = true;
			this.chkCustome.Location = new Point(22, 80);
			this.chkCustome.Name = "chkCustome";
			this.chkCustome.Size = new Size(72, 16);
			this.chkCustome.TabIndex = 49;
			this.chkCustome.Text = "定制签章";
			this.chkCustome.UseVisualStyleBackColor = true;
			this.chkCustome.CheckedChanged += new System.EventHandler(this.chkCustome_CheckedChanged);
			this.chkQF.AutoSize = true;
			this.chkQF.Location = new Point(22, 108);
			this.chkQF.Name = "chkQF";
			this.chkQF.Size = new Size(60, 16);
			this.chkQF.TabIndex = 50;
			this.chkQF.Text = "骑缝章";
			this.chkQF.UseVisualStyleBackColor = true;
			this.chkQF.CheckedChanged += new System.EventHandler(this.chkQF_CheckedChanged);
			this.chkWatermark.AutoSize = true;
			this.chkWatermark.Location = new Point(444, 138);
			this.chkWatermark.Name = "chkWatermark";
			this.chkWatermark.Size = new Size(72, 16);
			this.chkWatermark.TabIndex = 51;
			this.chkWatermark.Text = "添加水印";
			this.chkWatermark.UseVisualStyleBackColor = true;
			this.chkWatermark.Visible = false;
			this.chkWatermark.CheckedChanged += new System.EventHandler(this.chkWatermark_CheckedChanged);
			this.txtchkMulSignPages.Enabled = false;
			this.txtchkMulSignPages.Location = new Point(106, 50);
			this.txtchkMulSignPages.Name = "txtchkMulSignPages";
			this.txtchkMulSignPages.Size = new Size(100, 21);
			this.txtchkMulSignPages.TabIndex = 52;
			this.txtchkMulSignPages.Text = "1-1";
			this.txtCustomeNumber.Enabled = false;
			this.txtCustomeNumber.Location = new Point(106, 78);
			this.txtCustomeNumber.Name = "txtCustomeNumber";
			this.txtCustomeNumber.Size = new Size(100, 21);
			this.txtCustomeNumber.TabIndex = 53;
			this.txtCustomeNumber.Text = "1,1";
			this.txtWaterMark.Enabled = false;
			this.txtWaterMark.Location = new Point(522, 133);
			this.txtWaterMark.Name = "txtWaterMark";
			this.txtWaterMark.Size = new Size(146, 21);
			this.txtWaterMark.TabIndex = 54;
			this.txtWaterMark.Text = "安云印电子签章系统v2.0";
			this.txtWaterMark.Visible = false;
			this.lblPass.AutoSize = true;
			this.lblPass.Location = new Point(21, 172);
			this.lblPass.Name = "lblPass";
			this.lblPass.Size = new Size(65, 12);
			this.lblPass.TabIndex = 55;
			this.lblPass.Text = "签章密码：";
			this.lblPass.Click += new System.EventHandler(this.lblPass_Click);
			this.txtPassWord.Location = new Point(106, 169);
			this.txtPassWord.Name = "txtPassWord";
			this.txtPassWord.PasswordChar = '*';
			this.txtPassWord.Size = new Size(134, 21);
			this.txtPassWord.TabIndex = 56;
			this.btnOK.Enabled = false;
			this.btnOK.Location = new Point(282, 209);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.TabIndex = 57;
			this.btnOK.Text = "确定(&O)";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.btnCancel.Location = new Point(363, 209);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 58;
			this.btnCancel.Text = "取消(&X)";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.groupBox1.Controls.Add(this.btnKey);
			this.groupBox1.Controls.Add(this.btnRight);
			this.groupBox1.Controls.Add(this.btnLeft);
			this.groupBox1.Controls.Add(this.picSign);
			this.groupBox1.Location = new Point(6, 6);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(170, 197);
			this.groupBox1.TabIndex = 59;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "电子印章";
			this.btnKey.FlatAppearance.BorderSize = 0;
			this.btnKey.FlatStyle = FlatStyle.Flat;
			this.btnKey.Image = (System.Drawing.Image)resources.GetObject("btnKey.Image");
			this.btnKey.Location = new Point(62, 172);
			this.btnKey.Name = "btnKey";
			this.btnKey.Size = new Size(48, 23);
			this.btnKey.TabIndex = 3;
			this.btnKey.UseVisualStyleBackColor = true;
			this.btnKey.Click += new System.EventHandler(this.btnKey_Click);
			this.btnRight.Enabled = false;
			this.btnRight.Image = (System.Drawing.Image)resources.GetObject("btnRight.Image");
			this.btnRight.Location = new Point(134, 174);
			this.btnRight.Name = "btnRight";
			this.btnRight.Size = new Size(27, 20);
			this.btnRight.TabIndex = 2;
			this.btnRight.UseVisualStyleBackColor = true;
			this.btnRight.Click += new System.EventHandler(this.btnRight_Click);
			this.btnLeft.Enabled = false;
			this.btnLeft.Image = (System.Drawing.Image)resources.GetObject("btnLeft.Image");
			this.btnLeft.Location = new Point(10, 173);
			this.btnLeft.Name = "btnLeft";
			this.btnLeft.Size = new Size(27, 20);
			this.btnLeft.TabIndex = 1;
			this.btnLeft.UseVisualStyleBackColor = true;
			this.btnLeft.Click += new System.EventHandler(this.btnLeft_Click);
			this.picSign.Image = (System.Drawing.Image)resources.GetObject("picSign.Image");
			this.picSign.Location = new Point(10, 21);
			this.picSign.Name = "picSign";
			this.picSign.Size = new Size(151, 151);
			this.picSign.SizeMode = PictureBoxSizeMode.StretchImage;
			this.picSign.TabIndex = 0;
			this.picSign.TabStop = false;
			this.groupBox2.Controls.Add(this.txtKey);
			this.groupBox2.Controls.Add(this.chkKey);
			this.groupBox2.Controls.Add(this.chkContinue);
			this.groupBox2.Controls.Add(this.chkSingle);
			this.groupBox2.Controls.Add(this.chkMulSign);
			this.groupBox2.Controls.Add(this.txtchkMulSignPages);
			this.groupBox2.Controls.Add(this.chkCustome);
			this.groupBox2.Controls.Add(this.txtPassWord);
			this.groupBox2.Controls.Add(this.txtCustomeNumber);
			this.groupBox2.Controls.Add(this.lblPass);
			this.groupBox2.Controls.Add(this.chkQF);
			this.groupBox2.Location = new Point(185, 6);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new Size(253, 197);
			this.groupBox2.TabIndex = 60;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "参数设置";
			this.txtKey.Enabled = false;
			this.txtKey.Location = new Point(106, 134);
			this.txtKey.Name = "txtKey";
			this.txtKey.Size = new Size(100, 21);
			this.txtKey.TabIndex = 59;
			this.chkKey.AutoSize = true;
			this.chkKey.Location = new Point(22, 136);
			this.chkKey.Name = "chkKey";
			this.chkKey.Size = new Size(84, 16);
			this.chkKey.TabIndex = 58;
			this.chkKey.Text = "关键字签章";
			this.chkKey.UseVisualStyleBackColor = true;
			this.chkKey.CheckedChanged += new System.EventHandler(this.chkKey_CheckedChanged);
			this.chkContinue.AutoSize = true;
			this.chkContinue.Location = new Point(106, 23);
			this.chkContinue.Name = "chkContinue";
			this.chkContinue.Size = new Size(72, 16);
			this.chkContinue.TabIndex = 57;
			this.chkContinue.Text = "连续签章";
			this.chkContinue.UseVisualStyleBackColor = true;
			this.chkContinue.CheckedChanged += new System.EventHandler(this.chkContinue_CheckedChanged);
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new Size(447, 238);
			base.Controls.Add(this.groupBox2);
			base.Controls.Add(this.groupBox1);
			base.Controls.Add(this.btnCancel);
			base.Controls.Add(this.btnOK);
			base.Controls.Add(this.chkWatermark);
			base.Controls.Add(this.txtWaterMark);
			base.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			base.Margin = new Padding(2);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "frmSign";
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "电子印章列表";
			base.Load += new System.EventHandler(this.frmSign_Load);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picSign)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
