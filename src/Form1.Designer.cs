using System;
using System.Drawing;
using System.Windows.Forms;

namespace HRV2
{
    partial class Form1
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            tabControl1 = new TabControl(); Patients = new TabPage(); Intervalograms = new TabPage(); Home = new TabPage();
            textBox1 = new TextBox(); groupBox1 = new GroupBox(); textBoxFamilyName = new TextBox(); textBoxGivenName = new TextBox();
            labelIdPatient = new Label(); radioButtonFemail = new RadioButton(); radioButtonMale = new RadioButton();
            textBoxYearOfBirth = new TextBox(); buttonSavePatient = new Button(); richTextBoxComments = new RichTextBox();
            labelComments = new Label(); labelYearOfBirth = new Label(); labelFamilyName = new Label(); labelIdPatientNumber = new Label();
            labelGivenName = new Label(); labelSex = new Label(); buttonCancel = new Button(); listView1 = new ListView();
            columnHeader1 = new ColumnHeader(); columnHeader2 = new ColumnHeader(); columnHeader3 = new ColumnHeader();
            columnHeader4 = new ColumnHeader(); columnHeader5 = new ColumnHeader(); columnHeader6 = new ColumnHeader();
            columnHeader7 = new ColumnHeader(); columnHeader8 = new ColumnHeader(); columnHeader9 = new ColumnHeader();
            columnHeader10 = new ColumnHeader(); columnHeader11 = new ColumnHeader(); columnHeader12 = new ColumnHeader();
            columnHeader13 = new ColumnHeader(); columnHeader14 = new ColumnHeader(); columnHeader15 = new ColumnHeader();
            columnHeader16 = new ColumnHeader(); columnHeader17 = new ColumnHeader(); columnHeader18 = new ColumnHeader();
            columnHeader19 = new ColumnHeader(); columnHeader20 = new ColumnHeader(); columnHeader21 = new ColumnHeader();
            columnHeader22 = new ColumnHeader(); columnHeader23 = new ColumnHeader(); columnHeader24 = new ColumnHeader();
            buttonAddNew = new Button(); labelSearchResults = new Label(); buttonSearch = new Button(); labelClearFilter = new Label();
            textBoxFilter = new TextBox(); labelFilter = new Label(); buttonDelete = new Button(); labelPatientString = new Label();
            dateTimePickerRecord = new DateTimePicker(); labelRecord = new Label(); buttonEmulateFile = new Button();
            listView2 = new ListView(); buttonDeleteFile = new Button(); pictureBoxFourier = new PictureBox();
            timer1 = new Timer(components); label1 = new Label(); pictureBox1 = new PictureBox(); pictureBoxCircle = new PictureBox();
            label2 = new Label(); buttonImportFile = new Button(); pictureBoxHisto = new PictureBox();
            pictureBoxLine1 = new PictureBox(); pictureBoxLine2 = new PictureBox(); pictureBoxLine3 = new PictureBox(); pictureBoxLine4 = new PictureBox();
            labelline1 = new Label(); labelline1n = new Label(); labelline2 = new Label(); labelline2n = new Label();
            labelline3 = new Label(); labelline3n = new Label(); labelline4 = new Label(); labelline4n = new Label();
            buttonNextSession = new Button(); buttonPreviousSession = new Button(); buttonResetSelection = new Button();
            labelFilterDescription = new Label(); buttonExportFile = new Button(); folderBrowserDialog2 = new FolderBrowserDialog();
            checkBoxTP = new CheckBox(); checkBoxVLF = new CheckBox(); checkBoxLF = new CheckBox(); checkBoxHF = new CheckBox();
            checkBoxLFHF = new CheckBox(); checkBoxIC = new CheckBox(); checkBoxMo = new CheckBox(); checkBoxAMo = new CheckBox();
            checkBoxMx = new CheckBox(); checkBoxInd = new CheckBox(); checkBoxAge = new CheckBox(); buttonRedraw = new Button();
            labelCharts = new Label(); labelCurrentFolder = new Label(); comboBoxFolders = new ComboBox(); buttonSaveFolder = new Button();
            textBoxNewFolder = new TextBox(); labelNewFolder = new Label(); buttonDeleteFolder = new Button(); comboBox1Patient = new ComboBox();
            labelFolder = new Label(); labelVersion = new Label(); comboBoxHH = new ComboBox(); comboBoxMM = new ComboBox();
            radioYesFolder = new RadioButton(); radioNoFolders = new RadioButton(); labelUseFoldersFor = new Label();
            buttonChangeScale = new Button(); buttonRecalculate = new Button(); buttonSourceData = new Button(); buttonData = new Button();
            timer2 = new Timer(components); buttonInstallDriver = new Button(); timer3 = new Timer(components); timer4 = new Timer(components);
            radioL0 = new RadioButton(); radioL1 = new RadioButton(); radioL2 = new RadioButton(); radioL3 = new RadioButton(); radioL4 = new RadioButton();
            labelIL = new Label(); panel1 = new Panel(); pictureBoxIVG = new PictureBox(); pictureBoxECG = new PictureBox();
            textNameOP = new TextBox(); labelNameOP = new Label(); buttonSendToOP = new Button(); timer5 = new Timer(components);
            labelName = new Label(); timer300 = new Timer(components); lastVisitLabel = new Label();

