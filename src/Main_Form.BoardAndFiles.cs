/*
 * Connects to one of two kinds of hardware, either an SDP board through SPI and GPIO sessions or a
 * USB adapter whose FX2 chip gets firmware loaded, and sends register words to whichever is
 * connected. WriteRegister is the single path to the hardware. WriteAllButton feeds it the
 * register text boxes, and the sweep and hop loops change RFOutFreqBox and then click WriteAll,
 * pausing in Wait so that a Stop click can clear SweepActive or HopActive. The flags SDPConnected
 * and FirmwareLoaded, the SDP objects, connectedDevice and the static buffer are shared by these
 * methods. An import file or a saved configuration fills the form controls, and the form then
 * calls BuildRegisters.
 */
using CyUSB;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using sdpApi1; // SDPprimer software
using IniParser;
using IniParser.Model;

namespace GalviRen
{
    public partial class Main_Form : Form
    {

        /// <summary>
        /// Byte count for the adapter control transfer. WriteRegister sets it to bits/8+1 before
        /// each transfer, which gives 4 for a 24-bit part and 5 for a 32-bit part. XferData takes
        /// it by ref.
        /// </summary>
        private static int buffer_length = 1;
        /// <summary>
        /// Five bytes holds the largest message, which is four word bytes followed by the bit
        /// count.
        /// </summary>
        private static byte[] buffer = new byte[5];

        private void WriteR3Hex_Click(object sender, EventArgs e)
        {
            WriteR3Button.PerformClick();
        }

        private void WriteR4Hex_Click(object sender, EventArgs e)
        {
            WriteR4Button.PerformClick();
        }

