/*
 * Message-box helpers whose titles go through Lang.Tr, and a DrawItem handler for owner-drawn tab
 * headers.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Utility
{
    public static class Util
    {
        public static void ShowInfoMsg(string text)
        {
            MessageBox.Show(text, Lang.Tr("提示"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void ShowErrMsg(string text)
        {
            MessageBox.Show(text, Lang.Tr("错误"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static DialogResult ShowAskMsg(string text)
        {
            // Returns OK or Cancel; closing the box counts as Cancel.
            return MessageBox.Show(text, Lang.Tr("提示"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Draws an owner-drawn tab header: the selected tab white, the others light grey.
        /// </summary>
        public static void TabControlDrawItem(object sender, DrawItemEventArgs e)
        {
            // The sender must be a TabControl, or the cast throws.
            var tabControl = (TabControl) sender;
            var rect = tabControl.GetTabRect(e.Index);
            e.Graphics.FillRectangle(e.Index == tabControl.SelectedIndex ? Brushes.White : Brushes.LightGray, rect);
            // The text is centred both ways in the tab's own rectangle.
            var format = new StringFormat {Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center};
            e.Graphics.DrawString(tabControl.TabPages[e.Index].Text, e.Font, Brushes.Black, rect, format);
        }
    }
}
