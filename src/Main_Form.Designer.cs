using System.Drawing;
using System.Windows.Forms;

namespace GalviRen
{
    public partial class Main_Form : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.StatusStrip MainFormStatusBar;
        private System.Windows.Forms.MenuStrip MainFormMenu;
        private System.Windows.Forms.TabControl TabControl;
        private System.Windows.Forms.TabPage DeviceSelectionTab;
        private System.Windows.Forms.TabPage MainControlsTab;
        private System.Windows.Forms.TabPage RegistersTab;
        private System.Windows.Forms.TabPage SweepHopTab;
        private System.Windows.Forms.TabPage OtherFunctionsTab;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.RadioButton ADF4156;
        private System.Windows.Forms.RadioButton ADF4153;
        private System.Windows.Forms.ToolStripStatusLabel DeviceConnectionStatus;
        private System.Windows.Forms.TextBox EventLog;
        private System.Windows.Forms.GroupBox ConnectionSelectorGroup;
        private System.Windows.Forms.PictureBox USBadapterPicture;
        private System.Windows.Forms.RadioButton USBselector;
        private System.Windows.Forms.Button ConnectDeviceButton;
        private System.Windows.Forms.RadioButton SDPSelector;
        private System.Windows.Forms.Label ConnectingLabel;
        private System.Windows.Forms.GroupBox DeviceSelectorGroup;
        private System.Windows.Forms.PictureBox SDPsPicture;
        private System.Windows.Forms.PictureBox RALDARENLogo;
        private System.Windows.Forms.RadioButton ADF4157;
        private System.Windows.Forms.Label PartInUseLabel2;
        private System.Windows.Forms.Label PartInUseLabel;
        private System.Windows.Forms.GroupBox RFSettingsGroup;
        private System.Windows.Forms.Label RFVCOOutputFrequencyLabel;
        private System.Windows.Forms.Label kHzLabel;
        private System.Windows.Forms.Label MHzLabel2;
        private System.Windows.Forms.Label MHzLabel;
        private System.Windows.Forms.ComboBox PrescalerBox;
        private System.Windows.Forms.TextBox PFDFreqBox;
        private System.Windows.Forms.TextBox RefFreqBox;
        private System.Windows.Forms.TextBox RFOutFreqBox;
        private System.Windows.Forms.Label PrescalerLabel;
        private System.Windows.Forms.Label PFDFrequencyLabel;
        private System.Windows.Forms.Label ReferenceFrequencyLabel;
        private System.Windows.Forms.TextBox RFoutBox;
        private System.Windows.Forms.TextBox PFDBox;
        private System.Windows.Forms.TextBox MODBox;
        private System.Windows.Forms.TextBox FRACBox;
        private System.Windows.Forms.TextBox INTBox;
        private System.Windows.Forms.Label RFoutLabel;
        private System.Windows.Forms.Label PFDLabel;
        private System.Windows.Forms.Label ALabel;
        private System.Windows.Forms.Label PLabel;
        private System.Windows.Forms.Label BLabel;
        private System.Windows.Forms.Label BracketMultiplyLabel;
        private System.Windows.Forms.Label MultiplyLabel;
        private System.Windows.Forms.Label BracketLabel;
        private System.Windows.Forms.Label NvalueLabel;
        private System.Windows.Forms.Label NLabel;
        private System.Windows.Forms.Label EqualLabel;
        private System.Windows.Forms.ToolStripStatusLabel StatusBarLabel;
        private System.Windows.Forms.GroupBox SettingsGroup;
        private System.Windows.Forms.ComboBox ChargePumpSettingBox;
        private System.Windows.Forms.Label ChargePumpSettingLabel;
        private System.Windows.Forms.ComboBox FastLockBox;
        private System.Windows.Forms.ComboBox ChargePump3StateBox;
        private System.Windows.Forms.Label FastLockLabel;
        private System.Windows.Forms.Label ChargePump3StateLabel;
        private System.Windows.Forms.ComboBox PhaseDetectorPolarityBox;
        private System.Windows.Forms.Label PhaseDetectorPolarityLabel;
        private System.Windows.Forms.ComboBox MuxoutBox;
        private System.Windows.Forms.ComboBox PowerDownBox;
        private System.Windows.Forms.ComboBox LockDetectPrecisionBox;
        private System.Windows.Forms.ComboBox CounterResetBox;
        private System.Windows.Forms.Label MuxoutLabel;
        private System.Windows.Forms.Label PowerDownLabel;
        private System.Windows.Forms.Label LockDetectPrecisionLabel;
        private System.Windows.Forms.Label CounterResetLabel;
        private System.Windows.Forms.GroupBox RegisterGroup;
        private System.Windows.Forms.Label _0xLabel3;
        private System.Windows.Forms.Label _0xLabel2;
        private System.Windows.Forms.Label _0xLabel1;
        private System.Windows.Forms.TextBox R0Box;
        private System.Windows.Forms.Button WriteR0Button;
        private System.Windows.Forms.Button WriteR1Button;
        private System.Windows.Forms.Button WriteR2Button;
        private System.Windows.Forms.Button WriteAllButton;
        private System.Windows.Forms.TextBox R2Box;
        private System.Windows.Forms.TextBox R1Box;
        private System.Windows.Forms.Label mALabel;
        private System.Windows.Forms.Label AltPrescalerLabel;
        private System.Windows.Forms.NumericUpDown ChannelUpDownButton;
        private System.Windows.Forms.Label NoDeviceSelectedLabel;
        private System.Windows.Forms.ToolTip ToolTip;
        private System.Windows.Forms.TextBox R0HexBox;
        private System.Windows.Forms.Label NCounterHexLabel;
        private System.Windows.Forms.Label FunctionHexLabel;
        private System.Windows.Forms.Label RcounterHexLabel;
        private System.Windows.Forms.Label _0xLabel6;
        private System.Windows.Forms.Label _0xLabel5;
        private System.Windows.Forms.Label _0xLabel4;
        private System.Windows.Forms.TextBox R2HexBox;
        private System.Windows.Forms.TextBox R1HexBox;
        private System.Windows.Forms.Button WriteR2HexButton;
        private System.Windows.Forms.Button WriteR1HexButton;
        private System.Windows.Forms.Button WriteR0HexButton;
        private System.Windows.Forms.Button TestFillButton;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem resetToDefaultValuesToolStripMenuItem;
        private System.Windows.Forms.GroupBox DirectWriteGroup;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button DirectWriteButton;
        private System.Windows.Forms.TextBox DirectWriteBox;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem websiteStripMenuItem;
        private System.Windows.Forms.GroupBox HopGroupBox;
        private System.Windows.Forms.Label label44;
        private System.Windows.Forms.TextBox HopCurrent;
        private System.Windows.Forms.Button HopStopButton;
        private System.Windows.Forms.Button HopStartButton;
        private System.Windows.Forms.Label label45;
        private System.Windows.Forms.Label label47;
        private System.Windows.Forms.Label label48;
        private System.Windows.Forms.TextBox HopDelayBox;
        private System.Windows.Forms.TextBox HopFBBox;
        private System.Windows.Forms.TextBox HopFABox;
        private System.Windows.Forms.GroupBox SweepGroupBox;
        private System.Windows.Forms.Label time_remaining;
        private System.Windows.Forms.Label label46;
        private System.Windows.Forms.Label SweepPercentage;
        private System.Windows.Forms.ProgressBar SweepProgress;
        private System.Windows.Forms.Label label43;
        private System.Windows.Forms.TextBox SweepCurrent;
        private System.Windows.Forms.Button SweepStopButton;
        private System.Windows.Forms.Button SweepStartButton;
        private System.Windows.Forms.Label label42;
        private System.Windows.Forms.Label label41;
        private System.Windows.Forms.Label label40;
        private System.Windows.Forms.Label label39;
        private System.Windows.Forms.TextBox SweepDelayBox;
        private System.Windows.Forms.TextBox SweepSpacingBox;
        private System.Windows.Forms.TextBox SweepStopBox;
        private System.Windows.Forms.TextBox SweepStartBox;
        private System.Windows.Forms.ComboBox PLLTestmodesBox;
        private System.Windows.Forms.Label PLLTestmodesLabel;
        private System.Windows.Forms.ToolStripMenuItem ADIsimPLLLink;
        private System.Windows.Forms.ToolStripMenuItem EngineerZoneLink;
        private System.Windows.Forms.Label _0xLabel7;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button WriteR4Button;
        private System.Windows.Forms.Button WriteR3Button;
        private System.Windows.Forms.TextBox R4Box;
        private System.Windows.Forms.TextBox R3Box;
        private System.Windows.Forms.RadioButton ADF4154;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox ChannelSpacingBox;
        private System.Windows.Forms.Label ChannelSpacingLabel;
        private System.Windows.Forms.CheckBox RefD2Box;
        private System.Windows.Forms.CheckBox RefDoublerBox;
        private System.Windows.Forms.Label RcounterLabel;
        private System.Windows.Forms.ComboBox RcounterBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox LoadControlBox;
        private System.Windows.Forms.Label LoadControlLabel;
        private System.Windows.Forms.ComboBox NoiseSpurBox;
        private System.Windows.Forms.ComboBox ResyncBox;
        private System.Windows.Forms.Label NoiseSpurLabel;
        private System.Windows.Forms.Label ResyncLabel;
        private System.Windows.Forms.TextBox PhaseValueBox;
        private System.Windows.Forms.Label PhaseValueLabel;
        private System.Windows.Forms.ComboBox CSRBox;
        private System.Windows.Forms.Label CSRLabel;
        private System.Windows.Forms.ComboBox SDResetBox;
        private System.Windows.Forms.Label SDResetLabel;
        private System.Windows.Forms.Label ClockDividerValueLabel;
        private System.Windows.Forms.ComboBox ClkDivModeBox;
        private System.Windows.Forms.Label ClkDivModeLabel;
        private System.Windows.Forms.ComboBox NegBleedBox;
        private System.Windows.Forms.Label NegBleedLabel;
        private System.Windows.Forms.ComboBox SDTestmodesBox;
        private System.Windows.Forms.Label SDTestmodesLabel;
        private System.Windows.Forms.ToolStripMenuItem enableFRACMODGCDToolStripMenuItem;
        private System.Windows.Forms.TextBox FastLockTimerResyncBox;
        private System.Windows.Forms.Label FastLockTimerResyncLabel;
        private System.Windows.Forms.ToolStripMenuItem productPagesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aDF4153ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aDF4154ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aDF4156ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aDF4157ToolStripMenuItem;
        private System.Windows.Forms.Button WriteR4HexButton;
        private System.Windows.Forms.Button WriteR3HexButton;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox R4HexBox;
        private System.Windows.Forms.TextBox R3HexBox;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ToolStripMenuItem SaveConfigurationStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem LoadConfigurationStripMenuItem;
        private System.Windows.Forms.SaveFileDialog SaveConfigurationDialog;
        private System.Windows.Forms.OpenFileDialog LoadConfigurationDialog;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button FlashSDPLEDButton;
        private System.Windows.Forms.RadioButton ADF41513;
        private System.Windows.Forms.ProgressBar USBDelayBar;
        private System.Windows.Forms.NumericUpDown ClockDividerValueBox;
        private System.Windows.Forms.ComboBox ReadbackControlBox;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox LockDetectModeBox;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ComboBox LOLBox;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.ComboBox NegBleedCurrentBox;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.ComboBox ChargeCancellationBox;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.ComboBox ABPBox;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.ComboBox WBModeBox;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.ComboBox LESelBox;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.ComboBox NSelBox;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.ComboBox RefBufSelectBox;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.ComboBox DitherBox;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.ComboBox PhaseAdjBox;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.ComboBox RegulatorPowerdownBox;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.ComboBox FixedModBox;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.ToolStripMenuItem importADIsimPLLToolStripMenuItem;
        private System.Windows.Forms.OpenFileDialog ImportADIsimPLLDialog;
        private System.Windows.Forms.TabPage FeaturesTab;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.ComboBox AutomaticINTFRACMODBox;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.ToolStripMenuItem autowriteAllRegistersAfterChannelUpdownToolStripMenuItem;
        private System.Windows.Forms.ComboBox ReadbackBox;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.GroupBox ReadbackGroup;
        private System.Windows.Forms.TextBox ReadbackValueBox;
        private System.Windows.Forms.Button ReadbackRunButton;
        private System.Windows.Forms.ToolStripMenuItem aDF4153AToolStripMenuItem;
        private System.Windows.Forms.GroupBox ADF4157R1ReservedGroup;
        private System.Windows.Forms.NumericUpDown R1ReservedBox;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.CheckBox ADF4157R1ReservedAutowriteBox;
        private System.Windows.Forms.PictureBox PrescalerWarningIcon;
        private System.Windows.Forms.ToolTip WarningTooltip;
        private System.Windows.Forms.Panel WarningsPanel;
        private System.Windows.Forms.PictureBox WarningsIcon;
        private System.Windows.Forms.Label WarningsLabel;

