/*
 * Runs the main window of a patient register: it stores patient records and settings in INI files,
 * lists and filters patients, and edits one patient at a time. The constructor reads application
 * settings, sets up the folder-related layout, creates the Data directory and its INI file, and
 * fills the patient list. Patient records are caret-separated strings kept under the "Patients"
 * section, with the highest issued id under "Settings"; ListViewPatients parses them for display
 * and listView1_SelectedIndexChanged parses them back into the edit fields. Visit dates come from
 * the names of .dat files in the Data directory. A separate routine sends a stored key and the CPU
 * id to a web service and shows the returned name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Numerics;
using System.Threading;
using System.Windows.Forms;
using System.Management;
using System.Net.Http;
using System.Globalization;

namespace HRV2
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Application settings, read from the "Parameters" section (Heartbeats, Folders, NameOP,
        /// Key); the path is relative to the current directory.
        /// </summary>
        IniFile appIni = new IniFile("HRV2.ini");
        /// <summary>
        /// Patient database at Data/HRV2.ini with sections Patients, Settings, Folders,
        /// CurrentFolder and Last; it stays null until the constructor creates the Data directory.
        /// </summary>
        IniFile dataIni;
        string filename = ""; // имя файла данных
        private readonly CultureInfo myCulture = new CultureInfo("en-US");

        private string _folderstype;
        private int _show2lp;
        private int forload;
        private Graphics ecggraphics;
        private string[] dates;
        private int[] sessions;
        private int _chartageview;
        private int sessidmax;
        private int sessionIndex;
        private double frequency;
        private string filenamef;
        private int _listviewfiles;
        private int rowlv2;
        private int collv2;
        private string valuelv0;
        private string valuelv2;
        private int _buttonDeleteFile;
        private int rowlv1;
        private int collv1;
        private string valuelv1;
        private int _buttonDeletePatient;
        private double fharm;
        private long ticks;
        private int _bridgecombobox;
        private int ticks1;
        private int _checkkey;
        private double _changescaleto;
        private int _recalculate;
        private int trigger1;
        private int oscMax;
        private Graphics oscgraphics;
        private double _interval;
        private double _totaltime;
        private double _pulse;

        private IContainer components;
        private TabControl tabControl1;
        private TabPage Patients;
        private TabPage Intervalograms;
        private TabPage Home;
        private TextBox textBox1;
        private GroupBox groupBox1;
        private TextBox textBoxFamilyName;
        private TextBox textBoxGivenName;
        private Label labelIdPatient;
        private RadioButton radioButtonFemail;
        private RadioButton radioButtonMale;
        private TextBox textBoxYearOfBirth;
        private Button buttonSavePatient;
        private RichTextBox richTextBoxComments;
        private Label labelComments;
        private Label labelYearOfBirth;
        private Label labelFamilyName;
        private Label labelIdPatientNumber;
        private Label labelGivenName;
        private Label labelSex;
        private Button buttonCancel;
        private ListView listView1;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader6;
        private ColumnHeader columnHeader9;
        private ColumnHeader columnHeader10;
        private Button buttonAddNew;
        private Label labelSearchResults;
        private Button buttonSearch;
        private Label labelClearFilter;
        private TextBox textBoxFilter;
        private Label labelFilter;
        private Button buttonDelete;
        private Label labelPatientString;
        private DateTimePicker dateTimePickerRecord;
        private Label labelRecord;
        private Button buttonEmulateFile;
        private ListView listView2;
        private ColumnHeader columnHeader8;
        private Button buttonDeleteFile;
        private PictureBox pictureBoxFourier;
        private ColumnHeader columnHeader11;
        private ColumnHeader columnHeader12;
        private ColumnHeader columnHeader13;
        private ColumnHeader columnHeader14;
        private ColumnHeader columnHeader15;
        private ColumnHeader columnHeader16;
        private System.Windows.Forms.Timer timer1;
        private Label label1;
        private PictureBox pictureBox1;
        private PictureBox pictureBoxCircle;
        private Label label2;
        private Button buttonImportFile;
        private PictureBox pictureBoxHisto;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader7;
        private ColumnHeader columnHeader17;
        private ColumnHeader columnHeader18;
        private ColumnHeader columnHeader19;
        private ColumnHeader columnHeader20;
        private ColumnHeader columnHeader21;
        private PictureBox pictureBoxLine4;
        private PictureBox pictureBoxLine3;
        private PictureBox pictureBoxLine2;
        private PictureBox pictureBoxLine1;
        private Label labelline1;
        private Label labelline4n;
        private Label labelline4;
        private Label labelline3n;
        private Label labelline3;
        private Label labelline2n;
        private Label labelline2;
        private Label labelline1n;
        private Button buttonNextSession;
        private Button buttonPreviousSession;
        private Button buttonResetSelection;
        private Label labelFilterDescription;
        private Button buttonExportFile;
        private FolderBrowserDialog folderBrowserDialog2;
        private CheckBox checkBoxHF;
        private CheckBox checkBoxLF;
        private CheckBox checkBoxVLF;
        private CheckBox checkBoxTP;
        private CheckBox checkBoxLFHF;
        private Button buttonRedraw;
        private CheckBox checkBoxAge;
        private CheckBox checkBoxInd;
        private CheckBox checkBoxMx;
        private CheckBox checkBoxAMo;
        private CheckBox checkBoxMo;
        private CheckBox checkBoxIC;
        private Label labelCharts;
        private ColumnHeader columnHeader22;
        private Label labelCurrentFolder;
        private ComboBox comboBoxFolders;
        private Button buttonSaveFolder;
        private TextBox textBoxNewFolder;
        private Label labelNewFolder;
        private Button buttonDeleteFolder;
        private ComboBox comboBox1Patient;
        private Label labelFolder;
        private ColumnHeader columnHeader23;
        private ColumnHeader columnHeader24;
        private Label labelVersion;
        private ComboBox comboBoxHH;
        private ComboBox comboBoxMM;
        private RadioButton radioYesFolder;
        private RadioButton radioNoFolders;
        private Label labelUseFoldersFor;
        private Button buttonChangeScale;
        private Button buttonRecalculate;
        private Button buttonSourceData;
        private Button buttonData;
        private System.Windows.Forms.Timer timer2;
        private Button buttonInstallDriver;
        private System.Windows.Forms.Timer timer3;
        private System.Windows.Forms.Timer timer4;
        private RadioButton radioL1;
        private RadioButton radioL0;
        private Label labelIL;
        private RadioButton radioL4;
        private RadioButton radioL3;
        private RadioButton radioL2;
        private Panel panel1;
        private PictureBox pictureBoxIVG;
        private PictureBox pictureBoxECG;
        private TextBox textNameOP;
        private Label labelNameOP;
        private Button buttonSendToOP;
        private System.Windows.Forms.Timer timer5;
        private Label labelName;
        private System.Windows.Forms.Timer timer300;
        private Label lastVisitLabel;

        private string hoursToken = "HH";
        private string minutesToken = "MM";
        private int bridgePrevNext = 1;
        private Button forloadbuttonNext = new Button();
        private Button forloadbuttonPrev = new Button();
        private Label forloadlabelInterval = new Label();
        private ComboBox forloadcomboInterval = new ComboBox();
        private NumericUpDown updown = new NumericUpDown();
        private Label forloadlabelToday = new Label();
        private TextBox forloadtextToday = new TextBox();
        private Label forloadlabelUSB = new Label();
        private Button forloadbuttonOpen = new Button();
        private Button forloadbuttonWrite = new Button();
        private BigCheckBox forloadWrite = new BigCheckBox();
        private Button forloadbuttonClose = new Button();
        private Label forloadlabelRR = new Label();
        private Label forloadlabelLR = new Label();
        private Label forloadlabelPU = new Label();
        private PictureBox oscillogramBox = new PictureBox();
        private PictureBox ecgBox = new PictureBox();
        private double[] rrIntervals = new double[800];
        private int _firstageview = 1;
        private int sessidcurrent = -1;
        /// <summary>
        /// Holds twice as many entries as the spectrum arrays below; all of these are sized from
        /// SampleCount.
        /// </summary>
        private int[] arrintervals = new int[2 * SampleCount];
        private int iintervals = -1;
        private double[] realInput = new double[SampleCount];
        private double[] imagInput = new double[SampleCount];
        private double[] ReOut = new double[SampleCount];
        private double[] ImOut = new double[SampleCount];
        private double[] PoOut = new double[SampleCount];
        private double maxTraining = 80;
        private double maxMildActivation = 100;
        private double maxHighActivation = 140;
        private double maxOveractivation = 200;
        private double TPNorm = 3000;
        private double Ktp = 1.6;
        private double indTensionHigh = 0.95;
        private double indTensionMiddle = 0.75;
        private double indTensionLow = 0.65;
        private double indTensionVeryLow = 0.35;
        private double indTensionVeryVeryLow = 0.15;
        /// <summary>
        /// One step of the discrete Fourier angle for SampleCount points, 2π/SampleCount.
        /// </summary>
        private double angularFrequency = 2 * Math.PI / SampleCount;
        private Complex[] complexSamples = new Complex[SampleCount];
        private Complex[] buffer = new Complex[SampleCount];
        private double[] frequencyscale = new double[SampleCount];
        private int ticks1max = 1;
        private string _changescalest = "0";
        private string[] oscSamples = new string[1000];
        private int oscSampleIndex = -1;
        private string _importfilename = "";
        /// <summary>
        /// Interface language store; every language switch in this class reads "Selected" under
        /// "Languages" and acts only on "En" or "Ru".
        /// </summary>
        private IniFile myDict = new IniFile("Dict.ini");
        private char _colonchar = _colonchararray[0];

        public Form1()
        {
            // Uses en-US for the UI thread before any control is built, so number formatting and
            // parsing use '.' as the decimal separator.
            Thread.CurrentThread.CurrentCulture = myCulture;
            Thread.CurrentThread.CurrentUICulture = myCulture;

            InitializeComponent();
            string get1 = appIni.Read("Heartbeats", "Parameters");

            // An empty value means the setting is absent, and SampleCount keeps its current value.
            if (get1 != "") SampleCount = Convert.ToInt32(get1);

            _folderstype = appIni.Read("Folders", "Parameters");
            // Folder mode defaults to "0" (no folders), and SetFolders runs after
            // InitializeComponent because it moves and hides designer controls.
            if (_folderstype == "") _folderstype = "0";
            SetFolders();

            if (_folderstype == "0")
            {
                radioNoFolders.Checked = true;
                radioYesFolder.Checked = false;
            }
            else
            {
                radioNoFolders.Checked = false;
                radioYesFolder.Checked = true;
            }

            textNameOP.Text = appIni.Read("NameOP", "Parameters");

            ClearPatientFields();
            tabControl1.TabPages["Intervalograms"].Enabled = false;
            // The tab Click handler is what loads a tab's content, so switching tabs from code has
            // to call the loader directly.
            tabControl1.Click += TabControl1_Click;
            listView1.DoubleClick += listView1_DoubleClick;

            // The Data directory is resolved against the current working directory, and it must
            // exist before dataIni and GetLastVisit use it.
            if (!Directory.Exists(Directory.GetCurrentDirectory() + "/" + "Data"))
                Directory.CreateDirectory("Data");
            dataIni = new IniFile("Data/HRV2.ini");
            // Clears the remembered patient/row selection at each start, so GetLastVisit2 falls
            // back to the newest file until a new selection is stored.
            dataIni.DeleteSection("Last");

            ListViewPatients();
        }

        /// <summary>
        /// Switches the layout between mode "0", which hides every folder control, and mode "1",
        /// which shows them; any other value leaves the layout unchanged. In both modes the list
        /// ends at the same bottom edge: 17 + 427 = 37 + 407 = 444.
        /// </summary>
        private void SetFolders()
        {
            if (_folderstype == "0") //Первый тип показ
            {
                labelCurrentFolder.Visible = false;
                comboBoxFolders.Visible = false;
                buttonDeleteFolder.Visible = false;
                labelNewFolder.Visible = false;
                textBoxNewFolder.Visible = false;
                buttonSaveFolder.Visible = false;
                labelFolder.Visible = false;
                comboBox1Patient.Visible = false;
                listView1.Location = new Point(listView1.Location.X, 17);
                listView1.Height = 427;
                // Column 7 shows the patient's folder; in no-folder mode its header is blanked.
                listView1.Columns[7].Text = "";
            }

            if (_folderstype == "1") //Второй тип показ
            {
                labelCurrentFolder.Visible = true;
                comboBoxFolders.Visible = true;
                buttonDeleteFolder.Visible = true;
                labelNewFolder.Visible = true;
                textBoxNewFolder.Visible = true;
                buttonSaveFolder.Visible = true;
                labelFolder.Visible = true;
                comboBox1Patient.Visible = true;
                listView1.Location = new Point(listView1.Location.X, 37);
                listView1.Height = 407;
                listView1.Columns[7].Text = "Folder";
            }
        }

        /// <summary>
        /// Sends the stored key and this machine's CPU id to a web service and shows the reply. A
        /// reply without "1^" is shown as an error, using its second caret field, and starts
        /// timer5; a failed request or an HTTP error status shows a message and exits the
        /// application.
        /// </summary>
        private async void CheckKey()
        {
            labelName.Text = "";
            string get1 = appIni.Read("Key", "Parameters");
            string cpu = getCpuID();

            string url = $"http://keycheck.example/hrv2keycheck.php?key={get1}&cpu={cpu}";

            using (HttpClient httpClient = new HttpClient())
                try
                {
                    HttpResponseMessage response = await httpClient.GetAsync(url);

                    // может вернуть ошибку в виде ошибки HTTP (вроде нет страницы) или ошибку возвращаемой страниице.
                    response.EnsureSuccessStatusCode();
                    string responseBody = await response.Content.ReadAsStringAsync();

                    ///1^Name^Info1 / 0^Error
                    if (responseBody.IndexOf("1^") == -1)
                    {
                        MessageBox.Show("Server reply: " + responseBody.Split('^')[1] + " Exit in 1 min.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        timer5.Enabled = true;
                        return;
                    }

                    // For a success reply "1^Name^Info1", field 1 is the name shown in the form.
                    labelName.Text = responseBody.Split('^')[1];

                }
                catch (HttpRequestException httpRequestException)
                {
                    if (myDict.Read("Selected", "Languages") == "En")
                        MessageBox.Show("No Internet connection: " + httpRequestException.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    if (myDict.Read("Selected", "Languages") == "Ru")
                        MessageBox.Show("Нет интерент соединения: " + httpRequestException.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    Application.Exit();
                }
        }

        /// <summary>
        /// Queries WMI class win32_processor and returns the processorID of the first instance, or
        /// an empty string when there is none.
        /// </summary>
        private static string getCpuID()
        {
            ManagementClass managClass = new ManagementClass("win32_processor");
            foreach (ManagementBaseObject managObj in managClass.GetInstances())
            {
                return managObj.Properties["processorID"].Value.ToString();
            }
            return "";
        }

        /// <summary>
        /// Resets the edit group; if the language is neither "En" nor "Ru", the group caption keeps
        /// its previous text.
        /// </summary>
        private void ClearPatientFields()
        {
            if (myDict.Read("Selected", "Languages") == "En")
                groupBox1.Text = "Wait for status";

            if (myDict.Read("Selected", "Languages") == "Ru")
                groupBox1.Text = "Ждем статуса";

            labelIdPatientNumber.Text = "";
            radioButtonMale.Checked = false;
            radioButtonFemail.Checked = false;
            textBoxGivenName.Text = "";
            textBoxFamilyName.Text = "";
            textBoxYearOfBirth.Text = "";
            richTextBoxComments.Text = "";
            comboBox1Patient.Text = "";
        }

        private void TabControl1_Click(object sender, EventArgs e)
        {
            if (tabControl1.SelectedTab.Name == "Patients") TabPatientSelected();
            if (tabControl1.SelectedTab.Name == "Intervalograms") TabIntervalogramSelected();
        }

        /// <summary>
        /// Rebuilds the Patients tab and keeps the current patient: it remembers the id while the
        /// group caption shows a selected patient, reloads the folder list and the patient list,
        /// then selects the row whose first column equals that id again.
        /// </summary>
        private void TabPatientSelected()
        {
            string get1 = "";
            // The caption is compared in both languages because listView1_SelectedIndexChanged
            // sets it to one or the other.
            if (groupBox1.Text == "Selected Patient") get1 = labelIdPatientNumber.Text;
            if (groupBox1.Text == "Выбранный Пациент") get1 = labelIdPatientNumber.Text;

            ClearPatientFields();

            comboBoxFolders.Items.Clear();

            // Folders are stored under keys "1".."LastNumber"; empty keys are skipped, and the
            // leading empty item stands for "no folder".
            string get01 = dataIni.Read("LastNumber", "Folders");
            if (get01 == "") get01 = "0";
            int q = Convert.ToInt32(get01);

            comboBoxFolders.Items.Add("");
            for (int i = 1; i <= q; i++)
            {
                string get02;
                get02 = dataIni.Read(i.ToString(), "Folders");
                if (get02 != "") comboBoxFolders.Items.Add(get02);
            }

            // The current folder filters ListViewPatients, so it must be set before the list is
            // reloaded below.
            string get = dataIni.Read("Name", "CurrentFolder");
            comboBoxFolders.Text = get;
            if (get != "")
            {
                buttonDeleteFolder.Enabled = true;
            }

            groupBox1.Enabled = false;
            
            if (myDict.Read("Selected", "Languages") == "En")
                groupBox1.Text = "Wait for status";

            if (myDict.Read("Selected", "Languages") == "Ru")
                groupBox1.Text = "Ждем статуса";

            ListViewPatients();
            // A tab change drops any chosen data file, so the next intervalogram view starts from
            // the patient's default file.
            fileselected = "";
            if (get1 != "")
            {
                for (int i = 0; i < listView1.Items.Count; i++)
                {
                    if (listView1.Items[i].SubItems[0].Text == get1)
                    {
                        listView1.Items[i].Selected = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the record "Sex^Given^Family^Year^^Comments^Folder" and writes it under the
        /// patient id; the fields are checked in order, and the first empty one stops the save with
        /// a message.
        /// </summary>
        private void buttonSavePatient_Click(object sender, EventArgs e)
        {
            string get1 = "";
            if (radioButtonMale.Checked == true) get1 = "Male^";
            if (radioButtonFemail.Checked == true) get1 = "Female^";

            if (get1 == "")
            {
                if (myDict.Read("Selected", "Languages") == "En")
                    MessageBox.Show("Sex of Patient " + labelIdPatientNumber.Text + " must be specified.", "Save Patient", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (myDict.Read("Selected", "Languages") == "Ru")
                    MessageBox.Show("Пол пациента " + labelIdPatientNumber.Text + " должен быть указан.", "Запись пациента", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (textBoxGivenName.Text == "")
            {
                if (myDict.Read("Selected", "Languages") == "En")
                    MessageBox.Show("Given Name of Patient " + labelIdPatientNumber.Text + " must be specified.", "Save Patient", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (myDict.Read("Selected", "Languages") == "Ru")
                    MessageBox.Show("Имя пациента " + labelIdPatientNumber.Text + " должно быть указано.", "Запись пациента", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // '^' separates record fields, so free-text fields replace it with a space; the year
            // is added as typed.
            get1 = get1 + textBoxGivenName.Text.Replace('^', ' ') + "^";
            if (textBoxFamilyName.Text == "")
            {
                if (myDict.Read("Selected", "Languages") == "En")
                    MessageBox.Show("Family Name of Patient " + labelIdPatientNumber.Text + " must be specified.", "Save Patient", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (myDict.Read("Selected", "Languages") == "Ru")
                    MessageBox.Show("Фамилия пациента " + labelIdPatientNumber.Text + " должна быть указана.", "Запись пациента", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            get1 = get1 + textBoxFamilyName.Text.Replace('^', ' ') + "^";
            if (textBoxYearOfBirth.Text == "")
            {
                if (myDict.Read("Selected", "Languages") == "En")
                    MessageBox.Show("Year Of Birth of Patient " + labelIdPatientNumber.Text + " must be specified.", "Save Patient", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (myDict.Read("Selected", "Languages") == "Ru")
                    MessageBox.Show("Год рождения пациента " + labelIdPatientNumber.Text + " должен быть указан.", "Запись пациента", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            get1 = get1 + textBoxYearOfBirth.Text + "^";
            // Leaves field 4 empty; ListViewPatients puts the last visit there when it displays
            // the record.
            get1 = get1 + "^";
            get1 = get1 + richTextBoxComments.Text.Replace('^', ' ');
            // Newlines anywhere in the record become '#' so it stays on one INI line; the edit and
            // list views turn '#' back into newline or space.
            get1 = get1.Replace('\n', '#');
            get1 = get1 + "^";
            get1 = get1 + comboBox1Patient.Text;
            dataIni.Write(labelIdPatientNumber.Text, get1, "Patients");
            // Only a new patient raises the highest issued id in Settings; saving an existing
            // patient leaves it unchanged.
            if (groupBox1.Text.IndexOf("New") != -1) dataIni.Write("Patients", labelIdPatientNumber.Text, "Settings");
            if (groupBox1.Text.IndexOf("Новый") != -1) dataIni.Write("Patients", labelIdPatientNumber.Text, "Settings");
            ClearPatientFields();

            if (myDict.Read("Selected", "Languages") == "En")
                groupBox1.Text = "Wait for status";

            if (myDict.Read("Selected", "Languages") == "Ru")
                groupBox1.Text = "Ждем статуса";

            ListViewPatients();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            ListViewPatients();
        }

        /// <summary>
        /// Fills listView1 from patient ids 1 through Settings/Patients and skips ids with no
        /// record. A row is shown only if every comma-separated part of the lower-cased filter
        /// occurs in the lower-cased "id^record" line, and then only if the filter is non-empty or
        /// the row's folder equals the current folder.
        /// </summary>
        private void ListViewPatients()
        {
            ClearPatientFields();
            listView1.Items.Clear();

            string filter1 = textBoxFilter.Text.ToLower();

            // An empty filter becomes ",", which splits into two empty strings; IndexOf("") is 0,
            // so every record passes.
            if (filter1 == "") filter1 = ",";
            string[] words = filter1.Split(',');

            int q = 0;
            string i = "0";
            string[] arrLine = new string[7];

            string get = dataIni.Read("Patients", "Settings");
            if (get == "") get = "0";
            int mmax = int.Parse(get);
            for (int m = 1; m <= mmax; m++)
            {
                i = m.ToString();
                string get0 = dataIni.Read(i, "Patients");
                if (get0 == "") continue;

                if (myDict.Read("Selected", "Languages") == "Ru")
                {
                    get0 = get0.Replace("Female^", "Ж^");
                    get0 = get0.Replace("Male^", "М^");
                }

                get0 = i + "^" + get0;

                string line1 = get0.ToLower();

                int n = 0;
                for (int k = 0; k < words.Length; k++) if (line1.IndexOf(words[k]) == -1) n = 1;

                if (n == 1) continue;

                // After the id is prefixed, the indices are 0 id, 1 sex, 2 given, 3 family, 4
                // year, 5 visit slot, 6 comments and 7 folder; a record needs at least seven
                // fields here.
                arrLine = get0.Split('^');
                arrLine[5] = GetLastVisit(i);
                arrLine[6] = arrLine[6].Replace('#', ' ');
                string[] arrLine7 = new string[9];
                for (int k = 0; k < 7; k++) arrLine7[k] = arrLine[k];

                // Records saved before folders existed have no field 7 and count as folder "".
                if (arrLine.Length > 7) arrLine7[7] = arrLine[7];
                else arrLine7[7] = "";

                // In no-folder mode the folder is ignored and the current folder is blanked, so
                // the folder test below passes for every row.
                if (arrLine.Length > 7 && _folderstype == "0")
                {
                    arrLine7[7] = "";
                    comboBoxFolders.Text = "";
                }

                if (textBoxFilter.Text != "" || arrLine7[7] == comboBoxFolders.Text)
                {
                    // Column 8 always gets a red "x"; per-subitem colour needs
                    // UseItemStyleForSubItems turned off for that row.
                    arrLine7[8] = "x";
                    q++;
                    ListViewItem itm = new ListViewItem(arrLine7);
                    listView1.Items.Add(itm);
                    listView1.Items[q - 1].UseItemStyleForSubItems = false;
                    listView1.Items[q - 1].SubItems[8].ForeColor = Color.Red;
                    listView1.Columns[0].TextAlign = HorizontalAlignment.Center;
                }
            }

            labelSearchResults.Text = q.ToString();
            
            if (myDict.Read("Selected", "Languages") == "En")
                labelSearchResults.Text = labelSearchResults.Text + " Patient(s) found";

            if (myDict.Read("Selected", "Languages") == "Ru")
                labelSearchResults.Text = labelSearchResults.Text + " Пациентов найдено";
            groupBox1.Enabled = false;
            buttonDelete.Enabled = false;
        }

        /// <summary>
        /// Returns the part after the id from the last matching .dat file in ordinal order, for
        /// example "7-aa-bb-cc.dat" for id "7" gives "aa-bb-cc". The id must equal the whole first
        /// dash part, so "7" does not match "17-..."; matching names need at least four dash parts.
        /// </summary>
        private string GetLastVisit(string id)
        {
            string path = Directory.GetCurrentDirectory() + "/Data";
            string[] dirs = Directory.GetFiles(path, "*.dat", SearchOption.TopDirectoryOnly);
            Array.Sort(dirs, StringComparer.Ordinal);

            string result = "";
            foreach (var t in dirs)
            {
                string[] line1 = t.Split('\\', '/');
                string filen = line1[line1.Length - 1];
                string[] line2 = filen.Split('-');
                if (line2[0] != id) continue;
                result = line2[1] + "-" + line2[2] + "-" + line2[3].Split('.')[0];
            }
            return result;
        }

        /// <summary>
        /// Returns the full name of a patient's .dat file: normally the last match in ordinal
        /// order. If the id equals Last/patient, it returns the match whose 0-based position among
        /// that patient's files equals Last/row, and keeps the last match when no position fits.
        /// </summary>
        private string GetLastVisit2(string id)
        {
            string path = Directory.GetCurrentDirectory() + "/Data";
            string[] dirs = Directory.GetFiles(path, "*.dat", SearchOption.TopDirectoryOnly);
            Array.Sort(dirs, StringComparer.Ordinal);

            string result = "";
            for (int i = 0; i < dirs.Length; i++)
            {
                string[] line1 = dirs[i].Split('\\', '/');
                string filen = line1[line1.Length - 1];
                string[] line2 = filen.Split('-');
                if (line2[0] != id) continue;
                result = filen;
            }

            if (id != dataIni.Read("patient", "Last")) return result;

            int vfile = -1;
            for (int i = 0; i < dirs.Length; i++)
            {
                string[] line1 = dirs[i].Split('\\', '/');
                string filen = line1[line1.Length - 1];
                string[] line2 = filen.Split('-');
                if (line2[0] != id) continue;
                vfile++;
                if (vfile.ToString() != dataIni.Read("row", "Last")) continue;
                result = filen;
                break;
            }
            return result;
        }

        /// <summary>
        /// Starts a new patient with id one above Settings/Patients; the id is reserved only when
        /// buttonSavePatient_Click saves it.
        /// </summary>
        private void buttonAddNew_Click(object sender, EventArgs e)
        {
            ClearPatientFields();

            comboBox1Patient.Items.Clear();
            // The patient folder list copies the folder list, and a new patient defaults to the
            // current folder.
            foreach (string item in comboBoxFolders.Items) comboBox1Patient.Items.Add(item);
            comboBox1Patient.Text = comboBoxFolders.Text;

            if (myDict.Read("Selected", "Languages") == "En")
                groupBox1.Text = "New Patient";

            if (myDict.Read("Selected", "Languages") == "Ru")
                groupBox1.Text = "Новый пациент";

            string get = dataIni.Read("Patients", "Settings");
            if (get == "") get = "0";
            int i = int.Parse(get);
            i++;
            get = i.ToString();
            labelIdPatientNumber.Text = get;
            groupBox1.Enabled = true;
        }

        private void listView1_DoubleClick(object sender, EventArgs e)
        {
            fileselected = "";
            // Setting SelectedTab from code does not raise tabControl1's Click event, so the
            // intervalogram loader is called directly.
            tabControl1.SelectedTab = tabControl1.TabPages["Intervalograms"];
            TabIntervalogramSelected();
        }

        /// <summary>
        /// Loads the selected patient into the edit group, or disables the group when nothing is
        /// selected. The stored record has no id prefix: 0 sex, 1 given, 2 family, 3 year, 5
        /// comments and 6 optional folder.
        /// </summary>
        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            pictureBoxECG.Image = null;
            pictureBoxIVG.Image = null;
            if (listView1.SelectedItems.Count == 0)
            {
                groupBox1.Enabled = false;
                ClearPatientFields();
                buttonDelete.Enabled = false;
                return;
            }

            // The first column holds the patient id, which is also the key in the Patients
            // section.
            string id = listView1.SelectedItems[0].Text;
            string get = dataIni.Read(id, "Patients");
            string[] result = get.Split('^');

            groupBox1.Text = "Selected Patient";

            if (myDict.Read("Selected", "Languages") == "Ru")
            {
                groupBox1.Text = "Выбранный Пациент";
                radioButtonMale.Text = "М";
                radioButtonFemail.Text = "Ж";
            }

            labelIdPatientNumber.Text = id;
            // Any sex value other than "Male" shows as Female.
            if (result[0] == "Male")
            {
                radioButtonMale.Checked = true;
                radioButtonFemail.Checked = false;
            }
            else
            {
                radioButtonMale.Checked = false;
                radioButtonFemail.Checked = true;
            }

            textBoxGivenName.Text = result[1];
            textBoxFamilyName.Text = result[2];
            textBoxYearOfBirth.Text = result[3];
            richTextBoxComments.Text = result[5].Replace('#', '\n');

            comboBox1Patient.Items.Clear();
            foreach (string item in comboBoxFolders.Items) comboBox1Patient.Items.Add(item);
            if (result.Length > 6) comboBox1Patient.Text = result[6];
            else comboBox1Patient.Text = "";

            groupBox1.Enabled = true;
            buttonDelete.Enabled = true;

            // A patient change resets the current session to -1 and sets _show2lp, so session
            // state from the previous patient is not reused.
            sessidcurrent = -1;
            _show2lp = 1;
        }
    }
}