            void Put(Control parent, Control c, string name, string text, int x, int y, int w, int h)
            {
                c.Name = name; if (text != null) c.Text = text; c.Location = new Point(x, y); c.Size = new Size(w, h); parent.Controls.Add(c);
            }
            void Col(ListView lv, ColumnHeader ch, string text, int width)
            {
                ch.Text = text; ch.Width = width; lv.Columns.Add(ch);
            }

            // Form and tabs
            tabControl1.Name = "tabControl1"; tabControl1.Dock = DockStyle.Fill; tabControl1.TabIndex = 0;
            Patients.Name = "Patients"; Patients.Text = "Patients"; Patients.UseVisualStyleBackColor = true;
            Intervalograms.Name = "Intervalograms"; Intervalograms.Text = "Intervalograms"; Intervalograms.UseVisualStyleBackColor = true;
            Home.Name = "Home"; Home.Text = "Home"; Home.UseVisualStyleBackColor = true;
            tabControl1.Controls.Add(Patients); tabControl1.Controls.Add(Intervalograms); tabControl1.Controls.Add(Home);
            Name = "Form1"; Text = "HRV2"; ClientSize = new Size(1200, 640); StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(tabControl1);

            // Patients: folder row
            Put(Patients, labelCurrentFolder, "labelCurrentFolder", "Current folder", 10, 12, 90, 18);
            Put(Patients, comboBoxFolders, "comboBoxFolders", "", 105, 9, 160, 21);
            Put(Patients, buttonDeleteFolder, "buttonDeleteFolder", "Delete folder", 270, 8, 100, 23);
            Put(Patients, labelNewFolder, "labelNewFolder", "New folder", 385, 12, 75, 18);
            Put(Patients, textBoxNewFolder, "textBoxNewFolder", "", 465, 9, 110, 20);
            Put(Patients, buttonSaveFolder, "buttonSaveFolder", "Save folder", 580, 8, 125, 23);

            // Patients: list
            Put(Patients, listView1, "listView1", null, 10, 17, 700, 427);
            listView1.View = View.Details; listView1.FullRowSelect = true; listView1.GridLines = true;
            listView1.MultiSelect = false; listView1.HideSelection = false;
            Col(listView1, columnHeader1, "Id", 35);
            Col(listView1, columnHeader2, "Sex", 40);
            Col(listView1, columnHeader3, "Given name", 95);
            Col(listView1, columnHeader5, "Family name", 105);
            Col(listView1, columnHeader6, "Year of birth", 95);
            Col(listView1, columnHeader9, "Last visit", 110);
            Col(listView1, columnHeader10, "Comments", 115);
            Col(listView1, columnHeader23, "Folder", 70);
            Col(listView1, columnHeader24, "x", 25);

            // Patients: last visit, under the list
            Put(Patients, lastVisitLabel, "lastVisitLabel", "", 10, 448, 700, 18);
            Put(Patients, label1, "label1", "Intervalogram", 10, 468, 300, 18);
            Put(Patients, label2, "label2", "ECG", 320, 468, 300, 18);
            Put(Patients, pictureBoxIVG, "pictureBoxIVG", null, 10, 488, 300, 100);
            pictureBoxIVG.BackColor = Color.White; pictureBoxIVG.TabStop = false;
            Put(Patients, pictureBoxECG, "pictureBoxECG", null, 320, 488, 675, 100);
            pictureBoxECG.BackColor = Color.White; pictureBoxECG.TabStop = false;