        private CyUSB.USBDeviceList usbDevices;
        private static CyUSB.CyFX2Device connectedDevice;
        private static bool FirmwareLoaded;
        private static bool XferSuccess;
        private static sdpApi1.SdpBase sdp;
        private sdpApi1.Spi session;
        private sdpApi1.Gpio gpioSession;
        private bool SDPConnected;
        private uint MOD;
        private uint FRAC;
        private uint INT;
        private uint FastLockTimerResyncDelay;
        private uint FRAC_MSB;
        private uint FRAC_LSB;
        private int R;
        private int PhaseValue;
        private int CLKDivValue;
        private byte CP3state;
        private byte PDPolarity;
        private byte CounterReset;
        private byte Resync;
        private byte LDP;
        private byte Powerdown;
        private byte CPsetting;
        private byte Muxout;
        private byte Prescaler;
        private byte PLLTestmodes;
        private byte SDTestmodes;
        private byte NoiseSpur;
        private byte CSR;
        private byte SDReset;
        private byte LoadControl;
        private byte CLKDivMode;
        private byte NegBleed;
        private byte FastLock;
        private byte RefDoubler;
        private byte RefD2;
        private double RFout;
        private double REFin;
        private double PFDFreq;
        private double RFoutMax;
        private double RFoutMin;
        private double REFinMax;
        private double PFDMax;
        private double ChannelSpacing;
        private double N;
        private int ChannelUpDownCount;
        private bool SweepActive;
        private bool HopActive;
        private bool messageShownToUser;

