using System;
using System.Drawing;
using System.Windows.Forms;

namespace PdfiumViewer
{
    /// <summary>
    /// A small find window over a PdfRenderer: a text box and a "find next" button.
    /// </summary>
    public class SearchForm : Form
    {
        private readonly PdfSearchManager _searchManager;
        private readonly TextBox _txtFind = new TextBox();
        private string _searched;

        public SearchForm(PdfRenderer renderer)
        {
            _searchManager = new PdfSearchManager(renderer);
            Button btnNext = new Button();
            btnNext.Text = "查找下一个";
            btnNext.SetBounds(206, 8, 86, 24);
            btnNext.Click += btnNext_Click;
            _txtFind.SetBounds(8, 10, 190, 21);
            Controls.Add(_txtFind);
            Controls.Add(btnNext);
            AcceptButton = btnNext;
            ClientSize = new Size(300, 40);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            Text = "查找";
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            if (_txtFind.Text != _searched)
            {
                _searched = _txtFind.Text;
                if (!_searchManager.Search(_searched))
                {
                    _searched = null;
                    MessageBox.Show(this, "未发现符合条件的内容。");
                    return;
                }
            }
            if (!_searchManager.FindNext(true))
            {
                MessageBox.Show(this, "已到达搜索区域底端。");
            }
        }
    }
}
