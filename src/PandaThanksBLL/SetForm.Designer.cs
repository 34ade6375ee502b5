namespace PandaThanksBLL
{
    partial class SetForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.fontGroupBox = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.fontButton = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.sizeNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.foreColorPanel = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.foreColorAlpha = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.backgroundPanel = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.backGroundAlpha = new System.Windows.Forms.TextBox();
            this.isB = new System.Windows.Forms.CheckBox();
            this.isI = new System.Windows.Forms.CheckBox();
            this.isU = new System.Windows.Forms.CheckBox();
            this.randomColorCheckBox = new System.Windows.Forms.CheckBox();
            this.randomColorType = new System.Windows.Forms.ComboBox();
            this.outLineGroupBox = new System.Windows.Forms.GroupBox();
            this.useOutLineCheckBox = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.outLineAlpha = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.outlineColorPanel = new System.Windows.Forms.Panel();
            this.label9 = new System.Windows.Forms.Label();
            this.outlineSizeValue = new System.Windows.Forms.NumericUpDown();
            this.thanksGroupBox = new System.Windows.Forms.GroupBox();
            this.label10 = new System.Windows.Forms.Label();
            this.roomNameTextBox = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.thanksStringTextBox = new System.Windows.Forms.TextBox();
            this.noThanksStringCheckBox = new System.Windows.Forms.CheckBox();
            this.noThanksStringTextBox = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.showSecondTextBox = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.showSizeTextBox = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.toolboxGroupBox = new System.Windows.Forms.GroupBox();
            this.useToolBoxCheckBox = new System.Windows.Forms.CheckBox();
            this.toolboxSaveRecordCheckBox = new System.Windows.Forms.CheckBox();
            this.label15 = new System.Windows.Forms.Label();
            this.toolboxFolderLabel = new System.Windows.Forms.Label();
            this.folderButton = new System.Windows.Forms.Button();
            this.giftLimitGroupBox = new System.Windows.Forms.GroupBox();
            this.giftLimitNoneRadioButton = new System.Windows.Forms.RadioButton();
            this.giftLimitLongzhuFlowerRadioButton = new System.Windows.Forms.RadioButton();
            this.useASCIICheckBox = new System.Windows.Forms.CheckBox();
            this.testButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.foreColorDialog = new System.Windows.Forms.ColorDialog();
            this.backgroundColorDialog = new System.Windows.Forms.ColorDialog();
            this.outLineColorDialog = new System.Windows.Forms.ColorDialog();
            this.fontDialog = new System.Windows.Forms.FontDialog();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.fontGroupBox.SuspendLayout();
            this.outLineGroupBox.SuspendLayout();
            this.thanksGroupBox.SuspendLayout();
            this.toolboxGroupBox.SuspendLayout();
            this.giftLimitGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sizeNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.outlineSizeValue)).BeginInit();
            this.SuspendLayout();
            // 
            // fontGroupBox
            // 
            this.fontGroupBox.Controls.Add(this.randomColorType);
            this.fontGroupBox.Controls.Add(this.randomColorCheckBox);
            this.fontGroupBox.Controls.Add(this.isU);
            this.fontGroupBox.Controls.Add(this.isI);
            this.fontGroupBox.Controls.Add(this.isB);
            this.fontGroupBox.Controls.Add(this.backGroundAlpha);
            this.fontGroupBox.Controls.Add(this.label6);
            this.fontGroupBox.Controls.Add(this.backgroundPanel);
            this.fontGroupBox.Controls.Add(this.label5);
            this.fontGroupBox.Controls.Add(this.foreColorAlpha);
            this.fontGroupBox.Controls.Add(this.label4);
            this.fontGroupBox.Controls.Add(this.foreColorPanel);
            this.fontGroupBox.Controls.Add(this.label3);
            this.fontGroupBox.Controls.Add(this.sizeNumericUpDown);
            this.fontGroupBox.Controls.Add(this.label2);
            this.fontGroupBox.Controls.Add(this.fontButton);
            this.fontGroupBox.Controls.Add(this.label1);
            this.fontGroupBox.Location = new System.Drawing.Point(12, 12);
            this.fontGroupBox.Name = "fontGroupBox";
            this.fontGroupBox.Size = new System.Drawing.Size(492, 110);
            this.fontGroupBox.TabIndex = 2;
            this.fontGroupBox.TabStop = false;
            this.fontGroupBox.Text = "字体设置";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.Text = "字体";
            // 
            // fontButton
            // 
            this.fontButton.Location = new System.Drawing.Point(50, 19);
            this.fontButton.Name = "fontButton";
            this.fontButton.Size = new System.Drawing.Size(150, 23);
            this.fontButton.TabIndex = 0;
            this.fontButton.Text = "微软雅黑";
            this.fontButton.UseVisualStyleBackColor = true;
            this.fontButton.Click += new System.EventHandler(this.fontButton_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(220, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 12);
            this.label2.Text = "大小";
            // 
            // sizeNumericUpDown
            // 
            this.sizeNumericUpDown.Location = new System.Drawing.Point(260, 20);
            this.sizeNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.sizeNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.sizeNumericUpDown.Name = "sizeNumericUpDown";
            this.sizeNumericUpDown.Size = new System.Drawing.Size(60, 21);
            this.sizeNumericUpDown.TabIndex = 1;
            this.sizeNumericUpDown.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 55);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.Text = "文字颜色";
            // 
            // foreColorPanel
            // 
            this.foreColorPanel.BackColor = System.Drawing.Color.White;
            this.foreColorPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.foreColorPanel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.foreColorPanel.Location = new System.Drawing.Point(70, 51);
            this.foreColorPanel.Name = "foreColorPanel";
            this.foreColorPanel.Size = new System.Drawing.Size(40, 20);
            this.foreColorPanel.TabIndex = 2;
            this.foreColorPanel.Click += new System.EventHandler(this.foreColorPanel_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(120, 55);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(41, 12);
            this.label4.Text = "透明度";
            // 
            // foreColorAlpha
            // 
            this.foreColorAlpha.Location = new System.Drawing.Point(165, 51);
            this.foreColorAlpha.Name = "foreColorAlpha";
            this.foreColorAlpha.Size = new System.Drawing.Size(40, 21);
            this.foreColorAlpha.TabIndex = 3;
            this.foreColorAlpha.Text = "100";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(240, 55);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 12);
            this.label5.Text = "背景颜色";
            // 
            // backgroundPanel
            // 
            this.backgroundPanel.BackColor = System.Drawing.Color.Black;
            this.backgroundPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.backgroundPanel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.backgroundPanel.Location = new System.Drawing.Point(300, 51);
            this.backgroundPanel.Name = "backgroundPanel";
            this.backgroundPanel.Size = new System.Drawing.Size(40, 20);
            this.backgroundPanel.TabIndex = 4;
            this.backgroundPanel.Click += new System.EventHandler(this.backgroundPanel_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(350, 55);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(41, 12);
            this.label6.Text = "透明度";
            // 
            // backGroundAlpha
            // 
            this.backGroundAlpha.Location = new System.Drawing.Point(395, 51);
            this.backGroundAlpha.Name = "backGroundAlpha";
            this.backGroundAlpha.Size = new System.Drawing.Size(40, 21);
            this.backGroundAlpha.TabIndex = 5;
            this.backGroundAlpha.Text = "0";
            // 
            // isB
            // 
            this.isB.AutoSize = true;
            this.isB.Location = new System.Drawing.Point(10, 82);
            this.isB.Name = "isB";
            this.isB.Size = new System.Drawing.Size(48, 16);
            this.isB.TabIndex = 6;
            this.isB.Text = "粗体";
            this.isB.UseVisualStyleBackColor = true;
            // 
            // isI
            // 
            this.isI.AutoSize = true;
            this.isI.Location = new System.Drawing.Point(70, 82);
            this.isI.Name = "isI";
            this.isI.Size = new System.Drawing.Size(48, 16);
            this.isI.TabIndex = 7;
            this.isI.Text = "斜体";
            this.isI.UseVisualStyleBackColor = true;
            // 
            // isU
            // 
            this.isU.AutoSize = true;
            this.isU.Location = new System.Drawing.Point(130, 82);
            this.isU.Name = "isU";
            this.isU.Size = new System.Drawing.Size(60, 16);
            this.isU.TabIndex = 8;
            this.isU.Text = "下划线";
            this.isU.UseVisualStyleBackColor = true;
            // 
            // randomColorCheckBox
            // 
            this.randomColorCheckBox.AutoSize = true;
            this.randomColorCheckBox.Location = new System.Drawing.Point(220, 82);
            this.randomColorCheckBox.Name = "randomColorCheckBox";
            this.randomColorCheckBox.Size = new System.Drawing.Size(72, 16);
            this.randomColorCheckBox.TabIndex = 9;
            this.randomColorCheckBox.Text = "随机颜色";
            this.randomColorCheckBox.UseVisualStyleBackColor = true;
            this.randomColorCheckBox.CheckedChanged += new System.EventHandler(this.randomColorCheckBox_CheckedChanged);
            // 
            // randomColorType
            // 
            this.randomColorType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.randomColorType.Enabled = false;
            this.randomColorType.FormattingEnabled = true;
            this.randomColorType.Items.AddRange(new object[] {
            "任意颜色",
            "浅色",
            "深色"});
            this.randomColorType.Location = new System.Drawing.Point(300, 79);
            this.randomColorType.Name = "randomColorType";
            this.randomColorType.Size = new System.Drawing.Size(100, 20);
            this.randomColorType.TabIndex = 10;
            // 
            // outLineGroupBox
            // 
            this.outLineGroupBox.Controls.Add(this.outlineSizeValue);
            this.outLineGroupBox.Controls.Add(this.label9);
            this.outLineGroupBox.Controls.Add(this.outlineColorPanel);
            this.outLineGroupBox.Controls.Add(this.label8);
            this.outLineGroupBox.Controls.Add(this.outLineAlpha);
            this.outLineGroupBox.Controls.Add(this.label7);
            this.outLineGroupBox.Controls.Add(this.useOutLineCheckBox);
            this.outLineGroupBox.Location = new System.Drawing.Point(12, 128);
            this.outLineGroupBox.Name = "outLineGroupBox";
            this.outLineGroupBox.Size = new System.Drawing.Size(492, 55);
            this.outLineGroupBox.TabIndex = 1;
            this.outLineGroupBox.TabStop = false;
            this.outLineGroupBox.Text = "描边";
            // 
            // useOutLineCheckBox
            // 
            this.useOutLineCheckBox.AutoSize = true;
            this.useOutLineCheckBox.Location = new System.Drawing.Point(10, 24);
            this.useOutLineCheckBox.Name = "useOutLineCheckBox";
            this.useOutLineCheckBox.Size = new System.Drawing.Size(72, 16);
            this.useOutLineCheckBox.TabIndex = 0;
            this.useOutLineCheckBox.Text = "使用描边";
            this.useOutLineCheckBox.UseVisualStyleBackColor = true;
            this.useOutLineCheckBox.CheckedChanged += new System.EventHandler(this.useOutLineCheckBox_CheckedChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(100, 26);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(41, 12);
            this.label7.Text = "透明度";
            // 
            // outLineAlpha
            // 
            this.outLineAlpha.Location = new System.Drawing.Point(145, 22);
            this.outLineAlpha.Name = "outLineAlpha";
            this.outLineAlpha.Size = new System.Drawing.Size(40, 21);
            this.outLineAlpha.TabIndex = 1;
            this.outLineAlpha.Text = "100";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(205, 26);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(29, 12);
            this.label8.Text = "颜色";
            // 
            // outlineColorPanel
            // 
            this.outlineColorPanel.BackColor = System.Drawing.Color.Black;
            this.outlineColorPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.outlineColorPanel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.outlineColorPanel.Location = new System.Drawing.Point(245, 22);
            this.outlineColorPanel.Name = "outlineColorPanel";
            this.outlineColorPanel.Size = new System.Drawing.Size(40, 20);
            this.outlineColorPanel.TabIndex = 2;
            this.outlineColorPanel.Click += new System.EventHandler(this.outlineColorPanel_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(300, 26);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(29, 12);
            this.label9.Text = "大小";
            // 
            // outlineSizeValue
            // 
            this.outlineSizeValue.Location = new System.Drawing.Point(340, 22);
            this.outlineSizeValue.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.outlineSizeValue.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.outlineSizeValue.Name = "outlineSizeValue";
            this.outlineSizeValue.Size = new System.Drawing.Size(60, 21);
            this.outlineSizeValue.TabIndex = 3;
            this.outlineSizeValue.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // thanksGroupBox
            // 
            this.thanksGroupBox.Controls.Add(this.label14);
            this.thanksGroupBox.Controls.Add(this.showSizeTextBox);
            this.thanksGroupBox.Controls.Add(this.label13);
            this.thanksGroupBox.Controls.Add(this.showSecondTextBox);
            this.thanksGroupBox.Controls.Add(this.label12);
            this.thanksGroupBox.Controls.Add(this.noThanksStringTextBox);
            this.thanksGroupBox.Controls.Add(this.noThanksStringCheckBox);
            this.thanksGroupBox.Controls.Add(this.thanksStringTextBox);
            this.thanksGroupBox.Controls.Add(this.label11);
            this.thanksGroupBox.Controls.Add(this.roomNameTextBox);
            this.thanksGroupBox.Controls.Add(this.label10);
            this.thanksGroupBox.Location = new System.Drawing.Point(12, 189);
            this.thanksGroupBox.Name = "thanksGroupBox";
            this.thanksGroupBox.Size = new System.Drawing.Size(492, 250);
            this.thanksGroupBox.TabIndex = 0;
            this.thanksGroupBox.TabStop = false;
            this.thanksGroupBox.Text = "答谢设置";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(10, 24);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(41, 12);
            this.label10.Text = "房间号";
            // 
            // roomNameTextBox
            // 
            this.roomNameTextBox.Location = new System.Drawing.Point(90, 20);
            this.roomNameTextBox.Name = "roomNameTextBox";
            this.roomNameTextBox.Size = new System.Drawing.Size(390, 21);
            this.roomNameTextBox.TabIndex = 0;
            this.roomNameTextBox.Text = "";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(10, 50);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(53, 12);
            this.label11.Text = "答谢模板";
            // 
            // thanksStringTextBox
            // 
            this.thanksStringTextBox.Location = new System.Drawing.Point(90, 47);
            this.thanksStringTextBox.Multiline = true;
            this.thanksStringTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.thanksStringTextBox.Name = "thanksStringTextBox";
            this.thanksStringTextBox.Size = new System.Drawing.Size(390, 70);
            this.thanksStringTextBox.TabIndex = 1;
            this.thanksStringTextBox.Text = "感谢$sender$赠送的$num$个$gift$";
            // 
            // noThanksStringCheckBox
            // 
            this.noThanksStringCheckBox.AutoSize = true;
            this.noThanksStringCheckBox.Location = new System.Drawing.Point(10, 124);
            this.noThanksStringCheckBox.Name = "noThanksStringCheckBox";
            this.noThanksStringCheckBox.Size = new System.Drawing.Size(60, 16);
            this.noThanksStringCheckBox.TabIndex = 2;
            this.noThanksStringCheckBox.Text = "欢迎语";
            this.noThanksStringCheckBox.UseVisualStyleBackColor = true;
            // 
            // noThanksStringTextBox
            // 
            this.noThanksStringTextBox.Location = new System.Drawing.Point(90, 123);
            this.noThanksStringTextBox.Multiline = true;
            this.noThanksStringTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.noThanksStringTextBox.Name = "noThanksStringTextBox";
            this.noThanksStringTextBox.Size = new System.Drawing.Size(390, 70);
            this.noThanksStringTextBox.TabIndex = 3;
            this.noThanksStringTextBox.Text = "o(∩_∩)o 欢迎送礼物";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(10, 205);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(53, 12);
            this.label12.Text = "显示秒数";
            // 
            // showSecondTextBox
            // 
            this.showSecondTextBox.Location = new System.Drawing.Point(90, 201);
            this.showSecondTextBox.Name = "showSecondTextBox";
            this.showSecondTextBox.Size = new System.Drawing.Size(60, 21);
            this.showSecondTextBox.TabIndex = 4;
            this.showSecondTextBox.Text = "10";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(170, 205);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(53, 12);
            this.label13.Text = "显示条数";
            // 
            // showSizeTextBox
            // 
            this.showSizeTextBox.Location = new System.Drawing.Point(230, 201);
            this.showSizeTextBox.Name = "showSizeTextBox";
            this.showSizeTextBox.Size = new System.Drawing.Size(60, 21);
            this.showSizeTextBox.TabIndex = 5;
            this.showSizeTextBox.Text = "10";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(10, 230);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(443, 12);
            this.label14.Text = "每行一条, 随机选用; $sender$ 赠送者, $num$ 个数, $gift$ 礼物, {换行} 换行";
            // 
            // toolboxGroupBox
            // 
            this.toolboxGroupBox.Controls.Add(this.folderButton);
            this.toolboxGroupBox.Controls.Add(this.toolboxFolderLabel);
            this.toolboxGroupBox.Controls.Add(this.label15);
            this.toolboxGroupBox.Controls.Add(this.toolboxSaveRecordCheckBox);
            this.toolboxGroupBox.Controls.Add(this.useToolBoxCheckBox);
            this.toolboxGroupBox.Location = new System.Drawing.Point(12, 445);
            this.toolboxGroupBox.Name = "toolboxGroupBox";
            this.toolboxGroupBox.Size = new System.Drawing.Size(492, 75);
            this.toolboxGroupBox.TabIndex = 3;
            this.toolboxGroupBox.TabStop = false;
            this.toolboxGroupBox.Text = "弹幕工具台";
            // 
            // useToolBoxCheckBox
            // 
            this.useToolBoxCheckBox.AutoSize = true;
            this.useToolBoxCheckBox.Location = new System.Drawing.Point(10, 22);
            this.useToolBoxCheckBox.Name = "useToolBoxCheckBox";
            this.useToolBoxCheckBox.Size = new System.Drawing.Size(108, 16);
            this.useToolBoxCheckBox.TabIndex = 0;
            this.useToolBoxCheckBox.Text = "使用弹幕工具台";
            this.useToolBoxCheckBox.UseVisualStyleBackColor = true;
            // 
            // toolboxSaveRecordCheckBox
            // 
            this.toolboxSaveRecordCheckBox.AutoSize = true;
            this.toolboxSaveRecordCheckBox.Location = new System.Drawing.Point(150, 22);
            this.toolboxSaveRecordCheckBox.Name = "toolboxSaveRecordCheckBox";
            this.toolboxSaveRecordCheckBox.Size = new System.Drawing.Size(72, 16);
            this.toolboxSaveRecordCheckBox.TabIndex = 1;
            this.toolboxSaveRecordCheckBox.Text = "保存记录";
            this.toolboxSaveRecordCheckBox.UseVisualStyleBackColor = true;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(10, 50);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(53, 12);
            this.label15.Text = "保存位置";
            // 
            // toolboxFolderLabel
            // 
            this.toolboxFolderLabel.AutoSize = true;
            this.toolboxFolderLabel.Location = new System.Drawing.Point(70, 50);
            this.toolboxFolderLabel.Name = "toolboxFolderLabel";
            this.toolboxFolderLabel.Size = new System.Drawing.Size(41, 12);
            this.toolboxFolderLabel.Text = "未选择";
            // 
            // folderButton
            // 
            this.folderButton.Location = new System.Drawing.Point(410, 44);
            this.folderButton.Name = "folderButton";
            this.folderButton.Size = new System.Drawing.Size(70, 23);
            this.folderButton.TabIndex = 2;
            this.folderButton.Text = "选择...";
            this.folderButton.UseVisualStyleBackColor = true;
            this.folderButton.Click += new System.EventHandler(this.folderButton_Click);
            // 
            // giftLimitGroupBox
            // 
            this.giftLimitGroupBox.Controls.Add(this.giftLimitLongzhuFlowerRadioButton);
            this.giftLimitGroupBox.Controls.Add(this.giftLimitNoneRadioButton);
            this.giftLimitGroupBox.Location = new System.Drawing.Point(12, 526);
            this.giftLimitGroupBox.Name = "giftLimitGroupBox";
            this.giftLimitGroupBox.Size = new System.Drawing.Size(492, 48);
            this.giftLimitGroupBox.TabIndex = 4;
            this.giftLimitGroupBox.TabStop = false;
            this.giftLimitGroupBox.Text = "礼物限制";
            // 
            // giftLimitNoneRadioButton
            // 
            this.giftLimitNoneRadioButton.AutoSize = true;
            this.giftLimitNoneRadioButton.Checked = true;
            this.giftLimitNoneRadioButton.Location = new System.Drawing.Point(10, 20);
            this.giftLimitNoneRadioButton.Name = "giftLimitNoneRadioButton";
            this.giftLimitNoneRadioButton.Size = new System.Drawing.Size(36, 16);
            this.giftLimitNoneRadioButton.TabIndex = 0;
            this.giftLimitNoneRadioButton.TabStop = true;
            this.giftLimitNoneRadioButton.Text = "无";
            this.giftLimitNoneRadioButton.UseVisualStyleBackColor = true;
            // 
            // giftLimitLongzhuFlowerRadioButton
            // 
            this.giftLimitLongzhuFlowerRadioButton.AutoSize = true;
            this.giftLimitLongzhuFlowerRadioButton.Location = new System.Drawing.Point(80, 20);
            this.giftLimitLongzhuFlowerRadioButton.Name = "giftLimitLongzhuFlowerRadioButton";
            this.giftLimitLongzhuFlowerRadioButton.Size = new System.Drawing.Size(72, 16);
            this.giftLimitLongzhuFlowerRadioButton.TabIndex = 1;
            this.giftLimitLongzhuFlowerRadioButton.TabStop = true;
            this.giftLimitLongzhuFlowerRadioButton.Text = "龙珠鲜花";
            this.giftLimitLongzhuFlowerRadioButton.UseVisualStyleBackColor = true;
            // 
            // useASCIICheckBox
            // 
            this.useASCIICheckBox.AutoSize = true;
            this.useASCIICheckBox.Location = new System.Drawing.Point(12, 588);
            this.useASCIICheckBox.Name = "useASCIICheckBox";
            this.useASCIICheckBox.Size = new System.Drawing.Size(102, 16);
            this.useASCIICheckBox.TabIndex = 5;
            this.useASCIICheckBox.Text = "使用ASCII编码";
            this.useASCIICheckBox.UseVisualStyleBackColor = true;
            // 
            // testButton
            // 
            this.testButton.Location = new System.Drawing.Point(254, 584);
            this.testButton.Name = "testButton";
            this.testButton.Size = new System.Drawing.Size(75, 23);
            this.testButton.TabIndex = 6;
            this.testButton.Text = "测试";
            this.testButton.UseVisualStyleBackColor = true;
            this.testButton.Click += new System.EventHandler(this.testButton_Click);
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(340, 584);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 7;
            this.okButton.Text = "确定";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(424, 584);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 8;
            this.cancelButton.Text = "取消";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // SetForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(516, 620);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.testButton);
            this.Controls.Add(this.useASCIICheckBox);
            this.Controls.Add(this.giftLimitGroupBox);
            this.Controls.Add(this.toolboxGroupBox);
            this.Controls.Add(this.thanksGroupBox);
            this.Controls.Add(this.outLineGroupBox);
            this.Controls.Add(this.fontGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "SetForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "答谢设置";
            this.fontGroupBox.ResumeLayout(false);
            this.fontGroupBox.PerformLayout();
            this.outLineGroupBox.ResumeLayout(false);
            this.outLineGroupBox.PerformLayout();
            this.thanksGroupBox.ResumeLayout(false);
            this.thanksGroupBox.PerformLayout();
            this.toolboxGroupBox.ResumeLayout(false);
            this.toolboxGroupBox.PerformLayout();
            this.giftLimitGroupBox.ResumeLayout(false);
            this.giftLimitGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sizeNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.outlineSizeValue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.GroupBox fontGroupBox;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.Button fontButton;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.NumericUpDown sizeNumericUpDown;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.Panel foreColorPanel;
        private System.Windows.Forms.Label label4;
        public System.Windows.Forms.TextBox foreColorAlpha;
        private System.Windows.Forms.Label label5;
        public System.Windows.Forms.Panel backgroundPanel;
        private System.Windows.Forms.Label label6;
        public System.Windows.Forms.TextBox backGroundAlpha;
        public System.Windows.Forms.CheckBox isB;
        public System.Windows.Forms.CheckBox isI;
        public System.Windows.Forms.CheckBox isU;
        public System.Windows.Forms.CheckBox randomColorCheckBox;
        public System.Windows.Forms.ComboBox randomColorType;
        private System.Windows.Forms.GroupBox outLineGroupBox;
        public System.Windows.Forms.CheckBox useOutLineCheckBox;
        private System.Windows.Forms.Label label7;
        public System.Windows.Forms.TextBox outLineAlpha;
        private System.Windows.Forms.Label label8;
        public System.Windows.Forms.Panel outlineColorPanel;
        private System.Windows.Forms.Label label9;
        public System.Windows.Forms.NumericUpDown outlineSizeValue;
        private System.Windows.Forms.GroupBox thanksGroupBox;
        private System.Windows.Forms.Label label10;
        public System.Windows.Forms.TextBox roomNameTextBox;
        private System.Windows.Forms.Label label11;
        public System.Windows.Forms.TextBox thanksStringTextBox;
        public System.Windows.Forms.CheckBox noThanksStringCheckBox;
        public System.Windows.Forms.TextBox noThanksStringTextBox;
        private System.Windows.Forms.Label label12;
        public System.Windows.Forms.TextBox showSecondTextBox;
        private System.Windows.Forms.Label label13;
        public System.Windows.Forms.TextBox showSizeTextBox;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.GroupBox toolboxGroupBox;
        public System.Windows.Forms.CheckBox useToolBoxCheckBox;
        public System.Windows.Forms.CheckBox toolboxSaveRecordCheckBox;
        private System.Windows.Forms.Label label15;
        public System.Windows.Forms.Label toolboxFolderLabel;
        private System.Windows.Forms.Button folderButton;
        private System.Windows.Forms.GroupBox giftLimitGroupBox;
        public System.Windows.Forms.RadioButton giftLimitNoneRadioButton;
        public System.Windows.Forms.RadioButton giftLimitLongzhuFlowerRadioButton;
        public System.Windows.Forms.CheckBox useASCIICheckBox;
        private System.Windows.Forms.Button testButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        public System.Windows.Forms.ColorDialog foreColorDialog;
        public System.Windows.Forms.ColorDialog backgroundColorDialog;
        public System.Windows.Forms.ColorDialog outLineColorDialog;
        private System.Windows.Forms.FontDialog fontDialog;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
    }
}