        private static readonly object[] DisabledEnabled = { "Disabled", "Enabled" };

        /// <summary>
        /// Creates the controls, lays them out and joins their handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.WarningTooltip = new ToolTip(this.components);
            this.SaveConfigurationDialog = new SaveFileDialog { Filter = "Configuration files (*.ini)|*.ini|All files (*.*)|*.*", DefaultExt = "ini" };
            this.LoadConfigurationDialog = new OpenFileDialog { Filter = "Configuration files (*.ini)|*.ini|All files (*.*)|*.*" };

            this.MainFormMenu = new MenuStrip();
            this.MainFormMenu.Items.AddRange(new ToolStripItem[]
            {
                this.fileToolStripMenuItem = new ToolStripMenuItem("File", null,
                    this.SaveConfigurationStripMenuItem = new ToolStripMenuItem("Save configuration...", null, this.SaveConfigurationStripMenuItem_Click),
                    this.LoadConfigurationStripMenuItem = new ToolStripMenuItem("Load configuration...", null, this.LoadConfigurationStripMenuItem_Click),
                    this.importADIsimPLLToolStripMenuItem = new ToolStripMenuItem("Import ADIsimPLL file...", null, this.importADIsimPLLToolStripMenuItem_Click),
                    this.toolStripSeparator1 = new ToolStripSeparator(),
                    this.exitToolStripMenuItem = new ToolStripMenuItem("Exit", null, (sender, e) => this.Close())),
                this.toolsToolStripMenuItem = new ToolStripMenuItem("Tools", null,
                    this.resetToDefaultValuesToolStripMenuItem = new ToolStripMenuItem("Reset to default values", null, this.ChangePart),
                    this.enableFRACMODGCDToolStripMenuItem = new ToolStripMenuItem("Enable FRAC/MOD GCD") { CheckOnClick = true },
                    this.autowriteAllRegistersAfterChannelUpdownToolStripMenuItem = new ToolStripMenuItem("Autowrite all registers after channel up/down") { CheckOnClick = true }),
                this.helpToolStripMenuItem = new ToolStripMenuItem("Help", null,
                    this.websiteStripMenuItem = new ToolStripMenuItem("Website", null, this.websiteStripMenuItem_Click),
                    this.productPagesToolStripMenuItem = new ToolStripMenuItem("Product pages", null,
                        this.aDF4153ToolStripMenuItem = new ToolStripMenuItem("ADF4153", null, this.ProductPage_Click),
                        this.aDF4153AToolStripMenuItem = new ToolStripMenuItem("ADF4153A", null, this.ProductPage_Click),
                        this.aDF4154ToolStripMenuItem = new ToolStripMenuItem("ADF4154", null, this.ProductPage_Click),
                        this.aDF4156ToolStripMenuItem = new ToolStripMenuItem("ADF4156", null, this.ProductPage_Click),
                        this.aDF4157ToolStripMenuItem = new ToolStripMenuItem("ADF4157", null, this.ProductPage_Click)),
                    this.ADIsimPLLLink = new ToolStripMenuItem("ADIsimPLL", null, this.ADIsimPLLLink_Click),
                    this.EngineerZoneLink = new ToolStripMenuItem("EngineerZone", null, this.EngineerZoneLink_Click),
                    this.aboutToolStripMenuItem = new ToolStripMenuItem("About", null, this.aboutToolStripMenuItem_Click))
            });
            this.MainFormStatusBar = new StatusStrip();
            this.MainFormStatusBar.Items.Add(this.DeviceConnectionStatus = new ToolStripStatusLabel("Not connected"));