            // Patients: filter and buttons, right of the list
            Put(Patients, labelFilter, "labelFilter", "Filter", 720, 17, 48, 18);
            Put(Patients, textBoxFilter, "textBoxFilter", "", 770, 14, 300, 20);
            Put(Patients, buttonSearch, "buttonSearch", "Search", 1080, 12, 100, 23);
            Put(Patients, labelClearFilter, "labelClearFilter", "Clear", 770, 40, 45, 18);
            labelClearFilter.ForeColor = Color.Blue; labelClearFilter.Cursor = Cursors.Hand;
            Put(Patients, labelFilterDescription, "labelFilterDescription", "Words separated by commas", 820, 40, 360, 18);
            Put(Patients, labelSearchResults, "labelSearchResults", "", 720, 62, 300, 18);
            Put(Patients, buttonAddNew, "buttonAddNew", "Add new", 720, 85, 120, 25);
            Put(Patients, buttonDelete, "buttonDelete", "Delete", 850, 85, 120, 25);

            // Patients: the card
            Put(Patients, groupBox1, "groupBox1", "Wait for status", 720, 118, 465, 360);
            Put(groupBox1, labelIdPatient, "labelIdPatient", "Id", 15, 25, 90, 18);
            Put(groupBox1, labelIdPatientNumber, "labelIdPatientNumber", "", 110, 25, 120, 18);
            Put(groupBox1, labelSex, "labelSex", "Sex", 15, 55, 90, 18);
            Put(groupBox1, radioButtonMale, "radioButtonMale", "Male", 110, 52, 80, 22);
            Put(groupBox1, radioButtonFemail, "radioButtonFemail", "Female", 200, 52, 90, 22);
            Put(groupBox1, labelGivenName, "labelGivenName", "Given name", 15, 85, 90, 18);
            Put(groupBox1, textBoxGivenName, "textBoxGivenName", "", 110, 82, 330, 20);
            Put(groupBox1, labelFamilyName, "labelFamilyName", "Family name", 15, 115, 90, 18);
            Put(groupBox1, textBoxFamilyName, "textBoxFamilyName", "", 110, 112, 330, 20);
            Put(groupBox1, labelYearOfBirth, "labelYearOfBirth", "Year of birth", 15, 145, 90, 18);
            Put(groupBox1, textBoxYearOfBirth, "textBoxYearOfBirth", "", 110, 142, 80, 20);
            textBoxYearOfBirth.MaxLength = 4;
            Put(groupBox1, labelFolder, "labelFolder", "Folder", 15, 175, 90, 18);
            Put(groupBox1, comboBox1Patient, "comboBox1Patient", "", 110, 172, 200, 21);
            Put(groupBox1, labelComments, "labelComments", "Comments", 15, 205, 90, 18);
            Put(groupBox1, richTextBoxComments, "richTextBoxComments", "Comments", 110, 202, 330, 110);
            Put(groupBox1, buttonSavePatient, "buttonSavePatient", "Save", 110, 322, 120, 25);
            Put(groupBox1, buttonCancel, "buttonCancel", "Cancel", 240, 322, 120, 25);

            // Intervalograms: patient line, recordings table, spectrum
            Put(Intervalograms, labelPatientString, "labelPatientString", "Patient", 10, 5, 360, 20);
            Put(Intervalograms, listView2, "listView2", null, 10, 30, 352, 348);
            listView2.View = View.Details; listView2.FullRowSelect = true; listView2.GridLines = true;
            listView2.MultiSelect = false; listView2.HideSelection = false;
            Col(listView2, columnHeader8, "Date", 105);
            Col(listView2, columnHeader11, "TP", 45);
            Col(listView2, columnHeader12, "VLF", 45);
            Col(listView2, columnHeader13, "LF", 45);
            Col(listView2, columnHeader14, "HF", 45);
            Col(listView2, columnHeader15, "LF/HF", 45);
            Col(listView2, columnHeader16, "IC", 40);
            Col(listView2, columnHeader4, "Mo", 45);
            Col(listView2, columnHeader7, "AMo", 40);
            Col(listView2, columnHeader17, "MxDMn", 50);
            Col(listView2, columnHeader18, "HR", 35);
            Col(listView2, columnHeader19, "Stress index", 70);
            Col(listView2, columnHeader20, "Age", 35);
            Col(listView2, columnHeader21, "x", 25);
            columnHeader22.Text = ""; columnHeader22.Width = 0; // declared but in neither table: both have their fixed column sets
            Put(Intervalograms, pictureBoxFourier, "pictureBoxFourier", null, 373, 0, 500, 325);
            pictureBoxFourier.BackColor = Color.White; pictureBoxFourier.TabStop = false;
            Put(Intervalograms, buttonPreviousSession, "buttonPreviousSession", "Previous session", 10, 384, 154, 24);
            Put(Intervalograms, buttonNextSession, "buttonNextSession", "Next session", 208, 384, 154, 24);
            buttonPreviousSession.Visible = false; buttonNextSession.Visible = false;