        /// <summary>
        /// Method: configQuiet()
        /// Wrapper to call the SDP configQuiet method and handle errors from older SDP microcontroller firmware revision or SDP bootloader active.
        /// </summary>
        /// <param name="connector">SDPConnector object</param>
        /// <param name="quietParam">configQuiet param</param>
        private void configQuiet(SdpConnector connector, uint quietParam)
        {
            try
            {
                // The connector parameter is not used here; the call always goes to
                // sdp.ID1Connector.
                sdp.configQuiet(sdp.ID1Connector, quietParam);
            }
            catch (Exception ex)
            {
                // Only an SdpApiErrEx carrying SDPSESS_MSG_NOT_SUPPORTED can be swallowed. Any
                // other exception is rethrown at the else branch.
                if (ex is SdpApiErrEx && (ex as SdpApiErrEx).number == SdpApiErrors.SDPSESS_MSG_NOT_SUPPORTED)
                {
                    // The not-supported error is rethrown only while messageShownToUser is false
                    // and the message text from character 17 on differs from the quiet-mode text.
                    // Once ConnectSDP has set messageShownToUser, later not-supported errors are
                    // ignored.
                    if (!messageShownToUser && ex.Message.Substring(17) != "SDPS: Quiet mode not supported")
                    {
                        throw ex;
                    }
                }
                else
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Method: configNormal()
        /// Wrapper to call the SDP configNormal method and handle errors from older SDP microcontroller firmware revision or SDP bootloader active.
        /// </summary>
        /// <param name="connector">SDPConnector object></param>
        /// <param name="quietParam">configNormal param</param>
        private void configNormal(SdpConnector connector, uint quietParam)
        {
            try
            {
                // Uses the same error filter as configQuiet. ReadbackRunButton_Click calls it
                // before a read and calls configQuiet afterwards.
                sdp.configNormal(sdp.ID1Connector, quietParam);
            }
            catch (Exception ex)
            {
                if (ex is SdpApiErrEx && (ex as SdpApiErrEx).number == SdpApiErrors.SDPSESS_MSG_NOT_SUPPORTED)
                {
                    if (!messageShownToUser && ex.Message.Substring(17) != "SDPS: Quiet mode not supported")
                    {
                        throw ex;
                    }
                }
                else
                {
                    throw ex;
                }
            }
        }

        private void FlashSDPLEDButton_Click(object sender, EventArgs e)
        {
            // Does nothing unless the SDP board is connected and a session exists.
            if (SDPConnected && session != null) sdp.flashLed1();
        }

        /// <summary>
        /// Loads an INI file, checks the chip RadioButton named by ChipSettings/Chip, and resets
        /// the form. For the ADF4153/ADF4154 and ADF4156 radio buttons it then copies each key that
        /// is present into its control, and finally rebuilds the registers. Conversion errors after
        /// the try block are not caught here.
        /// </summary>
        private void importADIsimPLL(string ADIsimPLL_import_file)
        {
            FileIniDataParser parser = new FileIniDataParser();
            IniData data;

            try
            {
                // A file that cannot be read or parsed, a Chip value that names no chip
                // RadioButton, or a control that is not a RadioButton throws here, and after the
                // message nothing is imported.
                data = parser.LoadFile(ADIsimPLL_import_file);
                // Passing true searches nested controls too. If no control has that name,
                // matches[0] throws and the catch below ends the import.
                Control[] matches = this.Controls.Find(data["ChipSettings"]["Chip"], true);
                RadioButton ADIsim_chip_setting = matches[0] as RadioButton;
                ADIsim_chip_setting.Checked = true;
            }
            catch
            {
                MessageBox.Show("Invalid input file.");
                return;
            }

            // The reset runs after the chip is chosen and before any value is copied, so it cannot
            // overwrite the imported values. For a chip neither branch handles, only this reset
            // and BuildRegisters take effect.
            resetToDefaultValuesToolStripMenuItem.PerformClick();

            if (ADF4153.Checked || ADF4154.Checked)
            {
                if (data["Specifications"]["DesignFrequency"] != null)
                {
                    // The frequency is divided by 1,000,000, so 2400000000 becomes "2400". Parsing
                    // and formatting both use the current culture.
                    RFOutFreqBox.Text = ((Convert.ToDouble(data["Specifications"]["DesignFrequency"]))/1000000).ToString();
                }
                if (data["Specifications"]["ChSpc"] != null)
                {
                    // Dividing by 1000 turns 200000 into 200.
                    ChannelSpacingBox.Text = ((Convert.ToDouble(data["Specifications"]["ChSpc"]))/1000).ToString();
                }
                if (data["ChipSettings"]["RefDoubler"] != null)
                {
                    // The value is read as an integer, and any nonzero value checks the box.
                    RefDoublerBox.Checked = Convert.ToBoolean(Convert.ToInt16(data["ChipSettings"]["RefDoubler"]));
                }
                if (data["ChipSettings"]["RefDivider"] != null)
                {
                    // The file counts from 1 and the list counts from 0, so a divider of 4 selects
                    // index 3. A value outside the list throws, and that exception is not caught
                    // in this method.
                    RcounterBox.SelectedIndex = (Convert.ToInt16(data["ChipSettings"]["RefDivider"]) - 1);
                }
                if (data["ChipSettings"]["Prescaler"] != null)
                {
                    // The prescaler value 4 maps to index 0 and 8 maps to index 1.
                    PrescalerBox.SelectedIndex = (Convert.ToInt16(data["ChipSettings"]["Prescaler"]) / 4 - 1);
                }
                // This key has no null check. A missing key converts to 0, as Convert.ToInt16 does
                // for a null string, and so selects index 4.
                int Icp_index = Convert.ToInt16(data["ChipSettings"]["Icp_index"]);
                // Indexes 8 to 15 map to 0 to 7, and indexes 0 to 7 map to 4 to 11. For example, 8
                // selects 0 and 3 selects 7.
                if (Icp_index >= 8)
                {
                    ChargePumpSettingBox.SelectedIndex = Icp_index - 8;
                }
                else
                {
                    ChargePumpSettingBox.SelectedIndex = Icp_index + 4;
                }
                if (data["ChipSettings"]["Dither"] != null)
                {
                    // A dither value of 0 selects index 0 and 1 selects index 2.
                    NoiseSpurBox.SelectedIndex = (Convert.ToInt16(data["ChipSettings"]["Dither"])*2);
                }
                if (data["ChipSettings"]["PD_Polarity"] != null)
                {
                    PhaseDetectorPolarityBox.SelectedIndex = Convert.ToInt16(data["ChipSettings"]["PD_Polarity"]);
                }
                if (data["ChipSettings"]["LD_Npass_index"] != null)
                {
                    LockDetectPrecisionBox.SelectedIndex = Convert.ToInt16(data["ChipSettings"]["LD_Npass_index"]);
                }
                if (data["ChipSettings"]["LockDetect"] != null)
                {
                    // An unlisted string leaves the index set by the reset. The two analogue forms
                    // both select 5, and digital selects 1 here but 6 in the ADF4156 branch.
                    string mux_out = data["ChipSettings"]["LockDetect"];
                    if (mux_out == "none") MuxoutBox.SelectedIndex = 0;
                    if (mux_out == "analogue") MuxoutBox.SelectedIndex = 5; //default is DVdd as output
                    if (mux_out == "analogue_OD") MuxoutBox.SelectedIndex = 5;
                    if (mux_out == "digital") MuxoutBox.SelectedIndex = 1;
                }
                if (data["Reference"]["Frequency"] != null)
                {
                    RefFreqBox.Text = ((Convert.ToDouble(data["Reference"]["Frequency"]))/1000000).ToString();
                }
               
            }

            // This branch differs from the one above in several ways: it also sets RefD2Box and
            // CSRBox, uses Icp_index without remapping, multiplies Dither by 3 (so 1 selects 3),
            // and does not read LD_Npass_index.
            if (ADF4156.Checked)
            {
                if (data["Specifications"]["DesignFrequency"] != null)
                {
                    RFOutFreqBox.Text = ((Convert.ToDouble(data["Specifications"]["DesignFrequency"])) / 1000000).ToString();
                }
                if (data["Specifications"]["ChSpc"] != null)
                {
                    ChannelSpacingBox.Text = ((Convert.ToDouble(data["Specifications"]["ChSpc"])) / 1000).ToString();
                }
                if (data["ChipSettings"]["RefDoubler"] != null)
                {
                    RefDoublerBox.Checked = Convert.ToBoolean(Convert.ToInt16(data["ChipSettings"]["RefDoubler"]));
                }
                if (data["ChipSettings"]["RefDivide2"] != null)
                {
                    RefD2Box.Checked = Convert.ToBoolean(Convert.ToInt16(data["ChipSettings"]["RefDivide2"]));
                }
                if (data["ChipSettings"]["RefDivider"] != null)
                {
                    RcounterBox.SelectedIndex = (Convert.ToInt16(data["ChipSettings"]["RefDivider"]) -1);
                }
                if (data["ChipSettings"]["Prescaler"] != null)
                {
                    PrescalerBox.SelectedIndex = (Convert.ToInt16(data["ChipSettings"]["Prescaler"])/4 - 1);
                }
                if (data["ChipSettings"]["Icp_index"] != null)
                {
                    ChargePumpSettingBox.SelectedIndex = Convert.ToInt16(data["ChipSettings"]["Icp_index"]);
                }
                if (data["ChipSettings"]["Dither"] != null)
                {
                    NoiseSpurBox.SelectedIndex = (Convert.ToInt16(data["ChipSettings"]["Dither"]) * 3);
                }
                if (data["ChipSettings"]["PD_Polarity"] != null)
                {
                   PhaseDetectorPolarityBox.SelectedIndex = Convert.ToInt16(data["ChipSettings"]["PD_Polarity"]);
                }
                if (data["ChipSettings"]["CSR"] != null)
                {
                    CSRBox.SelectedIndex =  Convert.ToInt16(data["ChipSettings"]["CSR"]);
                }
                if (data["ChipSettings"]["LockDetect"] != null)
                {
                    string mux_out = data["ChipSettings"]["LockDetect"];
                    if (mux_out == "none") MuxoutBox.SelectedIndex = 0;
                    if (mux_out == "analogue") MuxoutBox.SelectedIndex = 5; //default is DVdd as output
                    if (mux_out == "analogue_OD") MuxoutBox.SelectedIndex = 5;
                    if (mux_out == "digital") MuxoutBox.SelectedIndex = 6;
                }
                if (data["Reference"]["Frequency"] != null)
                {
                    RefFreqBox.Text = ((Convert.ToDouble(data["Reference"]["Frequency"])) / 1000000).ToString();
                }
                
            }

            // Registers are rebuilt only after every control is filled, so they reflect the
            // imported values together.
            BuildRegisters();

        }

        private void importADIsimPLLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
            dialog.ShowDialog();
            // A cancelled dialog leaves FileName empty, so nothing is imported.
            if (dialog.FileName != "")
            {
                importADIsimPLL(dialog.FileName);
            }
            dialog.Dispose();
        }

        private void ReadbackBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only readback index 1 selects test mode 1; every other index selects 0.
            if (ReadbackBox.SelectedIndex == 1)
            {
              PLLTestmodesBox.SelectedIndex = 1; //SDP pin is set to readback
            }
            else
            {
              PLLTestmodesBox.SelectedIndex = 0;
            }
        }