            this.TabControl = Put(this, new TabControl(), 5, 30, 850, 610);
            this.TabControl.TabPages.AddRange(new TabPage[]
            {
                this.DeviceSelectionTab = new TabPage("Device selection"),
                this.MainControlsTab = new TabPage("Main controls"),
                this.RegistersTab = new TabPage("Registers"),
                this.SweepHopTab = new TabPage("Sweep and hop"),
                this.OtherFunctionsTab = new TabPage("Other functions")
            });

            // Device selection: how the board is reached, and which part it carries.
            this.ConnectionSelectorGroup = Put(this.DeviceSelectionTab, new GroupBox { Text = "Connection" }, 5, 5, 400, 145);
            this.USBselector = Put(this.ConnectionSelectorGroup, new RadioButton { Text = "USB adapter", AutoSize = true, Checked = true }, 10, 20);
            this.SDPSelector = Put(this.ConnectionSelectorGroup, new RadioButton { Text = "SDP board", AutoSize = true }, 10, 45);
            this.ConnectDeviceButton = Put(this.ConnectionSelectorGroup, new Button { Text = "Connect" }, 10, 75, 100);
            this.ConnectingLabel = Put(this.ConnectionSelectorGroup, new Label { Text = "Loading the adapter's firmware...", AutoSize = true, Visible = false }, 120, 80);
            this.USBDelayBar = Put(this.ConnectionSelectorGroup, new ProgressBar(), 10, 110, 380);
            this.DeviceSelectorGroup = Put(this.DeviceSelectionTab, new GroupBox { Text = "Part" }, 5, 155, 400, 155);
            this.ADF4153 = Put(this.DeviceSelectorGroup, new RadioButton { Text = "ADF4153", AutoSize = true }, 10, 20);
            this.ADF4154 = Put(this.DeviceSelectorGroup, new RadioButton { Text = "ADF4154", AutoSize = true }, 10, 45);
            this.ADF4156 = Put(this.DeviceSelectorGroup, new RadioButton { Text = "ADF4156", AutoSize = true }, 10, 70);
            this.ADF4157 = Put(this.DeviceSelectorGroup, new RadioButton { Text = "ADF4157", AutoSize = true }, 10, 95);
            this.ADF41513 = Put(this.DeviceSelectorGroup, new RadioButton { Text = "ADF41513", AutoSize = true }, 10, 120);