            // Intervalograms: the four norm lines
            Put(Intervalograms, labelline1, "labelline1", "", 885, 5, 300, 16);
            Put(Intervalograms, pictureBoxLine1, "pictureBoxLine1", null, 885, 22, 300, 16);
            Put(Intervalograms, labelline1n, "labelline1n", "", 885, 39, 300, 16);
            Put(Intervalograms, labelline2, "labelline2", "", 885, 60, 300, 16);
            Put(Intervalograms, pictureBoxLine2, "pictureBoxLine2", null, 885, 77, 300, 16);
            Put(Intervalograms, labelline2n, "labelline2n", "", 885, 94, 300, 16);
            Put(Intervalograms, labelline3, "labelline3", "", 885, 115, 300, 16);
            Put(Intervalograms, pictureBoxLine3, "pictureBoxLine3", null, 885, 132, 300, 16);
            Put(Intervalograms, labelline3n, "labelline3n", "", 885, 149, 300, 16);
            Put(Intervalograms, labelline4, "labelline4", "", 885, 170, 300, 16);
            Put(Intervalograms, pictureBoxLine4, "pictureBoxLine4", null, 885, 187, 300, 16);
            Put(Intervalograms, labelline4n, "labelline4n", "", 885, 204, 300, 16);
            foreach (PictureBox p in new[] { pictureBoxLine1, pictureBoxLine2, pictureBoxLine3, pictureBoxLine4 })
            { p.BackColor = Color.Gainsboro; p.TabStop = false; }

            // Intervalograms: chart check boxes (no recording chosen)
            Put(Intervalograms, labelCharts, "labelCharts", "Charts", 885, 226, 120, 18);
            Put(Intervalograms, buttonRedraw, "buttonRedraw", "Redraw", 1089, 222, 96, 22);
            Put(Intervalograms, checkBoxTP, "checkBoxTP", "TP", 885, 246, 100, 20);
            Put(Intervalograms, checkBoxVLF, "checkBoxVLF", "VLF", 885, 266, 100, 20);
            Put(Intervalograms, checkBoxLF, "checkBoxLF", "LF", 885, 286, 100, 20);
            Put(Intervalograms, checkBoxHF, "checkBoxHF", "HF", 885, 306, 100, 20);
            Put(Intervalograms, checkBoxLFHF, "checkBoxLFHF", "LF/HF", 985, 246, 100, 20);
            Put(Intervalograms, checkBoxIC, "checkBoxIC", "IC", 985, 266, 100, 20);
            Put(Intervalograms, checkBoxMo, "checkBoxMo", "Mo", 985, 286, 100, 20);
            Put(Intervalograms, checkBoxAMo, "checkBoxAMo", "AMo", 985, 306, 100, 20);
            Put(Intervalograms, checkBoxMx, "checkBoxMx", "MxDMn", 1085, 246, 100, 20);
            Put(Intervalograms, checkBoxInd, "checkBoxInd", "Stress index", 1085, 266, 100, 20);
            Put(Intervalograms, checkBoxAge, "checkBoxAge", "Age", 1085, 286, 100, 20);
            checkBoxTP.Checked = true; checkBoxLF.Checked = true; checkBoxHF.Checked = true; checkBoxInd.Checked = true;

            // Intervalograms: file buttons (a recording chosen), in the same place
            Put(Intervalograms, buttonResetSelection, "buttonResetSelection", "Reset selection", 885, 246, 146, 23);
            Put(Intervalograms, buttonDeleteFile, "buttonDeleteFile", "Delete file", 1037, 246, 146, 23);
            Put(Intervalograms, buttonExportFile, "buttonExportFile", "Export file", 885, 324, 146, 23);
            Put(Intervalograms, buttonSourceData, "buttonSourceData", "Source data", 885, 272, 146, 23);
            Put(Intervalograms, buttonData, "buttonData", "Data", 1037, 272, 146, 23);
            Put(Intervalograms, buttonChangeScale, "buttonChangeScale", "Change scale", 885, 298, 146, 23);
            Put(Intervalograms, buttonRecalculate, "buttonRecalculate", "Recalculate", 1037, 298, 146, 23);
            foreach (Button b in new[] { buttonResetSelection, buttonDeleteFile, buttonExportFile, buttonSourceData, buttonData,
                buttonChangeScale, buttonRecalculate })
                b.Visible = false;

