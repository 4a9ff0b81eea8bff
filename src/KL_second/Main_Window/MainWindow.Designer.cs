namespace KL_second.Main_Window
{
    partial class MainWindow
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.topPanel = new System.Windows.Forms.Panel();
            this.portButton = new System.Windows.Forms.Button();
            this.portLabel = new System.Windows.Forms.Label();
            this.fromLabel = new System.Windows.Forms.Label();
            this.fromUpDown = new System.Windows.Forms.NumericUpDown();
            this.toLabel = new System.Windows.Forms.Label();
            this.toUpDown = new System.Windows.Forms.NumericUpDown();
            this.searchButton = new System.Windows.Forms.Button();
            this.stopButton = new System.Windows.Forms.Button();
            this.leftPanel = new System.Windows.Forms.Panel();
            this.klListBox = new System.Windows.Forms.ListBox();
            this.klButtonsPanel = new System.Windows.Forms.Panel();
            this.resetKlButton = new System.Windows.Forms.Button();
            this.resetLsButton = new System.Windows.Forms.Button();
            this.klCommandButton = new System.Windows.Forms.Button();
            this.klStateList = new KL_second.View.ListViewNF();
            this.propertyColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.valueColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.moduleTable = new KL_second.View.ListViewNF();
            this.moduleMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.eventList = new KL_second.View.ListViewNF();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.topPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fromUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toUpDown)).BeginInit();
            this.leftPanel.SuspendLayout();
            this.klButtonsPanel.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.stopButton);
            this.topPanel.Controls.Add(this.searchButton);
            this.topPanel.Controls.Add(this.toUpDown);
            this.topPanel.Controls.Add(this.toLabel);
            this.topPanel.Controls.Add(this.fromUpDown);
            this.topPanel.Controls.Add(this.fromLabel);
            this.topPanel.Controls.Add(this.portLabel);
            this.topPanel.Controls.Add(this.portButton);
            this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new System.Drawing.Size(1200, 40);
            // 
            // portButton
            // 
            this.portButton.Location = new System.Drawing.Point(8, 7);
            this.portButton.Name = "portButton";
            this.portButton.Size = new System.Drawing.Size(80, 26);
            this.portButton.TabIndex = 0;
            this.portButton.Text = "Порт";
            this.portButton.UseVisualStyleBackColor = true;
            this.portButton.Click += new System.EventHandler(this.PortButton_Click);
            // 
            // portLabel
            // 
            this.portLabel.Location = new System.Drawing.Point(96, 12);
            this.portLabel.Name = "portLabel";
            this.portLabel.Size = new System.Drawing.Size(220, 20);
            this.portLabel.Text = "Порт не открыт";
            // 
            // fromLabel
            // 
            this.fromLabel.Location = new System.Drawing.Point(324, 12);
            this.fromLabel.Name = "fromLabel";
            this.fromLabel.Size = new System.Drawing.Size(90, 20);
            this.fromLabel.Text = "Адреса КЛ с";
            // 
            // fromUpDown
            // 
            this.fromUpDown.Location = new System.Drawing.Point(416, 9);
            this.fromUpDown.Maximum = new decimal(new int[] { 247, 0, 0, 0 });
            this.fromUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.fromUpDown.Name = "fromUpDown";
            this.fromUpDown.Size = new System.Drawing.Size(60, 22);
            this.fromUpDown.TabIndex = 1;
            this.fromUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // toLabel
            // 
            this.toLabel.Location = new System.Drawing.Point(482, 12);
            this.toLabel.Name = "toLabel";
            this.toLabel.Size = new System.Drawing.Size(26, 20);
            this.toLabel.Text = "по";
            // 
            // toUpDown
            // 
            this.toUpDown.Location = new System.Drawing.Point(510, 9);
            this.toUpDown.Maximum = new decimal(new int[] { 247, 0, 0, 0 });
            this.toUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.toUpDown.Name = "toUpDown";
            this.toUpDown.Size = new System.Drawing.Size(60, 22);
            this.toUpDown.TabIndex = 2;
            this.toUpDown.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // searchButton
            // 
            this.searchButton.Location = new System.Drawing.Point(582, 7);
            this.searchButton.Name = "searchButton";
            this.searchButton.Size = new System.Drawing.Size(90, 26);
            this.searchButton.TabIndex = 3;
            this.searchButton.Text = "Поиск КЛ";
            this.searchButton.UseVisualStyleBackColor = true;
            this.searchButton.Click += new System.EventHandler(this.SearchButton_Click);
            // 
            // stopButton
            // 
            this.stopButton.Enabled = false;
            this.stopButton.Location = new System.Drawing.Point(678, 7);
            this.stopButton.Name = "stopButton";
            this.stopButton.Size = new System.Drawing.Size(70, 26);
            this.stopButton.TabIndex = 4;
            this.stopButton.Text = "Стоп";
            this.stopButton.UseVisualStyleBackColor = true;
            this.stopButton.Click += new System.EventHandler(this.StopButton_Click);
            // 
            // leftPanel
            // 
            this.leftPanel.Controls.Add(this.klStateList);
            this.leftPanel.Controls.Add(this.klButtonsPanel);
            this.leftPanel.Controls.Add(this.klListBox);
            this.leftPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.leftPanel.Name = "leftPanel";
            this.leftPanel.Size = new System.Drawing.Size(360, 600);
            // 
            // klListBox
            // 
            this.klListBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.klListBox.ItemHeight = 16;
            this.klListBox.Name = "klListBox";
            this.klListBox.Size = new System.Drawing.Size(360, 100);
            this.klListBox.TabIndex = 5;
            this.klListBox.SelectedIndexChanged += new System.EventHandler(this.KlListBox_SelectedIndexChanged);
            // 
            // klButtonsPanel
            // 
            this.klButtonsPanel.Controls.Add(this.klCommandButton);
            this.klButtonsPanel.Controls.Add(this.resetLsButton);
            this.klButtonsPanel.Controls.Add(this.resetKlButton);
            this.klButtonsPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.klButtonsPanel.Name = "klButtonsPanel";
            this.klButtonsPanel.Size = new System.Drawing.Size(360, 36);
            // 
            // resetKlButton
            // 
            this.resetKlButton.Enabled = false;
            this.resetKlButton.Location = new System.Drawing.Point(4, 5);
            this.resetKlButton.Name = "resetKlButton";
            this.resetKlButton.Size = new System.Drawing.Size(100, 26);
            this.resetKlButton.TabIndex = 6;
            this.resetKlButton.Text = "Сброс КЛ";
            this.resetKlButton.UseVisualStyleBackColor = true;
            this.resetKlButton.Click += new System.EventHandler(this.ResetKlButton_Click);
            // 
            // resetLsButton
            // 
            this.resetLsButton.Enabled = false;
            this.resetLsButton.Location = new System.Drawing.Point(110, 5);
            this.resetLsButton.Name = "resetLsButton";
            this.resetLsButton.Size = new System.Drawing.Size(100, 26);
            this.resetLsButton.TabIndex = 7;
            this.resetLsButton.Text = "Сброс ЛС";
            this.resetLsButton.UseVisualStyleBackColor = true;
            this.resetLsButton.Click += new System.EventHandler(this.ResetLsButton_Click);
            // 
            // klCommandButton
            // 
            this.klCommandButton.Enabled = false;
            this.klCommandButton.Location = new System.Drawing.Point(216, 5);
            this.klCommandButton.Name = "klCommandButton";
            this.klCommandButton.Size = new System.Drawing.Size(110, 26);
            this.klCommandButton.TabIndex = 8;
            this.klCommandButton.Text = "Команда КЛ";
            this.klCommandButton.UseVisualStyleBackColor = true;
            this.klCommandButton.Click += new System.EventHandler(this.KlCommandButton_Click);
            // 
            // klStateList
            // 
            this.klStateList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.propertyColumnHeader,
            this.valueColumnHeader});
            this.klStateList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.klStateList.FullRowSelect = true;
            this.klStateList.GridLines = true;
            this.klStateList.Name = "klStateList";
            this.klStateList.TabIndex = 9;
            this.klStateList.UseCompatibleStateImageBehavior = false;
            this.klStateList.View = System.Windows.Forms.View.Details;
            // 
            // propertyColumnHeader
            // 
            this.propertyColumnHeader.Text = "Свойство";
            this.propertyColumnHeader.Width = 230;
            // 
            // valueColumnHeader
            // 
            this.valueColumnHeader.Text = "Значение";
            this.valueColumnHeader.Width = 110;
            // 
            // moduleTable
            // 
            this.moduleTable.ContextMenuStrip = this.moduleMenu;
            this.moduleTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.moduleTable.FullRowSelect = true;
            this.moduleTable.GridLines = true;
            this.moduleTable.Name = "moduleTable";
            this.moduleTable.TabIndex = 10;
            this.moduleTable.UseCompatibleStateImageBehavior = false;
            this.moduleTable.View = System.Windows.Forms.View.Details;
            this.moduleTable.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ModuleTable_ColumnClick);
            // 
            // moduleMenu
            // 
            this.moduleMenu.Name = "moduleMenu";
            this.moduleMenu.Opening += new System.ComponentModel.CancelEventHandler(this.ModuleMenu_Opening);
            // 
            // eventList
            // 
            this.eventList.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.eventList.FullRowSelect = true;
            this.eventList.GridLines = true;
            this.eventList.Name = "eventList";
            this.eventList.Size = new System.Drawing.Size(840, 180);
            this.eventList.TabIndex = 11;
            this.eventList.UseCompatibleStateImageBehavior = false;
            this.eventList.View = System.Windows.Forms.View.Details;
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel});
            this.statusStrip.Name = "statusStrip";
            // 
            // statusLabel
            // 
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Text = "Выберите порт";
            // 
            // MainWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1200, 720);
            this.Controls.Add(this.moduleTable);
            this.Controls.Add(this.eventList);
            this.Controls.Add(this.leftPanel);
            this.Controls.Add(this.topPanel);
            this.Controls.Add(this.statusStrip);
            this.Name = "MainWindow";
            this.Text = "КЛ";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainWindow_FormClosing);
            this.Load += new System.EventHandler(this.MainWindow_Load);
            this.topPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fromUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toUpDown)).EndInit();
            this.leftPanel.ResumeLayout(false);
            this.klButtonsPanel.ResumeLayout(false);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Panel topPanel;
        private System.Windows.Forms.Button portButton;
        private System.Windows.Forms.Label portLabel;
        private System.Windows.Forms.Label fromLabel;
        private System.Windows.Forms.NumericUpDown fromUpDown;
        private System.Windows.Forms.Label toLabel;
        private System.Windows.Forms.NumericUpDown toUpDown;
        private System.Windows.Forms.Button searchButton;
        private System.Windows.Forms.Button stopButton;
        private System.Windows.Forms.Panel leftPanel;
        private System.Windows.Forms.ListBox klListBox;
        private System.Windows.Forms.Panel klButtonsPanel;
        private System.Windows.Forms.Button resetKlButton;
        private System.Windows.Forms.Button resetLsButton;
        private System.Windows.Forms.Button klCommandButton;
        private KL_second.View.ListViewNF klStateList;
        private System.Windows.Forms.ColumnHeader propertyColumnHeader;
        private System.Windows.Forms.ColumnHeader valueColumnHeader;
        internal KL_second.View.ListViewNF moduleTable;
        private System.Windows.Forms.ContextMenuStrip moduleMenu;
        internal KL_second.View.ListViewNF eventList;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
    }
}