            // Main controls: the frequencies and the chip's options. The modes come first, so a
            // loaded configuration sets them before the boxes that they change.
            this.RFSettingsGroup = Put(this.MainControlsTab, new GroupBox { Text = "RF settings" }, 5, 5, 830, 180);
            this.AutomaticINTFRACMODBox = Grid(this.RFSettingsGroup, 1, 2, "INT, FRAC, MOD:", out this.label29, List("Automatic", "Manual INT, FRAC, MOD"));
            this.FixedModBox = Grid(this.RFSettingsGroup, 1, 3, "Modulus:", out this.label26, List("Variable modulus", "Fixed modulus (2^25)"));
            this.FixedModBox.SelectedIndex = 0;
            this.RFOutFreqBox = Grid(this.RFSettingsGroup, 0, 0, "RF output (MHz):", out this.RFVCOOutputFrequencyLabel, new TextBox());
            this.RefFreqBox = Grid(this.RFSettingsGroup, 0, 1, "Reference (MHz):", out this.ReferenceFrequencyLabel, new TextBox());
            this.ChannelSpacingBox = Grid(this.RFSettingsGroup, 0, 2, "Channel spacing (kHz):", out this.ChannelSpacingLabel, new TextBox { Text = "200" });
            this.RcounterBox = Grid(this.RFSettingsGroup, 0, 3, "R counter:", out this.RcounterLabel, List());
            this.RefDoublerBox = Grid(this.RFSettingsGroup, 0, 4, null, out _, new CheckBox { Text = "Reference doubler", AutoSize = true });
            this.RefD2Box = Grid(this.RFSettingsGroup, 0, 5, null, out _, new CheckBox { Text = "Reference divide by 2", AutoSize = true });
            this.PFDFreqBox = Grid(this.RFSettingsGroup, 1, 0, "PFD (MHz):", out this.PFDFrequencyLabel, new TextBox { ReadOnly = true });
            this.PrescalerBox = Grid(this.RFSettingsGroup, 1, 1, "Prescaler:", out this.PrescalerLabel, List("4/5", "8/9"));
            this.PrescalerWarningIcon = Put(this.RFSettingsGroup, new PictureBox { Image = SystemIcons.Warning.ToBitmap(), SizeMode = PictureBoxSizeMode.Zoom, Visible = false }, 540, 44, 20, 20);
            this.NvalueLabel = Grid(this.RFSettingsGroup, 1, 4, "N:", out this.NLabel, new Label());
            this.INTBox = Grid(this.RFSettingsGroup, 2, 0, "INT:", out this.ALabel, new TextBox());
            this.FRACBox = Grid(this.RFSettingsGroup, 2, 1, "FRAC:", out this.BLabel, new TextBox());
            this.MODBox = Grid(this.RFSettingsGroup, 2, 2, "MOD:", out this.PLabel, new TextBox());
            this.PFDBox = Grid(this.RFSettingsGroup, 2, 3, "PFD (MHz):", out this.PFDLabel, new TextBox { ReadOnly = true });
            this.RFoutBox = Grid(this.RFSettingsGroup, 2, 4, "RF out (MHz):", out this.RFoutLabel, new TextBox { ReadOnly = true });

            this.SettingsGroup = Put(this.MainControlsTab, new GroupBox { Text = "Settings" }, 5, 190, 830, 330);
            this.ChargePumpSettingBox = Grid(this.SettingsGroup, 0, 0, "Charge pump (mA):", out this.ChargePumpSettingLabel, List());
            this.ChargePump3StateBox = Grid(this.SettingsGroup, 0, 1, "CP three-state:", out this.ChargePump3StateLabel, List(DisabledEnabled));
            this.PhaseDetectorPolarityBox = Grid(this.SettingsGroup, 0, 2, "PD polarity:", out this.PhaseDetectorPolarityLabel, List("Negative", "Positive"));
            this.MuxoutBox = Grid(this.SettingsGroup, 0, 3, "Muxout:", out this.MuxoutLabel, List());
            this.PowerDownBox = Grid(this.SettingsGroup, 0, 4, "Power down:", out this.PowerDownLabel, List(DisabledEnabled));
            this.LockDetectPrecisionBox = Grid(this.SettingsGroup, 0, 5, "Lock detect precision:", out this.LockDetectPrecisionLabel, List());
            this.CounterResetBox = Grid(this.SettingsGroup, 0, 6, "Counter reset:", out this.CounterResetLabel, List(DisabledEnabled));
            this.LoadControlBox = Grid(this.SettingsGroup, 0, 7, "Load control:", out this.LoadControlLabel, List());
            this.FastLockBox = Grid(this.SettingsGroup, 0, 8, "Fast lock:", out this.FastLockLabel, List(DisabledEnabled));
            this.FastLockTimerResyncBox = Grid(this.SettingsGroup, 0, 9, "Resync Delay:", out this.FastLockTimerResyncLabel, new TextBox { Text = "0" });
            this.NoiseSpurBox = Grid(this.SettingsGroup, 0, 10, "Noise and spur mode:", out this.NoiseSpurLabel, List());
            this.ResyncBox = Grid(this.SettingsGroup, 0, 11, "Resync:", out this.ResyncLabel, List(DisabledEnabled));
            this.PhaseValueBox = Grid(this.SettingsGroup, 1, 0, "Phase value:", out this.PhaseValueLabel, new TextBox());
            this.CSRBox = Grid(this.SettingsGroup, 1, 1, "Cycle slip reduction:", out this.CSRLabel, List(DisabledEnabled));
            this.SDResetBox = Grid(this.SettingsGroup, 1, 2, "Sigma-delta reset:", out this.SDResetLabel, List("Enabled", "Disabled"));
            this.ClkDivModeBox = Grid(this.SettingsGroup, 1, 3, "Clock divider mode:", out this.ClkDivModeLabel, List());
            this.ClockDividerValueBox = Grid(this.SettingsGroup, 1, 4, "Clock divider value:", out this.ClockDividerValueLabel, new NumericUpDown { Maximum = 4095 });
            this.NegBleedBox = Grid(this.SettingsGroup, 1, 5, "Negative bleed:", out this.NegBleedLabel, List(DisabledEnabled));
            this.PLLTestmodesBox = Grid(this.SettingsGroup, 1, 6, "PLL test modes:", out this.PLLTestmodesLabel, List());
            this.SDTestmodesBox = Grid(this.SettingsGroup, 1, 7, "SD test modes:", out this.SDTestmodesLabel, List());
            this.ReadbackControlBox = Grid(this.SettingsGroup, 1, 8, "Readback control:", out this.label11, List(DisabledEnabled));
            this.LockDetectModeBox = Grid(this.SettingsGroup, 1, 9, "Lock detect mode:", out this.label12, List("Digital Lock Detect", "Analog Lock Detect"));
            this.LOLBox = Grid(this.SettingsGroup, 1, 10, "Loss of lock:", out this.label13, List(DisabledEnabled));
            this.NegBleedCurrentBox = Grid(this.SettingsGroup, 1, 11, "Bleed current:", out this.label14, List("0", "1", "2", "3", "4", "5", "6", "7"));
            this.ChargeCancellationBox = Grid(this.SettingsGroup, 2, 0, "Charge cancellation:", out this.label15, List(DisabledEnabled));
            this.ABPBox = Grid(this.SettingsGroup, 2, 1, "Antibacklash pulse:", out this.label16, List("6 ns", "3 ns", "1.5 ns"));
            this.WBModeBox = Grid(this.SettingsGroup, 2, 2, "Wide band mode:", out this.label17, List(DisabledEnabled));
            this.LESelBox = Grid(this.SettingsGroup, 2, 3, "LE select:", out this.label18, List("LE from pin", "LE synced to REFin"));
            this.NSelBox = Grid(this.SettingsGroup, 2, 4, "N select:", out this.label19, List("Normal", "N word update delayed"));
            this.RefBufSelectBox = Grid(this.SettingsGroup, 2, 5, "Reference buffer:", out this.label20, List("Single-ended", "Differential"));
            this.DitherBox = Grid(this.SettingsGroup, 2, 6, "Dither:", out this.label21, List(DisabledEnabled));
            this.PhaseAdjBox = Grid(this.SettingsGroup, 2, 7, "Phase adjust:", out this.label23, List(DisabledEnabled));
            this.RegulatorPowerdownBox = Grid(this.SettingsGroup, 2, 8, "Regulator power down:", out this.label24, List(DisabledEnabled));
            this.label22 = Put(this.SettingsGroup, new Label { Text = "Readback: Other functions tab", AutoSize = true }, 550, 250);

