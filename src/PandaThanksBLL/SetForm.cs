/*
 * Holds the settings dialog for one host window and turns what the user picks into plugin
 * settings. Colour panels, the font button and the folder button each open their dialog, and the
 * choice is kept in the control itself: the panel BackColor, the button text or the label text.
 * The outline controls are enabled only while outlining is checked. Only OK copies values into the
 * static PandaThanksBLL fields, sends them with confirm for the entry whose form is this one, and
 * then sets DialogResult to close the modal dialog.
 */
using System;
using System.Windows.Forms;

namespace PandaThanksBLL
{
    public partial class SetForm : Form
    {
        /// <summary>
        /// 宿主窗口句柄
        /// </summary>
        public static int hwnd = 0;

        public SetForm()
        {
            InitializeComponent();

            // Setting SelectedIndex throws ArgumentOutOfRangeException unless the list already has
            // items, so this must stay after InitializeComponent.
            randomColorType.SelectedIndex = 0;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
        }

        /// <summary>
        /// 开始监听弹幕
        /// </summary>
        public void Start()
        {
            ControlBLL.start();
        }

        /// <summary>
        /// 停止监听弹幕
        /// </summary>
        public void Stop()
        {
            ControlBLL.stop();
        }

        /// <summary>
        /// 描边选项仅在使用描边时可用
        /// </summary>
        public void refreshOutLineState()
        {
            // CheckedChanged fires only when the value changes, so callers that set the checkbox
            // call this directly to bring all three controls in line.
            outLineAlpha.Enabled = useOutLineCheckBox.Checked;
            outlineColorPanel.Enabled = useOutLineCheckBox.Checked;
            outlineSizeValue.Enabled = useOutLineCheckBox.Checked;
        }

        /// <summary>
        /// On Cancel the panel keeps its colour. The dialog object is reused, so it opens on the
        /// last colour that was picked.
        /// </summary>
        private void chooseColor(ColorDialog dialog, Panel panel)
        {
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                panel.BackColor = dialog.Color;
            }
        }

        private void fontButton_Click(object sender, EventArgs e)
        {
            if (fontDialog.ShowDialog() == DialogResult.OK)
            {
                // Only the font name reaches the button; the dialog's style flags are not copied
                // here.
                fontButton.Text = fontDialog.Font.Name;
                // Font.Size is a float, and Math.Round rounds halves to even: 10.5 becomes 10,
                // 11.5 becomes 12. NumericUpDown throws if the result lies outside its Minimum and
                // Maximum.
                sizeNumericUpDown.Value = (int)Math.Round(fontDialog.Font.Size);
            }
        }

        private void foreColorPanel_Click(object sender, EventArgs e)
        {
            chooseColor(foreColorDialog, foreColorPanel);
        }

        private void backgroundPanel_Click(object sender, EventArgs e)
        {
            chooseColor(backgroundColorDialog, backgroundPanel);
        }

        private void outlineColorPanel_Click(object sender, EventArgs e)
        {
            chooseColor(outLineColorDialog, outlineColorPanel);
        }

        private void randomColorCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            randomColorType.Enabled = randomColorCheckBox.Checked;
        }

        private void useOutLineCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            refreshOutLineState();
        }

        private void folderButton_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                toolboxFolderLabel.Text = folderBrowserDialog.SelectedPath;
            }
        }

        private void testButton_Click(object sender, EventArgs e)
        {
            ControlBLL.test();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // 数字框 (confirm 里也按数字读取) 不是数字时不应用设置, 对话框保持打开
            int showSecond, showSize, alpha;
            // The three opacity boxes are parsed into one throwaway variable only to check that
            // they are numbers; their range is not checked. Because of ||, the first failure stops
            // the checks.
            if (!int.TryParse(showSecondTextBox.Text.Trim(), out showSecond) || !int.TryParse(showSizeTextBox.Text.Trim(), out showSize)
                || !int.TryParse(foreColorAlpha.Text, out alpha) || !int.TryParse(backGroundAlpha.Text, out alpha) || !int.TryParse(outLineAlpha.Text, out alpha))
            {
                MessageBox.Show("显示秒数, 显示条数和透明度请填写数字");
                return;
            }
            // Every field is assigned before the confirm call below, which sends the settings.
            PandaThanksBLL.RoomName = roomNameTextBox.Text.Trim();
            PandaThanksBLL.ThanksString = thanksStringTextBox.Text.Trim();
            PandaThanksBLL.NoThanksString = noThanksStringTextBox.Text.Trim();
            PandaThanksBLL.ShowSecond = showSecond;
            PandaThanksBLL.ShowSize = showSize;
            PandaThanksBLL.isNoThanks = noThanksStringCheckBox.Checked;
            PandaThanksBLL.isUseToolBox = useToolBoxCheckBox.Checked;
            PandaThanksBLL.isSaveRecord = toolboxSaveRecordCheckBox.Checked;
            // While the label still shows its placeholder, saveFolderDir keeps its previous value
            // and is not cleared.
            if (!toolboxFolderLabel.Text.Contains("未选择"))
            {
                PandaThanksBLL.saveFolderDir = toolboxFolderLabel.Text;
            }
            // Only the Longzhu-flower radio button gives LONGZHU_FLOWER; every other state gives
            // NONE.
            PandaThanksBLL.giftLimitMode = giftLimitLongzhuFlowerRadioButton.Checked ? GiftLimit.LONGZHU_FLOWER : GiftLimit.NONE;
            PandaThanksBLL.isASCII = useASCIICheckBox.Checked;

            // 设置发给这个窗体所属的窗口
            PandaThanksBLL.confirm(PandaThanksBLL.blls.Find(b => b.form == this).hwnd);
            // This is set only after confirm has returned, so the dialog closes once the settings
            // have been sent.
            this.DialogResult = DialogResult.OK;
        }
    }
}
