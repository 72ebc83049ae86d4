using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PdfiumViewer
{
    public partial class frmSign
    {
        /// <summary>
        /// Reads the seal images from the UKey into _keyImages and shows the first one.
        /// </summary>
        private void btnKey_Click(object sender, EventArgs e)
        {
            List<byte[]> images = new HTUKeyBusiness().ReadSealImages(ukeyType);
            if (images == null || images.Count == 0)
            {
                MessageBox.Show("未读取到UKey中的印章图片，请检查UKey后再进行操作！", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // GDI+ needs the stream open while the image lives, so each stream stays with its image.
            this._keyImages = images.Select(b => Image.FromStream(new MemoryStream(b))).ToArray();
            this._signetIndex = 0;
            this.ShowImage(this._keyImages[0]);
            this.btnOK.Enabled = true;
            this.btnLeft.Enabled = false;
            this.btnRight.Enabled = this._keyImages.Length > 1;
        }
    }
}