            this.WarningsPanel = Put(this.MainControlsTab, new Panel { Visible = false }, 5, 525, 830, 55);
            this.WarningsIcon = Put(this.WarningsPanel, new PictureBox { Image = SystemIcons.Warning.ToBitmap(), SizeMode = PictureBoxSizeMode.Zoom }, 5, 5, 32, 32);
            this.WarningsLabel = Put(this.WarningsPanel, new Label { AutoSize = true, ForeColor = Color.DarkRed }, 45, 5);

            // Registers: each word in hex, with a button that writes it.
            HexRow(0, out this.NCounterHexLabel, out this._0xLabel4, out this.R0HexBox, out this.WriteR0HexButton);
            HexRow(1, out this.RcounterHexLabel, out this._0xLabel5, out this.R1HexBox, out this.WriteR1HexButton);
            HexRow(2, out this.FunctionHexLabel, out this._0xLabel6, out this.R2HexBox, out this.WriteR2HexButton);
            HexRow(3, out this.label6, out this.label2, out this.R3HexBox, out this.WriteR3HexButton);
            HexRow(4, out this.label9, out this.label5, out this.R4HexBox, out this.WriteR4HexButton);

            // Sweep and hop.
            this.SweepGroupBox = Put(this.SweepHopTab, new GroupBox { Text = "Sweep" }, 5, 5, 410, 230);
            this.SweepStartBox = Grid(this.SweepGroupBox, 0, 0, "Start (MHz):", out this.label39, new TextBox());
            this.SweepStopBox = Grid(this.SweepGroupBox, 0, 1, "Stop (MHz):", out this.label40, new TextBox());
            this.SweepSpacingBox = Grid(this.SweepGroupBox, 0, 2, "Spacing (kHz):", out this.label41, new TextBox());
            this.SweepDelayBox = Grid(this.SweepGroupBox, 0, 3, "Delay (ms):", out this.label42, new TextBox());
            this.SweepStartButton = Put(this.SweepGroupBox, new Button { Text = "Start" }, 10, 119, 100);
            this.SweepStopButton = Put(this.SweepGroupBox, new Button { Text = "Stop" }, 130, 119, 100);
            this.SweepCurrent = Grid(this.SweepGroupBox, 0, 5, "Current (MHz):", out this.label43, new TextBox { ReadOnly = true });
            this.SweepProgress = Put(this.SweepGroupBox, new ProgressBar(), 10, 170, 320);
            this.SweepPercentage = Put(this.SweepGroupBox, new Label { Text = "0 %", AutoSize = true }, 340, 173);
            this.time_remaining = Grid(this.SweepGroupBox, 0, 7, "Time left:", out this.label46, new Label());
            this.HopGroupBox = Put(this.SweepHopTab, new GroupBox { Text = "Hop" }, 420, 5, 410, 230);
            this.HopFABox = Grid(this.HopGroupBox, 0, 0, "Frequency A (MHz):", out this.label45, new TextBox());
            this.HopFBBox = Grid(this.HopGroupBox, 0, 1, "Frequency B (MHz):", out this.label47, new TextBox());
            this.HopDelayBox = Grid(this.HopGroupBox, 0, 2, "Delay (ms):", out this.label48, new TextBox());
            this.HopStartButton = Put(this.HopGroupBox, new Button { Text = "Start" }, 10, 94, 100);
            this.HopStopButton = Put(this.HopGroupBox, new Button { Text = "Stop" }, 130, 94, 100);
            this.HopCurrent = Grid(this.HopGroupBox, 0, 4, "Current (MHz):", out this.label44, new TextBox { ReadOnly = true });