            // Intervalograms: import of a recording
            Put(Intervalograms, labelRecord, "labelRecord", "Record date", 1070, 330, 120, 18);
            Put(Intervalograms, dateTimePickerRecord, "dateTimePickerRecord", null, 1070, 350, 118, 20);
            dateTimePickerRecord.Format = DateTimePickerFormat.Short;
            Put(Intervalograms, comboBoxHH, "comboBoxHH", "", 1070, 376, 56, 21);
            Put(Intervalograms, comboBoxMM, "comboBoxMM", "", 1132, 376, 56, 21);
            for (int i = 0; i < 24; i++) comboBoxHH.Items.Add(i.ToString("00"));
            for (int i = 0; i < 60; i++) comboBoxMM.Items.Add(i.ToString("00"));
            comboBoxHH.Text = "HH"; comboBoxMM.Text = "MM";
            Put(Intervalograms, buttonImportFile, "buttonImportFile", "Import file", 1070, 404, 118, 25);
            Put(Intervalograms, buttonEmulateFile, "buttonEmulateFile", "Emulate file", 1070, 435, 118, 25);
            buttonEmulateFile.Visible = false;

            // Intervalograms: pie chart and histogram (the oscillogram and ECG boxes cover them in chart mode)
            Put(Intervalograms, pictureBoxCircle, "pictureBoxCircle", null, 373, 449, 253, 140);
            Put(Intervalograms, pictureBoxHisto, "pictureBoxHisto", null, 640, 449, 253, 140);
            pictureBoxCircle.TabStop = false; pictureBoxHisto.TabStop = false;

            // Home
            Put(Home, labelVersion, "labelVersion", "HRV2 version 2.0", 10, 10, 560, 18);
            Put(Home, textBox1, "textBox1", "HRV2 analyses heart rate variability. It records 300 RR intervals from an ECG device on USB " +
                "and keeps them in a card file of patients. For each recording it computes the spectrum (TP, VLF, LF, HF, LF/HF), " +
                "the histogram (Mo, AMo, MxDMn) and the stress index, and shows them as graphs and tables. The session chart " +
                "follows the values of a patient's recordings over time.", 10, 35, 560, 120);
            textBox1.Multiline = true; textBox1.ReadOnly = true; textBox1.WordWrap = true; textBox1.TabStop = false;
            Put(Home, pictureBox1, "pictureBox1", null, 590, 35, 65, 65);
            pictureBox1.TabStop = false;
            Put(Home, labelIL, "labelIL", "Interface language", 10, 170, 300, 18);
            Put(Home, panel1, "panel1", null, 10, 190, 320, 30);
            Put(panel1, radioL1, "radioL1", "L1", 5, 4, 55, 22);
            Put(panel1, radioL2, "radioL2", "L2", 65, 4, 55, 22);
            Put(panel1, radioL3, "radioL3", "L3", 125, 4, 55, 22);
            Put(panel1, radioL4, "radioL4", "L4", 185, 4, 55, 22);
            Put(panel1, radioL0, "radioL0", "L0", 245, 4, 55, 22);
            foreach (RadioButton r in new[] { radioL0, radioL1, radioL2, radioL3, radioL4 }) r.Visible = false;
            Put(Home, labelUseFoldersFor, "labelUseFoldersFor", "Use folders for patients", 10, 235, 300, 18);
            Put(Home, radioNoFolders, "radioNoFolders", "No", 15, 255, 60, 22);
            Put(Home, radioYesFolder, "radioYesFolder", "Yes", 80, 255, 60, 22);
            Put(Home, buttonInstallDriver, "buttonInstallDriver", "Install driver", 10, 295, 150, 25);
            Put(Home, labelNameOP, "labelNameOP", "Name on the online platform", 10, 340, 300, 18);
            Put(Home, textNameOP, "textNameOP", "", 10, 360, 200, 20);
            Put(Home, buttonSendToOP, "buttonSendToOP", "Send", 220, 358, 100, 23);
            Put(Home, labelName, "labelName", "", 10, 395, 560, 18);

