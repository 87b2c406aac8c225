using System;
using System.Windows.Forms;
using sdpApi1; // SDPprimer software
using IniParser;

namespace GalviRen
{
    public partial class Main_Form : Form
    {

        private static int buffer_length = 1;
        private static byte[] buffer = new byte[5];

        private void WriteR3Hex_Click(object sender, EventArgs e)
        {
            // Reuses the R3 write handler instead of duplicating it.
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
                sdp.configQuiet(sdp.ID1Connector, quietParam);
            }
            catch (Exception ex)
            {
                // Only SDPSESS_MSG_NOT_SUPPORTED can be swallowed, and only once
                // messageShownToUser is set or the text after the first 17 characters is the
                // quiet-mode message; every other error is rethrown.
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
            // Does nothing unless protocol is set and a session exists.
            if ((protocol) && (session != null)) sdp.flashLed1();
        }

        private void importADIsimPLL(string ADIsimPLL_import_file)
        {
            FileIniDataParser parser = new FileIniDataParser();
            IniData data = parser.LoadFile(ADIsimPLL_import_file);

            try
            {
                // The Chip value must equal the name of a chip RadioButton. No match, or a control
                // that is not a RadioButton, throws here, and after the message the import goes on
                // with whichever chip is already checked.
                Control[] matches = this.Controls.Find(data["ChipSettings"]["Chip"], true);
                RadioButton ADIsim_chip_setting = matches[0] as RadioButton;
                ADIsim_chip_setting.Checked = true;
            }
            catch
            {
                MessageBox.Show("Invalid input file.");
            }

            // Runs before any imported field is applied, so every value present in the file
            // overrides what this sets.
            resetToDefaultValuesToolStripMenuItem.PerformClick();

            // The chip checked from the file decides which mapping applies; any other chip gets
            // only the reset values before BuildRegisters.
            if (ADF4153.Checked || ADF4154.Checked)
            {
                if (data["Specifications"]["DesignFrequency"] != null)
                {
                    // Hz in the file, MHz in the box: 2400000000 becomes 2400.
                    RFOutFreqBox.Text = ((Convert.ToDouble(data["Specifications"]["DesignFrequency"]))/1000000).ToString();
                }
                if (data["Specifications"]["ChSpc"] != null)
                {
                    // Hz to kHz: 200000 becomes 200.
                    ChannelSpacingBox.Text = ((Convert.ToDouble(data["Specifications"]["ChSpc"]))/1000).ToString();
                }
                if (data["ChipSettings"]["RefDoubler"] != null)
                {
                    RefDoublerBox.Checked = Convert.ToBoolean(Convert.ToInt16(data["ChipSettings"]["RefDoubler"]));
                }
                if (data["ChipSettings"]["RefDivider"] != null)
                {
                    // The file's divider starts at 1 and the list at 0, so R=1 selects index 0.
                    RcounterBox.SelectedIndex = (Convert.ToInt16(data["ChipSettings"]["RefDivider"]) - 1);
                }
                if (data["ChipSettings"]["Prescaler"] != null)
                {
                    // Integer division: prescaler 4 selects index 0, 8 selects index 1.
                    PrescalerBox.SelectedIndex = (Convert.ToInt16(data["ChipSettings"]["Prescaler"]) / 4 - 1);
                }
                // Read without a null check; a missing key converts to 0 and selects index 4. File
                // indices 8 and up map to 0 and up, and 0 to 7 map to 4 to 11 (8 gives 0, 3 gives
                // 7).
                int Icp_index = Convert.ToInt16(data["ChipSettings"]["Icp_index"]);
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
                    // Dither 0 or 1 selects index 0 or 2 here, but 0 or 3 in the ADF4156 list.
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
                    string mux_out = data["ChipSettings"]["LockDetect"];
                    // Independent checks; an unrecognised string leaves the current selection.
                    // "digital" selects 1 here and 6 for ADF4156.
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

            // Runs for every chip, after all fields are set.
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
            // Only readback option 1 sets test mode 1; any other choice returns it to 0.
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
                // The read needs normal mode, and quiet mode is restored only after it; any
                // failure in between is caught below and only logged.
                configNormal(sdp.ID1Connector, 3); //reset to normal buffer clear option
                uint[] readback;
                session.readU32(2, out readback, false);
                // Two 32-bit words are read because the SDP clocks 33 bits; shifting word 0 left
                // by one and appending bit 31 of word 1 realigns the value. Example: 0x00400000
                // and 0x80000000 give 0x00800001.
                readback[0] = (readback[0] << 1) + (readback[1] >> 31); //align SPI MSB to abut 24-bit readback value, note that SDP thinks there are 33 bits.
                configQuiet(sdp.ID1Connector, 3); //return to quiet state
                ReadbackValueBox.Text = String.Format("{0:X}", readback[0]);
            }
            catch
            {
                log("Problem with readback. Is SDP connected?");
            }
        }

    }
}
