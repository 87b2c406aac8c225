/*
 * Drives a Windows Forms editor for the register words of several PLL synthesizer parts, each
 * chosen by a radio button. ChangePart first calls ResetAllBoxes to return the form to a common
 * base. It then shows, hides and refills controls and sets the frequency limits for the chosen
 * part, and InitializeMenus ends by picking an entry in every list. BuildRegisters is the only
 * method here that turns the inputs into INT, FRAC, MOD, the PFD frequency and the packed register
 * values; the input and mode handlers call it. Fields such as INT, FRAC, MOD, R and the limits are
 * shared: BuildRegisters writes them, and the channel step handler reads FRAC and MOD back, so
 * they hold whatever BuildRegisters last read or computed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace GalviRen
{
    public partial class Main_Form : Form
    {
        public Main_Form()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Takes the usual event handler arguments and ignores them. ResetAllBoxes runs first, so
        /// each branch starts from the same base and only states where its part differs. Anything a
        /// branch leaves alone keeps the ADF4153 base state. Each branch sets RFoutMax, RFoutMin,
        /// REFinMax and PFDMax, which BuildRegisters only uses for warnings, along with default RF
        /// and reference frequencies.
        /// </summary>
        private void ChangePart(object sender, EventArgs e)
        {
            this.ResetAllBoxes();
            // Base case: ResetAllBoxes has already put the ADF4153 entries into the shared lists,
            // so this branch only hides the controls of the 32-bit parts and sets R and the
            // limits.
            if (this.ADF4153.Checked)
            {
                this.PartInUseLabel2.Text = "ADF4153";
                // Unchecked as well as hidden, because BuildRegisters still reads RefD2Box.Checked
                // into the PFD formula, and a tick left over from another part would halve the
                // PFD.
                this.RefD2Box.Visible = false;
                this.RefD2Box.Checked = false;
                this.PhaseValueLabel.Visible = false;
                this.PhaseValueBox.Visible = false;
                this.CSRBox.Visible = false;
                this.CSRLabel.Visible = false;
                this.SDResetBox.Visible = false;
                this.SDResetLabel.Visible = false;
                this.ClkDivModeLabel.Visible = false;
                this.ClkDivModeBox.Visible = false;
                this.ClockDividerValueBox.Visible = false;
                this.ClockDividerValueLabel.Visible = false;
                this.NegBleedBox.Visible = false;
                this.NegBleedLabel.Visible = false;
                this.R4HexBox.Visible = false;
                this.WriteR4HexButton.Visible = false;
                this.label5.Visible = false;
                this.label9.Visible = false;
                // Strings 1 to 15, because the 24-bit R1 layout keeps R in four bits (R & 0xF);
                // BuildRegisters reads the item back with Convert.ToInt32.
                this.RcounterBox.Items.Clear();
                this.RcounterBox.Items.AddRange(new object[]
                {
                    "1",
                    "2",
                    "3",
                    "4",
                    "5",
                    "6",
                    "7",
                    "8",
                    "9",
                    "10",
                    "11",
                    "12",
                    "13",
                    "14",
                    "15"
                });
                this.WriteR4Button.Visible = false;
                this.R4Box.Visible = false;
                this._0xLabel7.Visible = false;
                // These limits only drive range warnings in BuildRegisters; values beyond them
                // still produce registers.
                this.RFoutMax = 4000.0;
                this.RFoutMin = 500.0;
                this.REFinMax = 250.0;
                this.PFDMax = 32.0;
                this.RFOutFreqBox.Text = "1750";
                this.RefFreqBox.Text = "25";
            }
            // Same hides and limits as the ADF4153 branch. What differs is the load control list,
            // the FastLock caption and the default frequencies.
            if (this.ADF4154.Checked)
            {
                this.PartInUseLabel2.Text = "ADF4154";
                this.RefD2Box.Visible = false;
                this.RefD2Box.Checked = false;
                this.PhaseValueLabel.Visible = false;
                this.PhaseValueBox.Visible = false;
                this.CSRBox.Visible = false;
                this.CSRLabel.Visible = false;
                this.SDResetBox.Visible = false;
                this.SDResetLabel.Visible = false;
                this.ClkDivModeLabel.Visible = false;
                this.ClkDivModeBox.Visible = false;
                this.ClockDividerValueBox.Visible = false;
                this.ClockDividerValueLabel.Visible = false;
                this.NegBleedBox.Visible = false;
                this.NegBleedLabel.Visible = false;
                this.R4HexBox.Visible = false;
                this.WriteR4HexButton.Visible = false;
                this.label5.Visible = false;
                this.label9.Visible = false;
                // Index 1 makes BuildRegisters put the number read from FastLockTimerResyncBox
                // into the 12-bit R1 field that otherwise holds MOD.
                this.LoadControlBox.Items.Clear();
                this.LoadControlBox.Items.AddRange(new object[]
                {
                    "Normal",
                    "Load Fast Lock Timer"
                });
                this.RcounterBox.Items.Clear();
                this.RcounterBox.Items.AddRange(new object[]
                {
                    "1",
                    "2",
                    "3",
                    "4",
                    "5",
                    "6",
                    "7",
                    "8",
                    "9",
                    "10",
                    "11",
                    "12",
                    "13",
                    "14",
                    "15"
                });
                // ResetAllBoxes restores the Resync Delay caption and position on the next part
                // change. ReadNumber names this caption when the box holds no number, so the text
                // decides how a bad entry is reported.
                this.FastLockTimerResyncLabel.Text = "FastLock Timer:";
                this.FastLockTimerResyncLabel.Location = new Point(44, 247);
                this.WriteR4Button.Visible = false;
                this.R4Box.Visible = false;
                this._0xLabel7.Visible = false;
                this.RFoutMax = 4000.0;
                this.RFoutMin = 500.0;
                this.REFinMax = 250.0;
                this.PFDMax = 32.0;
                this.RFOutFreqBox.Text = "3000";
                this.RefFreqBox.Text = "10";
            }
            // A 32-bit part with a 12-bit FRAC in R0. Its lists are refilled with the meanings of
            // each index for the 32-bit layout, and the load control, resync and fast-lock
            // controls, which only the 24-bit layout uses, are hidden.
            if (this.ADF4156.Checked)
            {
                this.PartInUseLabel2.Text = "ADF4156";
                // Four entries whose index goes straight to bit 29 of R2, unlike the three-entry
                // 24-bit list that R3 maps to fixed patterns.
                this.NoiseSpurBox.Items.Clear();
                this.NoiseSpurBox.Items.AddRange(new object[]
                {
                    "Low noise mode",
                    "Reserved",
                    "Reserved",
                    "Low spur mode"
                });
                // Only the index matters: it goes into bit 7 of R3 as LDP.
                this.LockDetectPrecisionBox.Items.Clear();
                this.LockDetectPrecisionBox.Items.AddRange(new object[]
                {
                    "10 ns",
                    "6 ns"
                });
                // Sixteen entries, index 0 to 15, shifted to bit 27 of R0. The Reserved entries
                // keep the later indices in their places.
                this.MuxoutBox.Items.Clear();
                this.MuxoutBox.Items.AddRange(new object[]
                {
                    "Three-state output",
                    "DVdd",
                    "DGND",
                    "R divider output",
                    "N divider output",
                    "Analog Lock Detect",
                    "Digital Lock Detect",
                    "Serial Data Output",
                    "Reserved",
                    "Reserved",
                    "Clk Divider Output",
                    "Reserved",
                    "Fastlock Switch",
                    "R divider/2",
                    "N divider/2",
                    "Reserved"
                });
                // Strings 1 to 32 for the five-bit R field (R & 0x1F) of R2; under that mask 32 is
                // written as 0.
                this.RcounterBox.Items.Clear();
                this.RcounterBox.Items.AddRange(new object[]
                {
                    "1",
                    "2",
                    "3",
                    "4",
                    "5",
                    "6",
                    "7",
                    "8",
                    "9",
                    "10",
                    "11",
                    "12",
                    "13",
                    "14",
                    "15",
                    "16",
                    "17",
                    "18",
                    "19",
                    "20",
                    "21",
                    "22",
                    "23",
                    "24",
                    "25",
                    "26",
                    "27",
                    "28",
                    "29",
                    "30",
                    "31",
                    "32"
                });
                this.NegBleedBox.Visible = false;
                this.NegBleedLabel.Visible = false;
                // 32 entries, index 0 to 31, shifted to bit 22 of R4; each entry's number prefix
                // equals its index.
                this.PLLTestmodesBox.Items.Clear();
                this.PLLTestmodesBox.Items.AddRange(new object[]
                {
                    "00. Normal operation, Default",
                    "01. test_mode_1 to muxout",
                    "02. test_mode_2 to muxout",
                    "03. test_mode_3 to muxout",
                    "04. version code 0 to muxout",
                    "05. version code 1 to muxout",
                    "06. version code 2 to muxout",
                    "07. test_mode_7",
                    "08. test_mode_8",
                    "09. Charge cancellation enabled",
                    "10. scan_test enable scan_out ot muxout",
                    "11. scan_test disable",
                    "12. constant negative bleed",
                    "13. negative pulse bleed",
                    "14. negative pulse bleed with delayed up pulse",
                    "15. pulse bleed disabled",
                    "16. charge pump pump up",
                    "17. charnge pump pump down",
                    "18. charge pump tri-state",
                    "19. charge pump normal",
                    "20. Prescaler bias (sb1=00)",
                    "21. Prescaler bias (sb1=01)",
                    "22. Prescaler bias (sb1=10)",
                    "23. Prescaler bias (sb1=11)",
                    "24. Doubler bias (sb2=00)",
                    "25. Doubler bias (sb2=01)",
                    "26. Doubler bias (sb2=10)",
                    "27. Doubler bias (sb2=11)",
                    "28. sbias3 (sb3=00)",
                    "29. sbias3 (sb3=01)",
                    "30. sbias3 (sb=10)",
                    "31. sbias3 (sb3=11)"
                });
                // Likewise index 0 to 31, shifted to bit 27 of R4.
                this.SDTestmodesBox.Items.Clear();
                this.SDTestmodesBox.Items.AddRange(new object[]
                {
                    "00. Normal operation, Default",
                    "01. dither off",
                    "02. dither to 2nd stage",
                    "03. dither to 2nd stage with phase adjust",
                    "04. dither to 2nd stage LSB+1",
                    "05. dither to 3rd stage",
                    "06. dither to 2nd + 3rd stage",
                    "07. dither to 2nd + 3rd stage with phase adjust",
                    "08. dither to 2nd + 3rd stage LSB+1",
                    "09. diff dither to LSB SD LSB",
                    "10. 2nd order sd loop",
                    "11. 3th order sd loop",
                    "12. 2nd order sd loop with 3rd stage enabled",
                    "13. SD enabled, output disabled",
                    "14. SD enabled with frac 0",
                    "15. Ref clock to sigma/delta",
                    "16. LSB SD dither off",
                    "17. LSB SD dither to 2nd stage",
                    "18. LSB SD dither to 3rd stage",
                    "19. LSB SD dither to 2nd + 3rd stage",
                    "20. LSB SD 3rd order loop",
                    "21. LSB SD 2nd order loop",
                    "22. LSB SD disabled with frac 0",
                    "23. LSB SD adjust",
                    "24. 12 bit fixed modulus mode",
                    "25. LSB SD enabled, output disabled",
                    "26. LSB SD ON/OFF",
                    "27. LSB SD LSB + 1",
                    "28. SD Delay bias (sb1=00)",
                    "29. SD Delay bias (sb1=01)",
                    "30. SD Delay bias (sb1=10)",
                    "31. SD Delay bias (sb1=11)"
                });
                // Sixteen settings; BuildRegisters stores only the index, so the text is just a
                // label. InitializeMenus picks index 0 for this part instead of the usual 7.
                this.ChargePumpSettingBox.Items.Clear();
                this.ChargePumpSettingBox.Items.AddRange(new object[]
                {
                    "0.31",
                    "0.63",
                    "0.94",
                    "1.25",
                    "1.57",
                    "1.88",
                    "2.19",
                    "2.50",
                    "2.81",
                    "3.13",
                    "3.44",
                    "3.75",
                    "4.06",
                    "4.38",
                    "4.69",
                    "5.00"
                });
                // Hidden controls still take part: BuildRegisters parses FastLockTimerResyncBox
                // and needs a selection in every list, so LoadControlBox gets index 0 before it is
                // hidden.
                this.FastLockTimerResyncBox.Visible = false;
                this.FastLockTimerResyncLabel.Visible = false;
                this.LoadControlBox.SelectedIndex = 0;
                this.LoadControlBox.Visible = false;
                this.LoadControlLabel.Visible = false;
                this.FastLockBox.Visible = false;
                this.FastLockLabel.Visible = false;
                this.ResyncLabel.Visible = false;
                this.ResyncBox.Visible = false;
                this.RFoutMax = 6200.0;
                this.RFoutMin = 500.0;
                this.REFinMax = 250.0;
                this.PFDMax = 32.0;
                this.RFOutFreqBox.Text = "5800";
                this.RefFreqBox.Text = "10";
            }
            // Fixed-modulus part, built like the ADF4156 branch, except that noise/spur and phase
            // are hidden and the clock divider list has two entries.
            if (this.ADF4157.Checked)
            {
                this.PartInUseLabel2.Text = "ADF4157";
                this.NoiseSpurBox.Visible = false;
                this.NoiseSpurLabel.Visible = false;
                this.PhaseValueLabel.Visible = false;
                this.PhaseValueBox.Visible = false;
                // Two entries; the index goes into R4 at bit 19 as CLKDivMode.
                this.ClkDivModeBox.Items.Clear();
                this.ClkDivModeBox.Items.AddRange(new object[]
                {
                    "Clock Divider Off",
                    "Switched R Fastlock Enable"
                });
                // Read-only because BuildRegisters always uses the fixed modulus 2^25 for this
                // part and never divides by the spacing. The box is still parsed, so it must keep
                // holding a number.
                this.ChannelSpacingBox.ReadOnly = true;
                this.MuxoutBox.Items.Clear();
                this.MuxoutBox.Items.AddRange(new object[]
                {
                    "Three-state output",
                    "DVdd",
                    "DGND",
                    "R divider output",
                    "N divider output",
                    "Analog Lock Detect",
                    "Digital Lock Detect",
                    "Serial Data Output",
                    "Reserved",
                    "Reserved",
                    "Clk Divider Output",
                    "Reserved",
                    "Fastlock Switch",
                    "R divider/2",
                    "N divider/2",
                    "Reserved"
                });
                this.RcounterBox.Items.Clear();
                this.RcounterBox.Items.AddRange(new object[]
                {
                    "1",
                    "2",
                    "3",
                    "4",
                    "5",
                    "6",
                    "7",
                    "8",
                    "9",
                    "10",
                    "11",
                    "12",
                    "13",
                    "14",
                    "15",
                    "16",
                    "17",
                    "18",
                    "19",
                    "20",
                    "21",
                    "22",
                    "23",
                    "24",
                    "25",
                    "26",
                    "27",
                    "28",
                    "29",
                    "30",
                    "31",
                    "32"
                });
                this.PLLTestmodesBox.Items.Clear();
                this.PLLTestmodesBox.Items.AddRange(new object[]
                {
                    "00. Normal operation, Default",
                    "01. test_mode_1 to muxout",
                    "02. test_mode_2 to muxout",
                    "03. test_mode_3 to muxout",
                    "04. version code 0 to muxout",
                    "05. version code 1 to muxout",
                    "06. version code 2 to muxout",
                    "07. test_mode_7",
                    "08. test_mode_8",
                    "09. Charge cancellation enabled",
                    "10. scan_test enable scan_out ot muxout",
                    "11. scan_test disable",
                    "12. constant negative bleed",
                    "13. negative pulse bleed",
                    "14. negative pulse bleed with delayed up pulse",
                    "15. pulse bleed disabled",
                    "16. charge pump pump up",
                    "17. charnge pump pump down",
                    "18. charge pump tri-state",
                    "19. charge pump normal",
                    "20. Prescaler bias (sb1=00)",
                    "21. Prescaler bias (sb1=01)",
                    "22. Prescaler bias (sb1=10)",
                    "23. Prescaler bias (sb1=11)",
                    "24. Doubler bias (sb2=00)",
                    "25. Doubler bias (sb2=01)",
                    "26. Doubler bias (sb2=10)",
                    "27. Doubler bias (sb2=11)",
                    "28. sbias3 (sb3=00)",
                    "29. sbias3 (sb3=01)",
                    "30. sbias3 (sb=10)",
                    "31. sbias3 (sb3=11)"
                });
                this.SDTestmodesBox.Items.Clear();
                this.SDTestmodesBox.Items.AddRange(new object[]
                {
                    "00. Normal operation, Default",
                    "01. dither off",
                    "02. dither to 2nd stage",
                    "03. dither to 2nd stage with phase adjust",
                    "04. dither to 2nd stage LSB+1",
                    "05. dither to 3rd stage",
                    "06. dither to 2nd + 3rd stage",
                    "07. dither to 2nd + 3rd stage with phase adjust",
                    "08. dither to 2nd + 3rd stage LSB+1",
                    "09. diff dither to LSB SD LSB",
                    "10. 2nd order sd loop",
                    "11. 3th order sd loop",
                    "12. 2nd order sd loop with 3rd stage enabled",
                    "13. SD enabled, output disabled",
                    "14. SD disabled with frac 0",
                    "15. Ref clock to sigma/delta",
                    "16. LSB SD dither off",
                    "17. LSB SD dither to 2nd stage",
                    "18. LSB SD dither to 3rd stage",
                    "19. LSB SD dither to 2nd + 3rd stage",
                    "20. LSB SD 3rd order loop",
                    "21. LSB SD 2nd order loop",
                    "22. LSB SD disabled with frac 0",
                    "23. LSB SD adjust",
                    "24. 12 bit fixed modulus mode",
                    "25. LSB SD enabled, output disabled",
                    "26. LSB SD ON/OFF",
                    "27. LSB SD LSB + 1",
                    "28. SD Delay bias (sb1=00)",
                    "29. SD Delay bias (sb1=01)",
                    "30. SD Delay bias (sb1=10)",
                    "31. SD Delay bias (sb1=11)"
                });
                this.ChargePumpSettingBox.Items.Clear();
                this.ChargePumpSettingBox.Items.AddRange(new object[]
                {
                    "0.31",
                    "0.63",
                    "0.94",
                    "1.25",
                    "1.57",
                    "1.88",
                    "2.19",
                    "2.50",
                    "2.81",
                    "3.13",
                    "3.44",
                    "3.75",
                    "4.06",
                    "4.38",
                    "4.69",
                    "5.00"
                });
                this.FastLockTimerResyncBox.Visible = false;
                this.FastLockTimerResyncLabel.Visible = false;
                this.ResyncLabel.Visible = false;
                this.ResyncBox.Visible = false;
                this.LoadControlBox.SelectedIndex = 0;
                this.LoadControlBox.Visible = false;
                this.LoadControlLabel.Visible = false;
                this.FastLockBox.Visible = false;
                this.FastLockLabel.Visible = false;
                this.RFoutMax = 6000.0;
                this.RFoutMin = 500.0;
                this.REFinMax = 300.0;
                this.PFDMax = 32.0;
                this.RFOutFreqBox.Text = "5800";
                this.RefFreqBox.Text = "10";
            }
            // The widest layout: 16-bit INT, 10-bit R, and the most controls of any part.
            if (this.ADF41513.Checked)
            {
                this.PartInUseLabel2.Text = "ADF41513";
                // Five-bit codes whose binary prefix equals the list index, the value that lands
                // in bits 27 to 31 of R4.
                this.SDTestmodesBox.Items.Clear();
                this.SDTestmodesBox.Items.AddRange(new object[]
                {
                    "00000 Normal Operation",
                    "00001 Dither OFF",
                    "00010 Dither to 2nd Stage",
                    "00011 Dither to 2nd Stage",
                    "00100 Dither OFF",
                    "00101 Dither to OFF",
                    "00110 Dither to 2nd",
                    "00111 Dither to 2nd",
                    "01000 Dither to 2nd",
                    "01001 SPARE",
                    "01010 SPARE",
                    "01011 SPARE",
                    "01100 SPARE",
                    "01101 SD Enabled, Output Disabled",
                    "01110 SD Enabled with FRAC=0",
                    "01111 REF CLOCK to SD",
                    "10000 SPARE",
                    "10001 SPARE",
                    "10010 SPARE",
                    "10011 SPARE",
                    "10100 SPARE",
                    "10101 SPARE",
                    "10110 SPARE",
                    "10111 SPARE",
                    "11000 SPARE",
                    "11001 LSB_P1 set HIGH",
                    "11010 SPARE",
                    "11011 SPARE",
                    "11100 SD DEL BIAS (00)",
                    "11101 SD DEL BIAS (01)*",
                    "11110 SD DEL BIAS (10)",
                    "11111 SD DEL BIAS (11)"
                });
                // Same pattern: the binary prefix equals the index shifted to bit 22 of R4.
                this.PLLTestmodesBox.Items.Clear();
                this.PLLTestmodesBox.Items.AddRange(new object[]
                {
                    "00000 Normal Operation",
                    "00001 REGISTER READBACK to MUXOUT",
                    "00010 TESTMODE 2 to MUXOT",
                    "00011 TESTMODE 3 to MUXOUT",
                    "00100 TESTMODE 4 to MUXOUT",
                    "00101 TESTMODE 5 to MUXOUT",
                    "00110 REG READY to MUXOUT",
                    "00111 TESTMODE 7",
                    "01000 TESTMODE 8",
                    "01001 TESTMODE 9",
                    "01010 Scan Test Enabled, SCAN OUT to MUXOUT",
                    "01011 Scan Test Disabled",
                    "01100 TESTMODE 12",
                    "01101 NOT USED",
                    "01110 NOT USED",
                    "01111 NOT USED",
                    "10000 CP Pump UP",
                    "10001 CP Pump DOWN",
                    "10010 CP TRI STATE",
                    "10011 CP Normal Operation",
                    "10100 Prescalar Bias (00)",
                    "10101 Prescalar Bias (01) *",
                    "10110 Prescalar Bias (10)",
                    "10111 Prescalar Bias (11)",
                    "11000 Doubler Bias (00)",
                    "11001 Doubler Bias (01)",
                    "11010 Doubler Bias (10) *",
                    "11011 Doubler Bias (11)",
                    "11100 ABP Bias (00) *",
                    "11101 ABP Bias (01)",
                    "11110 ABP Bias (10)",
                    "11111 ABP Bias (11)"
                });
                // Sixteen entries for index 0 to 15 at bit 27 of R0, the same place as on the
                // other 32-bit parts.
                this.MuxoutBox.Items.Clear();
                this.MuxoutBox.Items.AddRange(new object[]
                {
                    "Tri-state",
                    "Logic High",
                    "Logic Low",
                    "R counter",
                    "N counter",
                    "Reserved",
                    "Digital LD",
                    "Serial Data",
                    "PFD Pump up",
                    "PFD Pump down",
                    "Clk divider",
                    "Fastlock Active",
                    "Fastlock switch",
                    "R counter/2",
                    "N counter/2",
                    "Testmodes & readback"
                });
                // Shows controls whose indices only the ADF41513 branch of BuildRegisters packs
                // into R3. ChargeCancellationBox, ABPBox and RegulatorPowerdownBox stay hidden,
                // yet their InitializeMenus defaults are still packed.
                this.label11.Visible = true;
                this.ReadbackControlBox.Visible = true;
                this.label12.Visible = true;
                this.LockDetectModeBox.Visible = true;
                this.label13.Visible = true;
                this.LOLBox.Visible = true;
                this.LockDetectPrecisionBox.Visible = false;
                this.LockDetectPrecisionLabel.Visible = false;
                this.label14.Visible = true;
                this.NegBleedCurrentBox.Visible = true;
                this.label15.Visible = false;
                this.ChargeCancellationBox.Visible = false;
                this.label16.Visible = false;
                this.ABPBox.Visible = false;
                this.SDResetBox.Visible = true;
                this.SDResetLabel.Visible = true;
                this.label17.Visible = true;
                this.WBModeBox.Visible = true;
                this.label18.Visible = true;
                this.LESelBox.Visible = true;
                this.label19.Visible = true;
                this.NSelBox.Visible = true;
                this.CSRBox.Visible = false;
                this.CSRLabel.Visible = false;
                this.label23.Visible = true;
                this.PhaseAdjBox.Visible = true;
                this.label24.Visible = false;
                this.RegulatorPowerdownBox.Visible = false;
                this.label26.Visible = true;
                // FixedModBox and AutomaticINTFRACMODBox below are hidden by ResetAllBoxes and
                // shown only here. Other parts therefore keep InitializeMenus' index 0: automatic
                // mode, with the fixed modulus only where the part forces it.
                this.FixedModBox.Visible = true;
                this.FastLockTimerResyncBox.Visible = false;
                this.FastLockTimerResyncLabel.Visible = false;
                this.LoadControlBox.Visible = false;
                this.LoadControlLabel.Visible = false;
                this.ResyncLabel.Visible = false;
                this.ResyncBox.Visible = false;
                this.NoiseSpurBox.Visible = false;
                this.NoiseSpurLabel.Visible = false;
                this.AutomaticINTFRACMODBox.Visible = true;
                this.label29.Visible = true;
                this.FastLockBox.Visible = false;
                this.FastLockLabel.Visible = false;
                this.RefBufSelectBox.Visible = true;
                this.label20.Visible = true;
                this.DitherBox.Visible = true;
                this.label21.Visible = true;
                this.label22.Visible = true;
                this.ReadbackGroup.Visible = true;
                // Numeric items 0.3125 to 5.0 in steps of 0.3125 instead of strings; only the
                // index reaches R2, at bit 28.
                this.ChargePumpSettingBox.Items.Clear();
                for (int i = 1; i < 17; i++)
                {
                    this.ChargePumpSettingBox.Items.Add(i * 0.3125);
                }
                // Boxed ints 1 to 1024 instead of strings; Convert.ToInt32 in BuildRegisters
                // accepts both. R is masked to ten bits (R & 0x3FF), so 1024 is written as 0.
                this.RcounterBox.Items.Clear();
                for (int j = 1; j < 1025; j++)
                {
                    this.RcounterBox.Items.Add(j);
                }
                this.RFoutMax = 13000.0;
                this.RFoutMin = 1.0;
                this.REFinMax = 500.0;
                this.PFDMax = 128.0;
                // With R at 1 and both the doubler and divide-by-2 off, these defaults give a PFD
                // of 100 MHz, N 120, MOD round(100 × 1000 / 200) = 500 and FRAC 0.
                this.RefFreqBox.Text = "100";
                this.RFOutFreqBox.Text = "12000";
                this.ChannelSpacingBox.Text = "200";
            }
            // Has to come after every refill: until then the refilled lists have SelectedIndex -1,
            // and any BuildRegisters call returns at once.
            InitializeMenus();
            NoDeviceSelectedLabel.Visible = false;
        }
        /// <summary>
        /// Gives an entry to every list that BuildRegisters checks, plus ReadbackBox, without
        /// touching the items. Setting SelectedIndex raises that list's SelectedIndexChanged when
        /// the index actually changes. Until the last checked list has an index, BuildRegisters
        /// calls from those handlers stop at their empty-selection check.
        /// </summary>
        private void InitializeMenus()
        {
            // Index 0 gives BuildRegisters the lower INT minimum (31 on 24-bit parts), so only the
            // ADF4153 starts there. The other parts start at index 1, with minimum 91 on the
            // ADF4154 and 75 on the 32-bit parts.
            if (this.ADF4153.Checked)
            {
                this.PrescalerBox.SelectedIndex = 0;
            }
            else
            {
                this.PrescalerBox.SelectedIndex = 1;
            }
            this.AutomaticINTFRACMODBox.SelectedIndex = 0;
            this.ChargePump3StateBox.SelectedIndex = 0;
            // Polarity starts at index 1; it goes to bit 6 of R2 on 24-bit parts and bit 6 of R3
            // on the others.
            this.PhaseDetectorPolarityBox.SelectedIndex = 1;
            this.CounterResetBox.SelectedIndex = 0;
            this.LockDetectPrecisionBox.SelectedIndex = 0;
            this.PowerDownBox.SelectedIndex = 0;
            this.MuxoutBox.SelectedIndex = 0;
            this.PLLTestmodesBox.SelectedIndex = 0;
            this.SDTestmodesBox.SelectedIndex = 0;
            // Index 7 is "2.50" in the string lists and 8 × 0.3125 = 2.5 in the ADF41513 list.
            this.ChargePumpSettingBox.SelectedIndex = 7;
            this.RcounterBox.SelectedIndex = 0;
            this.NoiseSpurBox.SelectedIndex = 0;
            this.ResyncBox.SelectedIndex = 0;
            this.LoadControlBox.SelectedIndex = 0;
            this.FastLockBox.SelectedIndex = 0;
            this.SDResetBox.SelectedIndex = 0;
            this.CSRBox.SelectedIndex = 0;
            this.NegBleedBox.SelectedIndex = 0;
            this.ClkDivModeBox.SelectedIndex = 0;
            // Keeps the field parseable: BuildRegisters reads PhaseValueBox for every part, even
            // where it is hidden.
            this.PhaseValueBox.Text = "1";
            this.ClockDividerValueBox.Text = "0";
            if (this.ADF4156.Checked)
            {
                this.ChargePumpSettingBox.SelectedIndex = 0;
            }
            this.PhaseAdjBox.SelectedIndex = 0;
            this.FixedModBox.SelectedIndex = 0;
            this.LOLBox.SelectedIndex = 0;
            this.WBModeBox.SelectedIndex = 0;
            this.LESelBox.SelectedIndex = 0;
            this.NSelBox.SelectedIndex = 0;
            this.LockDetectModeBox.SelectedIndex = 0;
            this.NegBleedCurrentBox.SelectedIndex = 0;
            this.ReadbackControlBox.SelectedIndex = 0;
            // ABPBox starts at its third entry, not its first; on the ADF41513 that index 2 is
            // packed into R3 from bit 23 even though the box is hidden.
            this.ABPBox.SelectedIndex = 2;
            this.RegulatorPowerdownBox.SelectedIndex = 0;
            this.ChargeCancellationBox.SelectedIndex = 0;
            this.DitherBox.SelectedIndex = 0;
            this.RefBufSelectBox.SelectedIndex = 0;
            this.ReadbackBox.SelectedIndex = 0;
        }
        /// <summary>
        /// Tells up from down by comparing the new Value with ChannelUpDownCount, the value saved
        /// at the end of the previous call; a value that did not rise counts as a step down.
        /// </summary>
        private void ChannelUpDownButton_ValueChanged(object sender, EventArgs e)
        {
            // Automatic mode moves the requested RF output by one channel, and BuildRegisters
            // reads this box as that request. Spacing is in kHz and the RF box in MHz, so 12000
            // with a 200 kHz spacing steps up to 12000.2.
            if (this.AutomaticINTFRACMODBox.SelectedIndex == 0)
            {
                if (this.ChannelUpDownButton.Value > this.ChannelUpDownCount)
                {
                    this.RFOutFreqBox.Text = (Convert.ToDouble(this.RFOutFreqBox.Text) + Convert.ToDouble(this.ChannelSpacingBox.Text) / 1000.0).ToString();
                }
                else
                {
                    this.RFOutFreqBox.Text = (Convert.ToDouble(this.RFOutFreqBox.Text) - Convert.ToDouble(this.ChannelSpacingBox.Text) / 1000.0).ToString();
                }
            }
            else
            {
                // The largest FRAC. BuildRegisters has set MOD, 2^25 with a fixed modulus.
                uint fracMax = this.MOD - 1u;
                if (this.ChannelUpDownButton.Value > this.ChannelUpDownCount)
                {
                    // One step up from the largest FRAC carries into INT and restarts FRAC at 0.
                    // The test reads the FRAC field while the step reads and writes FRACBox text,
                    // so the two must agree before a click.
                    if (this.FRAC == fracMax)
                    {
                        // Example with MOD 500: INT 120 and FRAC 499 step up to INT 121 and FRAC
                        // 0.
                        this.INTBox.Text = (Convert.ToUInt32(this.INTBox.Text) + 1u).ToString();
                        this.FRACBox.Text = "0";
                    }
                    else
                    {
                        // Convert.ToUInt32 needs FRACBox and INTBox to hold whole non-negative
                        // numbers, or it throws.
                        this.FRACBox.Text = (Convert.ToUInt32(this.FRACBox.Text) + 1u).ToString();
                    }
                }
                else
                {
                    // A step down from FRAC 0 borrows from INT and restarts FRAC at the largest.
                    if (this.FRAC == 0u)
                    {
                        // Example with MOD 500: INT 120 and FRAC 0 step down to INT 119 and FRAC
                        // 499.
                        this.INTBox.Text = (Convert.ToUInt32(this.INTBox.Text) - 1u).ToString();
                        this.FRACBox.Text = fracMax.ToString();
                    }
                    else
                    {
                        this.FRACBox.Text = (Convert.ToUInt32(this.FRACBox.Text) - 1u).ToString();
                    }
                }
            }
            // Saved after the step, so the next event compares against this value.
            this.ChannelUpDownCount = (int)this.ChannelUpDownButton.Value;
            // With this menu option ticked, every step also runs WriteAllButton's Click handlers,
            // so each channel change is written straight away.
            if (this.autowriteAllRegistersAfterChannelUpdownToolStripMenuItem.Checked)
            {
                WriteAllButton.PerformClick();
            }
        }
        private void websiteStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.vendor.example/en/rfif-components/pll-synthesizersvcos/products/index.html");
        }
        private void ADIsimPLLLink_Click(object sender, EventArgs e)
        {
            Process.Start("http://forms.vendor.example/form_pages/rfcomms/simpll.asp");
        }
        private void EngineerZoneLink_Click(object sender, EventArgs e)
        {
            Process.Start("http://ez.vendor.example/community/rf");
        }
        /// <summary>
        /// Index 0 is the variable modulus: the spacing becomes editable again, returns to 200 kHz,
        /// and MOD is enabled. Index 1 locks both, because BuildRegisters then uses 2^25 and writes
        /// 0 in the MOD field. On the ADF41513 the index itself also goes into bit 21 of R3.
        /// </summary>
        private void FixedModBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.FixedModBox.SelectedIndex == 0)
            {
                this.ChannelSpacingBox.ReadOnly = false;
                this.ChannelSpacingBox.Text = "200";
                this.MODBox.Enabled = true;
            }
            else
            {
                this.ChannelSpacingBox.ReadOnly = true;
                this.MODBox.Enabled = false;
            }
            this.BuildRegisters();
        }
        /// <summary>
        /// Index 0 is automatic: BuildRegisters computes INT, FRAC and MOD and writes them to their
        /// boxes, so those boxes are disabled and the spacing is the input. Any other index is
        /// manual: the three boxes become inputs and the spacing is ignored. The GCD option is
        /// unticked either way and stays enabled only in automatic mode, the only path where
        /// BuildRegisters reduces FRAC and MOD.
        /// </summary>
        private void AutomaticINTFRACMODBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.AutomaticINTFRACMODBox.SelectedIndex == 0)
            {
                this.INTBox.Enabled = false;
                this.FRACBox.Enabled = false;
                this.MODBox.Enabled = false;
                this.ChannelSpacingBox.Enabled = true;
                this.enableFRACMODGCDToolStripMenuItem.Checked = false;
                this.enableFRACMODGCDToolStripMenuItem.Enabled = true;
            }
            else
            {
                this.INTBox.Enabled = true;
                this.FRACBox.Enabled = true;
                this.MODBox.Enabled = true;
                this.ChannelSpacingBox.Enabled = false;
                this.enableFRACMODGCDToolStripMenuItem.Checked = false;
                this.enableFRACMODGCDToolStripMenuItem.Enabled = false;
                this.log("Manual INT, FRAC, MOD mode select. This mode does not provide error checking.");
            }
            this.BuildRegisters();
        }

        /// <summary>
        /// Leaves the state that the ADF4153 branch of ChangePart builds on: what any branch hides
        /// is shown, the ADF41513 controls are hidden, and the lists that branches refill hold
        /// their ADF4153 entries.
        /// </summary>
        private void ResetAllBoxes()
        {
            // Shows every control that some branch hides, so a branch only has to hide what its
            // part lacks.
            foreach (Control control in new Control[] { RefD2Box, PhaseValueLabel, PhaseValueBox, CSRBox, CSRLabel, SDResetBox, SDResetLabel, ClkDivModeLabel, ClkDivModeBox, ClockDividerValueBox, ClockDividerValueLabel, NegBleedBox, NegBleedLabel, R4HexBox, WriteR4HexButton, label5, label9, WriteR4Button, R4Box, _0xLabel7, NoiseSpurBox, NoiseSpurLabel, FastLockTimerResyncBox, FastLockTimerResyncLabel, LoadControlBox, LoadControlLabel, FastLockBox, FastLockLabel, ResyncBox, ResyncLabel, LockDetectPrecisionBox, LockDetectPrecisionLabel })
            {
                control.Visible = true;
            }
            // Controls that only the ADF41513 branch shows.
            foreach (Control control in new Control[] { label11, ReadbackControlBox, label12, LockDetectModeBox, label13, LOLBox, label14, NegBleedCurrentBox, label15, ChargeCancellationBox, label16, ABPBox, label17, WBModeBox, label18, LESelBox, label19, NSelBox, label20, RefBufSelectBox, label21, DitherBox, label22, label23, PhaseAdjBox, label24, RegulatorPowerdownBox, label26, FixedModBox, label29, AutomaticINTFRACMODBox, ReadbackGroup })
            {
                control.Visible = false;
            }
            // Back to variable modulus before the branch runs, so that InitializeMenus does not
            // undo a read-only channel spacing that the branch sets.
            this.FixedModBox.SelectedIndex = 0;
            this.ChannelSpacingBox.ReadOnly = false;
            // The ADF4154 branch renames and moves this label; this puts back the ADF4153 caption
            // and place.
            this.FastLockTimerResyncLabel.Text = "Resync Delay:";
            this.FastLockTimerResyncLabel.Location = new Point(10, 247);
            // Eight entries, so the index fits the three bits from bit 20 of the 24-bit R1. The
            // order of the entries, not their text, sets the code written.
            Refill(MuxoutBox, "Three-state output", "Digital Lock Detect", "N divider output", "DVdd", "R divider output", "Analog Lock Detect", "Serial Data Output", "DGND");
            // Three entries that the 24-bit R3 maps to fixed bit patterns.
            Refill(NoiseSpurBox, "Lowest noise mode", "Low noise and spur mode", "Lowest spur mode");
            // The index goes to bit 5 of the 24-bit R2.
            Refill(LockDetectPrecisionBox, "24 PFD cycles", "40 PFD cycles");
            Refill(LoadControlBox, "Normal", "Load Resync Delay");
            Refill(ClkDivModeBox, "Clock Divider Off", "Fast-Lock Divider", "Resync Divider", "Reserved");
            // One entry each, so these stay at index 0. The 24-bit layout never packs them; the
            // 32-bit branches replace them with full lists.
            Refill(PLLTestmodesBox, "Normal operation");
            Refill(SDTestmodesBox, "Normal operation");
            Refill(ChargePumpSettingBox, "0.31", "0.63", "0.94", "1.25", "1.57", "1.88", "2.19", "2.50", "2.81", "3.13", "3.44", "3.75", "4.06", "4.38", "4.69", "5.00");
        }

        /// <summary>
        /// Items.Clear also resets the ComboBox to SelectedIndex -1, so BuildRegisters does nothing
        /// until InitializeMenus picks an index.
        /// </summary>
        private static void Refill(ComboBox box, params object[] items)
        {
            box.Items.Clear();
            box.Items.AddRange(items);
        }

        /// <summary>
        /// Appends the message, with the time, as a new line of the event log.
        /// </summary>
        private void log(string message)
        {
            this.EventLog.AppendText(DateTime.Now.ToString("HH:mm:ss") + "  " + message + Environment.NewLine);
        }

        /// <summary>
        /// True for the two parts with four 24-bit registers. BuildRegisters uses it to choose the
        /// layout, the INT limits and the six-digit hex format; every other part gets five 32-bit
        /// registers.
        /// </summary>
        private bool Is24Bit
        {
            get { return this.ADF4153.Checked || this.ADF4154.Checked; }
        }

        /// <summary>R0Box to R4Box, indexed by register number.</summary>
        private TextBox[] RegisterBoxes
        {
            // A new array on each read. BuildRegisters only fills as many entries as it built, so
            // R4Box keeps its old text on 24-bit parts.
            get { return new TextBox[] { this.R0Box, this.R1Box, this.R2Box, this.R3Box, this.R4Box }; }
        }

        private void Input_Changed(object sender, EventArgs e)
        {
            // INT, FRAC and MOD are inputs only in manual mode; in automatic mode BuildRegisters
            // writes them.
            if (this.AutomaticINTFRACMODBox.SelectedIndex == 0 && (sender == this.INTBox || sender == this.FRACBox || sender == this.MODBox))
            {
                return;
            }
            this.BuildRegisters();
        }

        /// <summary>
        /// Reads the inputs, computes INT, FRAC, MOD and the PFD and shows the chosen part's
        /// registers and the warnings. While ChangePart has a list empty it changes nothing; a
        /// field that is empty or not a number is named and the registers stay as they were.
        /// </summary>
        private void BuildRegisters()
        {
            // Hidden lists are included, so every list needs a selection even on parts that do not
            // show it.
            ComboBox[] lists = { PrescalerBox, RcounterBox, ChargePumpSettingBox, ChargePump3StateBox, PhaseDetectorPolarityBox, MuxoutBox, PowerDownBox, LockDetectPrecisionBox, CounterResetBox, LoadControlBox, NoiseSpurBox, ResyncBox, CSRBox, SDResetBox, ClkDivModeBox, NegBleedBox, FastLockBox, PLLTestmodesBox, SDTestmodesBox, AutomaticINTFRACMODBox, FixedModBox, ReadbackControlBox, LockDetectModeBox, LOLBox, NegBleedCurrentBox, ChargeCancellationBox, ABPBox, WBModeBox, LESelBox, NSelBox, RefBufSelectBox, DitherBox, PhaseAdjBox, RegulatorPowerdownBox };
            if (Array.Exists(lists, box => box.SelectedIndex < 0))
            {
                return;
            }
            // Parse failures come first and end the build; range warnings are only gathered once
            // every field parses. Both go to the same panel.
            List<string> warnings = new List<string>();
            bool manual = this.AutomaticINTFRACMODBox.SelectedIndex != 0;
            // The ADF4157 always uses the fixed modulus; the ADF41513 only does so when
            // FixedModBox is at index 1.
            bool fixedModulus = this.ADF4157.Checked || (this.ADF41513.Checked && this.FixedModBox.SelectedIndex == 1);
            // Every box is read for every part, hidden ones too, so a bad entry in a hidden box
            // also stops the build.
            this.RFout = ReadNumber(this.RFOutFreqBox, this.RFVCOOutputFrequencyLabel, warnings);
            this.REFin = ReadNumber(this.RefFreqBox, this.ReferenceFrequencyLabel, warnings);
            this.ChannelSpacing = ReadNumber(this.ChannelSpacingBox, this.ChannelSpacingLabel, warnings);
            // The casts drop any fraction: a phase of 2.7 becomes 2.
            this.PhaseValue = (int)ReadNumber(this.PhaseValueBox, this.PhaseValueLabel, warnings);
            this.FastLockTimerResyncDelay = (uint)ReadNumber(this.FastLockTimerResyncBox, this.FastLockTimerResyncLabel, warnings);
            if (manual)
            {
                // Manual INT and FRAC are stored before the warning check, so these fields change
                // even when another box then fails.
                this.INT = (uint)ReadNumber(this.INTBox, this.ALabel, warnings);
                this.FRAC = (uint)ReadNumber(this.FRACBox, this.BLabel, warnings);
                // With a fixed modulus the chip takes MOD as 2^25 whatever the box holds.
                this.MOD = fixedModulus ? 33554432u : (uint)ReadNumber(this.MODBox, this.PLabel, warnings);
            }
            // Returns before anything is packed, leaving the old hex values on screen together
            // with the names of the bad fields.
            if (warnings.Count > 0)
            {
                ShowWarnings(warnings);
                return;
            }
            // Items are strings for most parts and ints for the ADF41513; Convert.ToInt32 handles
            // both.
            this.R = Convert.ToInt32(this.RcounterBox.SelectedItem);
            // From here on every list is stored as its index; the packing below shifts these
            // indices into place.
            this.Prescaler = (byte)this.PrescalerBox.SelectedIndex;
            this.CPsetting = (byte)this.ChargePumpSettingBox.SelectedIndex;
            this.CP3state = (byte)this.ChargePump3StateBox.SelectedIndex;
            this.PDPolarity = (byte)this.PhaseDetectorPolarityBox.SelectedIndex;
            this.Muxout = (byte)this.MuxoutBox.SelectedIndex;
            this.Powerdown = (byte)this.PowerDownBox.SelectedIndex;
            this.LDP = (byte)this.LockDetectPrecisionBox.SelectedIndex;
            this.CounterReset = (byte)this.CounterResetBox.SelectedIndex;
            this.LoadControl = (byte)this.LoadControlBox.SelectedIndex;
            this.NoiseSpur = (byte)this.NoiseSpurBox.SelectedIndex;
            this.Resync = (byte)this.ResyncBox.SelectedIndex;
            this.CSR = (byte)this.CSRBox.SelectedIndex;
            this.SDReset = (byte)this.SDResetBox.SelectedIndex;
            this.CLKDivMode = (byte)this.ClkDivModeBox.SelectedIndex;
            this.NegBleed = (byte)this.NegBleedBox.SelectedIndex;
            this.FastLock = (byte)this.FastLockBox.SelectedIndex;
            this.PLLTestmodes = (byte)this.PLLTestmodesBox.SelectedIndex;
            this.SDTestmodes = (byte)this.SDTestmodesBox.SelectedIndex;
            this.RefDoubler = (byte)(this.RefDoublerBox.Checked ? 1 : 0);
            this.RefD2 = (byte)(this.RefD2Box.Checked ? 1 : 0);
            this.CLKDivValue = (int)this.ClockDividerValueBox.Value;
            // PFD in MHz: REFin, doubled if the doubler is ticked, divided by R and by 2 more if
            // RefD2 is ticked. Example: 25 MHz, doubler on, R 2, RefD2 on gives 25 × 2 / (2 × 2) =
            // 12.5 MHz.
            this.PFDFreq = this.REFin * (1 + this.RefDoubler) / (this.R * (1 + this.RefD2));

            if (manual)
            {
                // The double cast avoids integer division: INT 100, FRAC 1 and MOD 4 give N
                // 100.25.
                this.N = this.INT + (double)this.FRAC / this.MOD;
            }
            else
            {
                // Example with the ADF41513 defaults one channel up: 12000.2 MHz over a 100 MHz
                // PFD gives N 120.002 and INT 120.
                this.N = this.RFout / this.PFDFreq;
                this.INT = (uint)this.N;
                // Spacing is in kHz and the PFD in MHz, hence the × 1000: 100 MHz at 200 kHz gives
                // 500.
                double modulus = fixedModulus ? 33554432.0 : Math.Round(this.PFDFreq * 1000.0 / this.ChannelSpacing);
                // Kept between 1 and uint.MaxValue before the cast: a zero spacing gives infinity,
                // which becomes uint.MaxValue, and a negative one becomes 1.
                this.MOD = (uint)Math.Max(1.0, Math.Min(modulus, uint.MaxValue));
                // FRAC is the fractional part of N scaled to MOD and rounded: 0.002 × 500 gives 1.
                this.FRAC = (uint)Math.Round((this.N - this.INT) * this.MOD);
                // Rounding can reach MOD itself; for example 0.9995 with MOD 500 gives 499.75,
                // which rounds to 500. That is carried into INT so FRAC stays below MOD.
                if (this.FRAC == this.MOD)
                {
                    this.INT++;
                    this.FRAC = 0;
                }
                // Not in fixed modulus, whose MOD the chip takes as 2^25 whatever is written.
                if (this.enableFRACMODGCDToolStripMenuItem.Checked && this.FRAC != 0 && !fixedModulus)
                {
                    // Euclid's algorithm for the GCD of FRAC and MOD: FRAC 100 and MOD 500 give
                    // 100, reducing them to 1 and 5. FRAC 0 is excluded because its GCD would be
                    // MOD itself, and MOD would drop to 1.
                    uint divisor = this.FRAC, rest = this.MOD;
                    while (rest != 0)
                    {
                        uint remainder = divisor % rest;
                        divisor = rest;
                        rest = remainder;
                    }
                    this.FRAC /= divisor;
                    this.MOD /= divisor;
                }
                // The only place automatic results reach these boxes, which are disabled in this
                // mode.
                this.INTBox.Text = this.INT.ToString();
                this.FRACBox.Text = this.FRAC.ToString();
                this.MODBox.Text = this.MOD.ToString();
            }
            // The PFD appears in two boxes.
            this.PFDFreqBox.Text = this.PFDBox.Text = this.PFDFreq.ToString();
            this.NvalueLabel.Text = this.N.ToString();
            // The frequency the integer values actually give, which can differ from the request by
            // the rounding of FRAC: (120 + 1/500) × 100 = 12000.2 MHz.
            this.RFoutBox.Text = ((this.INT + (double)this.FRAC / this.MOD) * this.PFDFreq).ToString();

            // Range warnings do not stop the build; the registers are still written from the
            // values as computed.
            if (this.RFout < this.RFoutMin || this.RFout > this.RFoutMax)
            {
                warnings.Add(string.Format("RF output {0} MHz is outside {1} to {2} MHz.", this.RFout, this.RFoutMin, this.RFoutMax));
            }
            if (this.REFin > this.REFinMax)
            {
                warnings.Add(string.Format("Reference {0} MHz is above {1} MHz.", this.REFin, this.REFinMax));
            }
            if (this.PFDFreq > this.PFDMax)
            {
                warnings.Add(string.Format("PFD {0} MHz is above {1} MHz.", this.PFDFreq, this.PFDMax));
            }
            // The limits match the INT masks used in the packing: 9 bits on 24-bit parts, 16 on
            // the ADF41513 and 12 on the others. A larger INT is cut by the mask; for example 600
            // & 0x1FF gives 88 on a 24-bit part.
            uint intMax = this.Is24Bit ? 511u : this.ADF41513.Checked ? 65535u : 4095u;
            if (this.INT > intMax)
            {
                warnings.Add(string.Format("INT {0} is too large for its field (at most {1}).", this.INT, intMax));
            }
            // 2^25 is the fixed modulus itself; every other MOD goes into a 12-bit field.
            uint modMax = fixedModulus ? 33554432u : 4095u;
            if (this.MOD > modMax)
            {
                warnings.Add(string.Format("MOD {0} is too large for its field (at most {1}).", this.MOD, modMax));
            }
            // The minimum INT depends on the prescaler index and the register width. It is shown
            // only through the icon and never added to the warnings list.
            uint intMin = this.Prescaler == 0 ? (this.Is24Bit ? 31u : 23u) : (this.Is24Bit ? 91u : 75u);
            this.PrescalerWarningIcon.Visible = this.INT < intMin;
            // The tooltip text is refreshed on every build, even while the icon is hidden.
            this.WarningTooltip.SetToolTip(this.PrescalerWarningIcon, string.Format("INT {0} is below {1}, the least that the {2} prescaler allows.", this.INT, intMin, this.PrescalerBox.Text));
            // Called even with an empty list, which hides the panel and clears warnings from an
            // earlier run.
            ShowWarnings(warnings);

            uint[] registers;
            if (this.Is24Bit)
            {
                // Four 24-bit words; the low two bits of each hold its register number 0 to 3,
                // which is why R0 has FRAC from bit 2.
                registers = new uint[]
                {
                    (uint)this.FastLock << 23 | (this.INT & 0x1FF) << 14 | (this.FRAC & 0xFFF) << 2,
                    (uint)this.LoadControl << 23 | (uint)this.Muxout << 20 | (uint)this.Prescaler << 19 | (uint)this.RefDoubler << 18 | (uint)(this.R & 0xF) << 14 | ((this.LoadControl == 1 ? this.FastLockTimerResyncDelay : this.MOD) & 0xFFF) << 2 | 1,
                    (uint)this.Resync << 11 | (uint)this.CPsetting << 7 | (uint)this.PDPolarity << 6 | (uint)this.LDP << 5 | (uint)this.Powerdown << 4 | (uint)this.CP3state << 3 | (uint)this.CounterReset << 2 | 2,
                    (this.NoiseSpur == 0 ? 0u : this.NoiseSpur == 1 ? 0x70u : 0x470u) | 3
                };
            }
            else
            {
                // Five 32-bit words whose low three bits hold the register number 0 to 4; every
                // 32-bit part puts the MUXOUT index at bit 27 of R0.
                uint r0 = (uint)this.Muxout << 27, r1, r2, r3;
                if (this.ADF4156.Checked)
                {
                    // 12-bit INT and FRAC share R0, and R1 carries the phase value.
                    r0 |= (this.INT & 0xFFF) << 15 | (this.FRAC & 0xFFF) << 3;
                    r1 = (uint)(this.PhaseValue & 0xFFF) << 3 | 1;
                }
                else if (this.ADF4157.Checked)
                {
                    // The 25-bit FRAC is split: the top 12 bits go to R0 and the low 13 to R1 from
                    // bit 15. With the fixed modulus FRAC stays below 2^25, so FRAC >> 13 fits 12
                    // bits; for example 2^24 gives MSB 2048 and LSB 0.
                    this.FRAC_MSB = this.FRAC >> 13;
                    this.FRAC_LSB = this.FRAC & 0x1FFF;
                    r0 |= (this.INT & 0xFFF) << 15 | (this.FRAC_MSB & 0xFFF) << 3;
                    // R1ReservedBox fills the twelve bits that hold the phase on the other
                    // layouts.
                    r1 = this.FRAC_LSB << 15 | ((uint)this.R1ReservedBox.Value & 0xFFF) << 3 | 1;
                }
                else
                {
                    // Here the split is 8 and 17 bits: INT takes 16 bits from bit 11, FRAC_MSB the
                    // 8 bits below it, and FRAC_LSB bits 15 to 31 of R1.
                    this.FRAC_MSB = this.FRAC >> 17;
                    this.FRAC_LSB = this.FRAC & 0x1FFFF;
                    r0 |= (this.INT & 0xFFFF) << 11 | (this.FRAC_MSB & 0xFF) << 3;
                    r1 = this.FRAC_LSB << 15 | (uint)(this.PhaseValue & 0xFFF) << 3 | 1;
                }
                // Zero goes in the MOD field when the modulus is fixed.
                uint modField = fixedModulus ? 0 : this.MOD & 0xFFF;
                // Bits shared by both 32-bit R3 layouts; each branch below ORs in its own.
                r3 = (uint)this.SDReset << 14 | (uint)this.PDPolarity << 6 | (uint)this.Powerdown << 5 | (uint)this.CP3state << 4 | (uint)this.CounterReset << 3 | 3;
                if (this.ADF41513.Checked)
                {
                    // ADF41513 R2: a 4-bit charge pump index at bit 28, a 10-bit R from bit 15 and
                    // a 12-bit MOD from bit 3.
                    r2 = (uint)this.CPsetting << 28 | (uint)this.Prescaler << 27 | (uint)this.RefD2 << 26 | (uint)this.RefDoubler << 25 | (uint)(this.R & 0x3FF) << 15 | modField << 3 | 2;
                    // The indices are ORed in without masks, so each list's entry count has to fit
                    // the gap up to the next shift.
                    r3 |= (uint)(this.ReadbackControlBox.SelectedIndex << 7 | this.LockDetectModeBox.SelectedIndex << 8 | this.LOLBox.SelectedIndex << 9 | this.NegBleedCurrentBox.SelectedIndex << 10 | this.NegBleed << 13 | this.WBModeBox.SelectedIndex << 15 | this.LESelBox.SelectedIndex << 16 | this.NSelBox.SelectedIndex << 17 | this.RefBufSelectBox.SelectedIndex << 18 | this.DitherBox.SelectedIndex << 19 | this.PhaseAdjBox.SelectedIndex << 20 | this.FixedModBox.SelectedIndex << 21 | this.ChargeCancellationBox.SelectedIndex << 22 | this.ABPBox.SelectedIndex << 23 | this.RegulatorPowerdownBox.SelectedIndex << 25);
                }
                else
                {
                    // Other 32-bit parts: a five-bit R from bit 15 and a 12-bit MOD from bit 3,
                    // with noise/spur, CSR and the charge pump at the top.
                    r2 = (uint)this.NoiseSpur << 29 | (uint)this.CSR << 28 | (uint)this.CPsetting << 24 | (uint)this.Prescaler << 22 | (uint)this.RefD2 << 21 | (uint)this.RefDoubler << 20 | (uint)(this.R & 0x1F) << 15 | modField << 3 | 2;
                    // Lock detect precision goes to bit 7 and negative bleed to bit 15.
                    r3 |= (uint)this.LDP << 7 | (uint)this.NegBleed << 15;
                }
                // One R4 for all 32-bit parts: SD test mode at 27, PLL test mode at 22, clock
                // divider mode at 19 and a 12-bit divider value at 7.
                uint r4 = (uint)this.SDTestmodes << 27 | (uint)this.PLLTestmodes << 22 | (uint)this.CLKDivMode << 19 | (uint)(this.CLKDivValue & 0xFFF) << 7 | 4;
                registers = new uint[] { r0, r1, r2, r3, r4 };
            }
            TextBox[] registerBoxes = this.RegisterBoxes;
            TextBox[] hexBoxes = { R0HexBox, R1HexBox, R2HexBox, R3HexBox, R4HexBox };
            // registers holds 4 or 5 words, so R4Box and R4HexBox keep their text on 24-bit parts.
            // X6 gives six hex digits for 24-bit words and X8 gives eight for 32-bit ones.
            for (int i = 0; i < registers.Length; i++)
            {
                registerBoxes[i].Text = hexBoxes[i].Text = registers[i].ToString(this.Is24Bit ? "X6" : "X8");
            }
        }

        /// <summary>
        /// When the text does not parse as a double in the current culture, adds a warning named
        /// after the caption, minus a trailing colon; for example a bad entry under "FastLock
        /// Timer:" reports "FastLock Timer is empty or not a number". The 0 that TryParse then
        /// leaves is returned, but BuildRegisters stops before packing whenever a warning was
        /// added.
        /// </summary>
        private static double ReadNumber(TextBox box, Label caption, List<string> warnings)
        {
            double value;
            if (!double.TryParse(box.Text, out value))
            {
                warnings.Add(caption.Text.TrimEnd(':') + " is empty or not a number.");
            }
            return value;
        }

        /// <summary>
        /// One warning per line; the panel is shown only while the list has entries.
        /// </summary>
        private void ShowWarnings(List<string> warnings)
        {
            this.WarningsLabel.Text = string.Join(Environment.NewLine, warnings);
            this.WarningsPanel.Visible = warnings.Count > 0;
        }
    }
}