            // Timers
            timer1.Interval = 100; timer1.Enabled = true;
            timer2.Interval = 10;
            timer3.Interval = 1000;
            timer5.Interval = 60000;
            timer300.Interval = 300;

            // Events
            Load += Form1_Load;
            buttonSavePatient.Click += buttonSavePatient_Click;
            buttonCancel.Click += buttonCancel_Click;
            buttonAddNew.Click += buttonAddNew_Click;
            buttonSearch.Click += buttonSearch_Click;
            buttonDelete.Click += buttonDelete_Click;
            buttonDeleteFile.Click += buttonDeleteFile_Click;
            buttonExportFile.Click += buttonExportFile_Click;
            buttonRedraw.Click += buttonRedraw_Click;
            buttonSaveFolder.Click += buttonSaveFolder_Click;
            buttonDeleteFolder.Click += buttonDeleteFolder_Click;
            buttonChangeScale.Click += buttonChangeScale_Click;
            buttonRecalculate.Click += buttonRecalculate_Click;
            buttonInstallDriver.Click += buttonInstallDriver_Click;
            buttonSendToOP.Click += buttonSendToOP_Click;
            buttonPreviousSession.Click += buttonPreviousSession_Click;
            buttonImportFile.Click += buttonImportFile_Click;
            buttonResetSelection.Click += buttonResetSelection_Click;
            buttonSourceData.Click += buttonSourceData_Click;
            buttonData.Click += buttonData_Click;
            labelClearFilter.Click += labelClearFilter_Click;
            label2.Click += label2_Click;
            pictureBoxLine2.Click += pictureBoxLine2_Click;
            listView1.SelectedIndexChanged += listView1_SelectedIndexChanged;
            listView1.MouseClick += listView1_MouseClick;
            listView2.MouseClick += listView2_MouseClick;
            listView2.MouseDoubleClick += listView2_MouseDoubleClick;
            checkBoxTP.CheckedChanged += checkBoxTP_CheckedChanged;
            checkBoxVLF.CheckedChanged += checkBoxVLF_CheckedChanged;
            checkBoxLF.CheckedChanged += checkBoxLF_CheckedChanged;
            checkBoxHF.CheckedChanged += checkBoxHF_CheckedChanged;
            checkBoxLFHF.CheckedChanged += checkBoxLFHF_CheckedChanged;
            checkBoxIC.CheckedChanged += checkBoxIC_CheckedChanged;
            checkBoxMo.CheckedChanged += checkBoxMo_CheckedChanged;
            checkBoxAMo.CheckedChanged += checkBoxAMo_CheckedChanged;
            checkBoxMx.CheckedChanged += checkBoxMx_CheckedChanged;
            checkBoxInd.CheckedChanged += checkBoxInd_CheckedChanged;
            checkBoxAge.CheckedChanged += checkBoxAge_CheckedChanged;
            comboBoxFolders.SelectedValueChanged += comboBoxFolders_SelectedValueChanged;
            comboBoxFolders.KeyDown += comboBoxFolders_KeyDown;
            comboBox1Patient.KeyDown += comboBox1Patient_KeyDown;
            comboBoxHH.SelectedIndexChanged += comboBoxHH_SelectedIndexChanged;
            comboBoxMM.SelectedIndexChanged += comboBoxMM_SelectedIndexChanged;
            radioNoFolders.CheckedChanged += radioNoFolders_CheckedChanged;
            radioYesFolder.CheckedChanged += radioYesFolder_CheckedChanged;
            radioL0.CheckedChanged += radioL0_CheckedChanged;
            radioL1.CheckedChanged += radioL1_CheckedChanged;
            radioL2.CheckedChanged += radioL2_CheckedChanged;
            radioL3.CheckedChanged += radioL3_CheckedChanged;
            radioL4.CheckedChanged += radioL4_CheckedChanged;
            textBoxYearOfBirth.KeyDown += textBoxYearOfBirth_KeyDown;
            textBoxYearOfBirth.KeyPress += textBoxYearOfBirth_KeyPress;
            textNameOP.KeyUp += textNameOP_KeyUp;
            timer1.Tick += timer1_Tick;
            timer2.Tick += timer2_Tick;
            timer3.Tick += timer3_Tick;
            timer5.Tick += timer5_Tick;
            timer300.Tick += timer300_Tick;
        }
    }
}