        private void ReadbackRunButton_Click(object sender, EventArgs e)
        {
            try
            {
                session.wordSize = 32; //reset spi word size just in case it was inadvertently changed by hitting [SDP SPI WRITE] button
                configNormal(sdp.ID1Connector, 3); //reset to normal buffer clear option
                uint[] readback;
                // Two 32-bit words are read because the readback spans more than one word.
                session.readU32(2, out readback, false);
                // The word is shifted left one bit and the top bit of the second word is added.
                // For example, 0x0091A2B3 with a second word of 0x80000000 gives 0x01234566 + 1 =
                // 0x01234567. The top bit of the first word is dropped.
                readback[0] = (readback[0] << 1) + (readback[1] >> 31); //align SPI MSB to abut 24-bit readback value, note that SDP thinks there are 33 bits.
                // If the read throws, this line is skipped and the catch only logs, leaving the
                // normal mode set.
                configQuiet(sdp.ID1Connector, 3); //return to quiet state
                // The value is printed in hex without leading zeros.
                ReadbackValueBox.Text = String.Format("{0:X}", readback[0]);
            }
            catch
            {
                log("Problem with readback. Is SDP connected?");
            }
        }

        // The adapter's FX2 chip answers at the chip's own vendor and product id until its
        // firmware is loaded; the firmware file ships beside the program.
        private const int AdapterVendorId = 0x04B4;
        private const int AdapterProductId = 0x8613;
        /// <summary>
        /// Vendor request code placed in ReqCode for each register write to the adapter.
        /// </summary>
        private const byte AdapterWriteRequest = 0xDD;