            // Other functions.
            this.DirectWriteGroup = Put(this.OtherFunctionsTab, new GroupBox { Text = "Direct write" }, 5, 5, 410, 55);
            this.label8 = Put(this.DirectWriteGroup, new Label { Text = "Word:", AutoSize = true }, 10, 25);
            this.label7 = Put(this.DirectWriteGroup, new Label { Text = "0x", AutoSize = true }, 110, 25);
            this.DirectWriteBox = Put(this.DirectWriteGroup, new TextBox(), 130, 22, 135);
            this.DirectWriteButton = Put(this.DirectWriteGroup, new Button { Text = "Write" }, 280, 21, 100);
            this.groupBox1 = Put(this.OtherFunctionsTab, new GroupBox { Text = "SDP board" }, 5, 65, 410, 55);
            this.FlashSDPLEDButton = Put(this.groupBox1, new Button { Text = "Flash LED" }, 10, 21, 100);
            this.ReadbackGroup = Put(this.OtherFunctionsTab, new GroupBox { Text = "Readback" }, 5, 125, 410, 80);
            this.ReadbackBox = Grid(this.ReadbackGroup, 0, 0, "Readback:", out this.label30, List("Off", "Register readback to MUXOUT"));
            this.ReadbackRunButton = Put(this.ReadbackGroup, new Button { Text = "Read back" }, 10, 45, 100);
            this.ReadbackValueBox = Put(this.ReadbackGroup, new TextBox { ReadOnly = true }, 130, 46, 135);
            this.ADF4157R1ReservedGroup = Put(this.OtherFunctionsTab, new GroupBox { Text = "ADF4157 R1 reserved bits" }, 5, 210, 410, 80);
            this.R1ReservedBox = Grid(this.ADF4157R1ReservedGroup, 0, 0, "Reserved value:", out this.label31, new NumericUpDown { Maximum = 4095 });
            this.ADF4157R1ReservedAutowriteBox = Put(this.ADF4157R1ReservedGroup, new CheckBox { Text = "Write R1 when the value changes", AutoSize = true }, 10, 48);

