/*
 * Drives PandaThanksBLL.Command with text commands in the same process. "init:N" registers window
 * N, "Set:N" followed by {|}-separated fields fills that window's form and the plugin fields, and
 * "ShowForm:N" runs the modal dialog and returns its result. The return codes seen here are 0 for
 * success or OK, 1 for Cancel, and 10 for a window that was never initialised. All tests share the
 * static plugin state and its forms, which is why the assembly attribute turns off parallel test
 * runs.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PandaThanksBLL.Tests
{
    public class CommandTests
    {
        /// <summary>
        /// Field order, traced against the asserts: font, fore colour, size, fore opacity,
        /// background colour, background opacity, random colour, random type, bold, italic,
        /// underline, outline, outline opacity, outline colour, outline size, room, thanks,
        /// no-thanks, seconds, size, no-thanks flag, toolbox, save record, folder, gift limit. The
        /// room is " 12345 " with spaces, and the gift-limit field 31 is expected to give
        /// LONGZHU_FLOWER.
        /// </summary>
        private const string SetLine = "Set:0{|}宋体{|}-65536{|}36{|}80{|}-16777216{|}40{|}1{|}2{|}1{|}0{|}1{|}1{|}70{|}-16711936{|}3"
            + "{|} 12345 {|}谢谢$sender$的$gift${|}欢迎{|}15{|}5{|}1{|}1{|}0{|}/tmp/record{|}31";

        [Fact]
        public void SetAppliesAllFieldsToFormAndPlugin()
        {
            // The window must be initialised first; Set on an unknown window answers 10.
            Assert.Equal(0, PandaThanksBLL.Command("init:0"));
            Assert.Equal(0, PandaThanksBLL.Command(SetLine));

            SetForm f = PandaThanksBLL.form.form;
            Assert.Equal("宋体", f.fontButton.Text);
            Assert.Equal(-65536, f.foreColorPanel.BackColor.ToArgb());
            // The colour goes to both the panel and its dialog, so reopening the dialog starts
            // from the current colour.
            Assert.Equal(-65536, f.foreColorDialog.Color.ToArgb());
            Assert.Equal(36, f.sizeNumericUpDown.Value);
            Assert.Equal("80", f.foreColorAlpha.Text);
            Assert.Equal(-16777216, f.backgroundPanel.BackColor.ToArgb());
            Assert.Equal("40", f.backGroundAlpha.Text);
            Assert.True(f.randomColorCheckBox.Checked);
            // This passes only because checking the box through Set raises CheckedChanged, which
            // enables the type list.
            Assert.True(f.randomColorType.Enabled);
            Assert.Equal(2, f.randomColorType.SelectedIndex);
            Assert.True(f.isB.Checked);
            Assert.False(f.isI.Checked);
            Assert.True(f.isU.Checked);
            Assert.True(f.useOutLineCheckBox.Checked);
            Assert.Equal("70", f.outLineAlpha.Text);
            Assert.Equal(-16711936, f.outlineColorPanel.BackColor.ToArgb());
            Assert.Equal(3, f.outlineSizeValue.Value);
            Assert.Equal("12345", f.roomNameTextBox.Text);
            Assert.True(f.noThanksStringCheckBox.Checked);
            Assert.True(f.useToolBoxCheckBox.Checked);
            Assert.False(f.toolboxSaveRecordCheckBox.Checked);
            Assert.Equal("/tmp/record", f.toolboxFolderLabel.Text);
            Assert.True(f.giftLimitLongzhuFlowerRadioButton.Checked);

            Assert.Equal("12345", PandaThanksBLL.RoomName);
            Assert.Equal("谢谢$sender$的$gift$", PandaThanksBLL.ThanksString);
            Assert.Equal("欢迎", PandaThanksBLL.NoThanksString);
            Assert.Equal(15, PandaThanksBLL.ShowSecond);
            Assert.Equal(5, PandaThanksBLL.ShowSize);
            Assert.True(PandaThanksBLL.isNoThanks);
            Assert.True(PandaThanksBLL.isUseToolBox);
            Assert.False(PandaThanksBLL.isSaveRecord);
            Assert.Equal("/tmp/record", PandaThanksBLL.saveFolderDir);
            Assert.Equal(GiftLimit.LONGZHU_FLOWER, PandaThanksBLL.giftLimitMode);
        }

        [Fact]
        public void UnknownWindowAnswers10()
        {
            // Window 424242 was never initialised, so both commands answer 10; debuginit has no
            // window number and answers 0.
            Assert.Equal(10, PandaThanksBLL.Command(SetLine.Replace("Set:0", "Set:424242")));
            Assert.Equal(10, PandaThanksBLL.Command("ShowForm:424242"));
            Assert.Equal(0, PandaThanksBLL.Command("debuginit"));
        }

        /// <summary>
        /// Command("ShowForm:0") blocks inside the modal ShowDialog loop. A Forms timer ticks on
        /// that same UI thread, so after 300 ms it edits the fields and clicks OK or Cancel. It
        /// stops itself first so that it fires only once.
        /// </summary>
        private static int showFormPressing(bool ok, string showSize = "4")
        {
            PandaThanksBLL.Command("init:0");
            SetForm f = PandaThanksBLL.form.form;
            Timer timer = new Timer();
            timer.Interval = 300;
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                f.roomNameTextBox.Text = "  67890 ";
                f.showSizeTextBox.Text = showSize;
                // Choosing None makes OK turn the gift limit from Set's LONGZHU_FLOWER back to
                // NONE.
                f.giftLimitNoneRadioButton.Checked = true;
                (ok ? f.AcceptButton : f.CancelButton).PerformClick();
            };
            timer.Start();
            return PandaThanksBLL.Command("ShowForm:0");
        }

        [Fact]
        public void ShowFormOkAppliesEditedFields()
        {
            // Set runs first, so OK must visibly replace its values: room 12345 becomes 67890,
            // size 5 becomes 4, and LONGZHU_FLOWER becomes NONE.
            PandaThanksBLL.Command(SetLine);
            Assert.Equal(0, showFormPressing(true));
            Assert.Equal("67890", PandaThanksBLL.RoomName);
            Assert.Equal(4, PandaThanksBLL.ShowSize);
            Assert.Equal(GiftLimit.NONE, PandaThanksBLL.giftLimitMode);
        }

        [Fact]
        public void ShowFormCancelAnswers1AndKeepsFields()
        {
            PandaThanksBLL.Command(SetLine);
            // Cancel applies none of the edits, and the values stay those from SetLine.
            Assert.Equal(1, showFormPressing(false));
            Assert.Equal("12345", PandaThanksBLL.RoomName);
            Assert.Equal(5, PandaThanksBLL.ShowSize);
        }

        [Fact]
        public void ShowFormOkWithoutNumberKeepsDialogOpenAndFields()
        {
            PandaThanksBLL.Command("init:0");
            PandaThanksBLL.Command(SetLine);
            // 关掉提示框, 再取消仍然打开的对话框
            Timer answer = new Timer();
            // At 1000 ms this fires after the 300 ms tick has pressed OK and the number warning is
            // showing. Any open form other than the settings form is that box: it is closed, then
            // Cancel ends ShowDialog with 1.
            answer.Interval = 1000;
            answer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(o => o != PandaThanksBLL.form.form).ToList())
                {
                    box.Close();
                    PandaThanksBLL.form.form.CancelButton.PerformClick();
                }
            };
            answer.Start();
            // An empty show-size box fails int.TryParse, so OK warns and leaves the dialog open.
            int result = showFormPressing(true, "");
            // Stopped so that it cannot fire during a later test.
            answer.Stop();
            Assert.Equal(1, result);
            Assert.Equal("12345", PandaThanksBLL.RoomName);
            Assert.Equal(5, PandaThanksBLL.ShowSize);
        }
    }
}