        private void ConnectDeviceButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (SDPSelector.Checked)
                {
                    ConnectSDP();
                }
                else
                {
                    // Any exception from either connect method is logged rather than propagated.
                    ConnectUSBAdapter();
                }
            }
            catch (Exception ex)
            {
                log("Connection failed: " + ex.Message);
            }
            // SDPConnected takes precedence. ConnectSDP does not clear FirmwareLoaded, so a failed
            // SDP attempt after an adapter connection still reports the adapter.
            DeviceConnectionStatus.Text = SDPConnected ? "SDP board connected" : FirmwareLoaded ? "USB adapter connected" : "Not connected";
        }

        private void ConnectUSBAdapter()
        {
            // Both flags are cleared first, so an attempt that returns early leaves neither
            // connection marked.
            SDPConnected = false;
            FirmwareLoaded = false;
            usbDevices = new USBDeviceList(CyConst.DEVICES_CYUSB);
            // The indexer looks up the device by vendor and product id. The as cast yields null
            // when the device is absent or is not an FX2 device.
            connectedDevice = usbDevices[AdapterVendorId, AdapterProductId] as CyFX2Device;
            if (connectedDevice == null)
            {
                log("USB adapter not found.");
                return;
            }
            ConnectingLabel.Visible = true;
            // LoadExternalRam reports success as a bool, and the status and log messages depend on
            // it.
            FirmwareLoaded = connectedDevice.LoadExternalRam(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "USB_adapter_firmware.hex"));
            // The adapter starts again on its new firmware; the bar shows the wait.
            for (int i = 0; i <= USBDelayBar.Maximum; i += 10)
            {
                USBDelayBar.Value = i;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            ConnectingLabel.Visible = false;
            log(FirmwareLoaded ? "USB adapter connected." : "USB adapter found, but its firmware did not load.");
        }

        private void ConnectSDP()
        {
            SDPConnected = false;
            // Each connect replaces the SDP object and both sessions, all bound to ID1Connector.
            sdp = new SdpBase();
            session = new Spi(sdp.ID1Connector);
            gpioSession = new Gpio(sdp.ID1Connector);
            try
            {
                configQuiet(sdp.ID1Connector, 3);
            }
            catch (SdpApiErrEx ex) when (ex.number == SdpApiErrors.SDPSESS_MSG_NOT_SUPPORTED)
            {
                log("The SDP board's firmware has no quiet mode; update it. " + ex.Message);
                messageShownToUser = true;
            }
            SDPConnected = true;
            log("SDP board connected.");
        }

        /// <summary>
        /// Sends one register word, of the part's 24 or 32 bits, to the SDP board or the USB adapter.
        /// </summary>
        private void WriteRegister(string hexWord)
        {
            // An empty string, a "0x" prefix or a value too large for a uint fails the hex parse,
            // and the method only logs. Digits above 24 bits are not rejected for a 24-bit part.
            uint word;
            int bits = Is24Bit ? 24 : 32;
            if (!uint.TryParse(hexWord, NumberStyles.HexNumber, null, out word))
            {
                log("\"" + hexWord + "\" is not a hex word; nothing written.");
                return;
            }
            // When both connections are marked, the SDP board is used.
            if (SDPConnected && session != null)
            {
                // The word size is set before each write because other buttons change it.
                session.wordSize = bits;
                session.writeU32(new uint[] { word });
            }
            else if (FirmwareLoaded && connectedDevice != null)
            {
                // The word's bytes, most significant first, then its bit count.
                buffer_length = bits / 8 + 1;
                // For 0x123456 at 24 bits, the shifts are 16, 8 and 0, giving 0x12, 0x34 and 0x56,
                // followed by buffer[3] = 24 and a length of 4.
                for (int i = 0; i < bits / 8; i++)
                {
                    buffer[i] = (byte)(word >> (bits - 8 * (i + 1)));
                }
                buffer[bits / 8] = (byte)bits;
                CyControlEndPoint endPoint = connectedDevice.ControlEndPt;
                endPoint.ReqType = CyConst.REQ_VENDOR;
                endPoint.ReqCode = AdapterWriteRequest;
                XferSuccess = endPoint.XferData(ref buffer, ref buffer_length);
                if (!XferSuccess)
                {
                    log("USB transfer of 0x" + hexWord + " failed.");
                    return;
                }
            }
            else
            {
                log("Not connected: 0x" + hexWord + " was not written.");
                return;
            }
            // The log pads the word to 6 or 8 hex digits, so 0x1234 at 24 bits logs as 0x001234.
            log("Wrote 0x" + word.ToString(bits == 24 ? "X6" : "X8") + ".");
        }

        /// <summary>
        /// Writes the part's registers from the highest down to R0.
        /// </summary>
        private void WriteAllButton_Click(object sender, EventArgs e)
        {
            // A 24-bit part writes boxes 3 down to 0, and any other part writes 4 down to 0. A
            // failed write only logs, and the loop goes on.
            for (int i = Is24Bit ? 3 : 4; i >= 0; i--)
            {
                WriteRegister(RegisterBoxes[i].Text);
            }
        }

        private void R1ReservedBox_ValueChanged(object sender, EventArgs e)
        {
            // The registers are rebuilt before the autowrite, so R1 is sent with the new value.
            BuildRegisters();
            if (ADF4157R1ReservedAutowriteBox.Checked)
            {
                WriteR1Button.PerformClick();
            }
        }

        private void SweepStartButton_Click(object sender, EventArgs e)
        {
            double[] values = new double[4];
            if (!ReadBoxes(values, SweepStartBox, SweepStopBox, SweepSpacingBox, SweepDelayBox))
            {
                return;
            }
            // Only the size of the spacing counts; the direction comes from comparing stop with
            // start.
            double start = values[0], stop = values[1], spacing = Math.Abs(values[2]), delay = values[3];
            if (spacing == 0)
            {
                log("Sweep not started: the spacing is 0.");
                return;
            }
            // The spacing is in thousandths of the frequency unit. For start 1000, stop 1001 and
            // spacing 250, steps = floor(1·1000/250) = 4, which gives five points: 1000, 1000.25,
            // …, 1001. The 1e-9 keeps a quotient such as 3.9999999 from flooring to 3.
            int steps = (int)Math.Floor(Math.Abs(stop - start) * 1000 / spacing + 1e-9);
            double direction = stop < start ? -1 : 1;
            SweepActive = true;
            // Each Wait runs DoEvents, so a Stop click that clears SweepActive ends the loop after
            // the current point.
            for (int i = 0; i <= steps && SweepActive; i++)
            {
                RFOutFreqBox.Text = (start + direction * i * spacing / 1000).ToString();
                WriteAllButton.PerformClick();
                SweepCurrent.Text = RFOutFreqBox.Text;
                // Integer division means that with 4 steps the bar reads 20, 40, 60, 80 and 100.
                SweepProgress.Value = 100 * (i + 1) / (steps + 1);
                SweepPercentage.Text = SweepProgress.Value + " %";
                // The delay is in milliseconds, so 4 steps left at 500 ms shows "2.0 s".
                time_remaining.Text = ((steps - i) * delay / 1000).ToString("0.0") + " s";
                Wait(delay);
            }
            SweepActive = false;
        }

        private void HopStartButton_Click(object sender, EventArgs e)
        {
            double[] values = new double[3];
            if (!ReadBoxes(values, HopFABox, HopFBBox, HopDelayBox))
            {
                return;
            }
            HopActive = true;
            // i alternates between 0 and 1, switching between the first two values until HopActive
            // is cleared during Wait.
            for (int i = 0; HopActive; i = 1 - i)
            {
                RFOutFreqBox.Text = values[i].ToString();
                WriteAllButton.PerformClick();
                HopCurrent.Text = RFOutFreqBox.Text;
                Wait(values[2]);
            }
        }

        /// <summary>
        /// Fills values in box order and stops at the first box that is empty or not a number,
        /// using the current culture. values must be at least as long as boxes.
        /// </summary>
        private bool ReadBoxes(double[] values, params TextBox[] boxes)
        {
            for (int i = 0; i < boxes.Length; i++)
            {
                if (!double.TryParse(boxes[i].Text, out values[i]))
                {
                    log("Not started: " + boxes[i].Name + " is empty or not a number.");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Waits while the window stays responsive, so that a Stop button can be clicked.
        /// </summary>
        private static void Wait(double milliseconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            // A delay of zero or less returns at once, without calling DoEvents.
            while (clock.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(1);
            }
        }

        private void SaveConfigurationStripMenuItem_Click(object sender, EventArgs e)
        {
            if (SaveConfigurationDialog.ShowDialog() == DialogResult.OK)
            {
                SaveConfiguration(SaveConfigurationDialog.FileName);
            }
        }

        private void LoadConfigurationStripMenuItem_Click(object sender, EventArgs e)
        {
            if (LoadConfigurationDialog.ShowDialog() == DialogResult.OK)
            {
                LoadConfiguration(LoadConfigurationDialog.FileName);
            }
        }

        private IEnumerable<Control> SettingsInputs()
        {
            // Only direct children of the two groups are returned; controls nested inside them are
            // not.
            return RFSettingsGroup.Controls.Cast<Control>().Concat(SettingsGroup.Controls.Cast<Control>());
        }

        /// <summary>
        /// Writes the part and each input of the two settings groups, by Name, to an INI file.
        /// </summary>
        private void SaveConfiguration(string fileName)
        {
            IniData data = new IniData();
            data.Sections.AddSection("Part");
            data.Sections.AddSection("Settings");
            // First throws when no part radio button is checked, and that exception is not caught
            // here.
            data["Part"]["Name"] = DeviceSelectorGroup.Controls.OfType<RadioButton>().First(part => part.Checked).Name;
            foreach (Control input in SettingsInputs())
            {
                // Controls of any other type, such as labels, are skipped. Check boxes save "True"
                // or "False", which Convert.ToBoolean reads back.
                if (input is ComboBox) data["Settings"][input.Name] = ((ComboBox)input).SelectedIndex.ToString();
                else if (input is CheckBox) data["Settings"][input.Name] = ((CheckBox)input).Checked.ToString();
                else if (input is NumericUpDown) data["Settings"][input.Name] = ((NumericUpDown)input).Value.ToString();
                else if (input is TextBox) data["Settings"][input.Name] = input.Text;
            }
            new FileIniDataParser().WriteFile(fileName, data);
        }

        private void LoadConfiguration(string fileName)
        {
            try
            {
                IniData data = new FileIniDataParser().ReadFile(fileName);
                ((RadioButton)Controls.Find(data["Part"]["Name"], true)[0]).Checked = true;
                foreach (KeyData setting in data["Settings"])
                {
                    // A key naming no control makes [0] throw. Settings applied before it stay
                    // applied, and the message box is shown.
                    Control input = Controls.Find(setting.KeyName, true)[0];
                    if (input is ComboBox) ((ComboBox)input).SelectedIndex = Convert.ToInt32(setting.Value);
                    else if (input is CheckBox) ((CheckBox)input).Checked = Convert.ToBoolean(setting.Value);
                    else if (input is NumericUpDown) ((NumericUpDown)input).Value = Convert.ToDecimal(setting.Value);
                    else input.Text = setting.Value;
                }
                // Registers are rebuilt once, after every setting is in place.
                BuildRegisters();
            }
            catch
            {
                MessageBox.Show("Invalid input file.");
            }
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The version comes from the assembly.
            MessageBox.Show("GalviRen " + typeof(Main_Form).Assembly.GetName().Version, "About GalviRen");
        }

        private void ProductPage_Click(object sender, EventArgs e)
        {
            // The page address is built from the clicked item's lower-cased text and opened with
            // the system's default handler.
            Process.Start("http://www.vendor.example/en/products/" + ((ToolStripItem)sender).Text.ToLower() + ".html");
        }
    }
}