            // Beside the tabs, so that the write buttons are visible, and so clickable, on every tab.
            this.RegisterGroup = Put(this, new GroupBox { Text = "Registers" }, 860, 30, 330, 200);
            RegisterRow(0, out this._0xLabel1, out this.R0Box, out this.WriteR0Button);
            RegisterRow(1, out this._0xLabel2, out this.R1Box, out this.WriteR1Button);
            RegisterRow(2, out this._0xLabel3, out this.R2Box, out this.WriteR2Button);
            RegisterRow(3, out this.label1, out this.R3Box, out this.WriteR3Button);
            RegisterRow(4, out this._0xLabel7, out this.R4Box, out this.WriteR4Button);
            this.WriteAllButton = Put(this.RegisterGroup, new Button { Text = "Write All" }, 210, 20, 110, 50);
            this.label10 = Put(this.RegisterGroup, new Label { Text = "Channel up/down:", AutoSize = true }, 210, 85);
            this.ChannelUpDownButton = Put(this.RegisterGroup, new NumericUpDown { Minimum = -100000, Maximum = 100000 }, 210, 105, 110);
            this.PartInUseLabel = Put(this.RegisterGroup, new Label { Text = "Part in use:", AutoSize = true }, 10, 165);
            this.PartInUseLabel2 = Put(this.RegisterGroup, new Label { AutoSize = true, Font = new Font(this.Font, FontStyle.Bold) }, 90, 165);
            this.NoDeviceSelectedLabel = Put(this.RegisterGroup, new Label { Text = "No part chosen", AutoSize = true }, 90, 165);
            this.EventLog = Put(this, new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical }, 860, 240, 330, 400);

            this.Controls.Add(this.MainFormMenu);
            this.Controls.Add(this.MainFormStatusBar);
            this.MainMenuStrip = this.MainFormMenu;
            this.ClientSize = new Size(1200, 670);
            this.Text = "GalviRen";
            foreach (System.Reflection.FieldInfo field in typeof(Main_Form).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
            {
                object item = field.GetValue(this);
                if (item is Control) ((Control)item).Name = field.Name;
                if (item is ToolStripItem) ((ToolStripItem)item).Name = field.Name;
            }

            // Every input of the two settings groups rebuilds the registers; INT, FRAC and MOD only
            // in manual mode (Input_Changed), and the two mode boxes through their own handlers.
            foreach (Control input in this.SettingsInputs())
            {
                if (input is TextBox && !((TextBox)input).ReadOnly) input.TextChanged += this.Input_Changed;
                if (input is CheckBox) ((CheckBox)input).CheckedChanged += this.Input_Changed;
                if (input is NumericUpDown) ((NumericUpDown)input).ValueChanged += this.Input_Changed;
                if (input is ComboBox && input != this.FixedModBox && input != this.AutomaticINTFRACMODBox) ((ComboBox)input).SelectedIndexChanged += this.Input_Changed;
            }
            this.enableFRACMODGCDToolStripMenuItem.CheckedChanged += this.Input_Changed;
            this.R1ReservedBox.ValueChanged += this.R1ReservedBox_ValueChanged;
            this.FixedModBox.SelectedIndexChanged += this.FixedModBox_SelectedIndexChanged;
            this.AutomaticINTFRACMODBox.SelectedIndexChanged += this.AutomaticINTFRACMODBox_SelectedIndexChanged;
            foreach (RadioButton part in new RadioButton[] { this.ADF4153, this.ADF4154, this.ADF4156, this.ADF4157, this.ADF41513 })
            {
                part.CheckedChanged += this.ChangePart;
            }
            this.ChannelUpDownButton.ValueChanged += this.ChannelUpDownButton_ValueChanged;
            this.ConnectDeviceButton.Click += this.ConnectDeviceButton_Click;
            this.WriteR0Button.Click += (sender, e) => this.WriteRegister(this.R0Box.Text);
            this.WriteR1Button.Click += (sender, e) => this.WriteRegister(this.R1Box.Text);
            this.WriteR2Button.Click += (sender, e) => this.WriteRegister(this.R2Box.Text);
            this.WriteR3Button.Click += (sender, e) => this.WriteRegister(this.R3Box.Text);
            this.WriteR4Button.Click += (sender, e) => this.WriteRegister(this.R4Box.Text);
            this.WriteAllButton.Click += this.WriteAllButton_Click;
            this.WriteR0HexButton.Click += (sender, e) => this.WriteR0Button.PerformClick();
            this.WriteR1HexButton.Click += (sender, e) => this.WriteR1Button.PerformClick();
            this.WriteR2HexButton.Click += (sender, e) => this.WriteR2Button.PerformClick();
            this.WriteR3HexButton.Click += this.WriteR3Hex_Click;
            this.WriteR4HexButton.Click += this.WriteR4Hex_Click;
            this.DirectWriteButton.Click += (sender, e) => this.WriteRegister(this.DirectWriteBox.Text);
            this.FlashSDPLEDButton.Click += this.FlashSDPLEDButton_Click;
            this.ReadbackBox.SelectedIndexChanged += this.ReadbackBox_SelectedIndexChanged;
            this.ReadbackRunButton.Click += this.ReadbackRunButton_Click;
            this.SweepStartButton.Click += this.SweepStartButton_Click;
            this.SweepStopButton.Click += (sender, e) => this.SweepActive = false;
            this.HopStartButton.Click += this.HopStartButton_Click;
            this.HopStopButton.Click += (sender, e) => this.HopActive = false;
        }

        /// <summary>Places a control on its parent and hands it back.</summary>
        private static T Put<T>(Control parent, T control, int x, int y, int width = 0, int height = 0) where T : Control
        {
            control.Location = new Point(x, y);
            if (width > 0) control.Width = width;
            if (height > 0) control.Height = height;
            parent.Controls.Add(control);
            return control;
        }

        /// <summary>Places an input and its caption on a grid of 270-pixel columns and 25-pixel rows.</summary>
        private static T Grid<T>(Control parent, int column, int row, string text, out Label caption, T input) where T : Control
        {
            caption = text == null ? null : Put(parent, new Label { Text = text, AutoSize = true }, 10 + column * 270, 22 + row * 25);
            return input is CheckBox ? Put(parent, input, 10 + column * 270, 19 + row * 25) : Put(parent, input, 140 + column * 270, 19 + row * 25, 125);
        }

        private static ComboBox List(params object[] items)
        {
            ComboBox box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DropDownWidth = 280 };
            box.Items.AddRange(items);
            return box;
        }

        private void RegisterRow(int row, out Label prefix, out TextBox box, out Button button)
        {
            prefix = Put(this.RegisterGroup, new Label { Text = "0x", AutoSize = true }, 10, 23 + row * 28);
            box = Put(this.RegisterGroup, new TextBox(), 30, 20 + row * 28, 85);
            button = Put(this.RegisterGroup, new Button { Text = "Write R" + row }, 120, 19 + row * 28, 80);
        }

        private void HexRow(int row, out Label caption, out Label prefix, out TextBox box, out Button button)
        {
            caption = Put(this.RegistersTab, new Label { Text = "R" + row + ":", AutoSize = true }, 10, 13 + row * 30);
            prefix = Put(this.RegistersTab, new Label { Text = "0x", AutoSize = true }, 50, 13 + row * 30);
            box = Put(this.RegistersTab, new TextBox { ReadOnly = true }, 70, 10 + row * 30, 90);
            button = Put(this.RegistersTab, new Button { Text = "Write R" + row }, 170, 9 + row * 30, 90);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
