/*
 * Drives the main form end to end under xUnit: each test builds and shows a fresh form, then
 * redirects standard output into a StringWriter, so that every line the SDP and USB classes print
 * while writing can be compared with the register boxes. Helpers find controls by name anywhere in
 * the form tree, type text, check radio buttons, pick combo indices, click buttons after selecting
 * their tab, and click menu items; private form methods such as SaveConfiguration are reached by
 * reflection. Parallel runs are turned off because Console.Out and the form's static connection
 * field are process-wide, so concurrent tests would mix output and connection state. Dispose
 * restores the console writer and disposes the form.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GalviRen;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalviRen.Tests
{
    /// <summary>
    /// Drives the shown form as a user would: controls are found by Name, and what the board
    /// receives is read from what the stand-ins under stubs/ print.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// xUnit creates one instance of the class per test, so each test gets its own form.
        /// </summary>
        private readonly Main_Form form = new Main_Form();
        /// <summary>
        /// Everything written to Console after the constructor's redirection lands here; Written
        /// and the USB test split it into lines.
        /// </summary>
        private readonly StringWriter board = new StringWriter();
        /// <summary>
        /// Held so Dispose can restore it; without that, later tests and code would keep writing
        /// into a disposed test's buffer.
        /// </summary>
        private readonly TextWriter console = Console.Out;

        /// <summary>
        /// Order matters: the static field is reset before the form shows, and output is redirected
        /// only after showing, so lines printed while showing are not in board.
        /// </summary>
        public MainFormTests()
        {
            // The adapter's connection is static in Main_Form; each test starts unconnected.
            typeof(Main_Form).GetField("FirmwareLoaded", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            // Showing the form lets Visible report real visibility, which the ReadbackGroup and
            // WarningsPanel assertions depend on.
            form.Show();
            Console.SetOut(board);
        }

        public void Dispose()
        {
            Console.SetOut(console);
            form.Dispose();
        }

        /// <summary>
        /// The search is recursive, and Single throws on zero or several matches, so a renamed or
        /// duplicated control fails the test at once; the cast throws if the control has another
        /// type.
        /// </summary>
        private T Find<T>(string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        private string Text(string name)
        {
            return Find<Control>(name).Text;
        }

        /// <summary>
        /// Setting Text raises TextChanged only when the value actually changes, so typing the
        /// current value again triggers no recalculation.
        /// </summary>
        private void Type(string name, string text)
        {
            Find<Control>(name).Text = text;
        }

        /// <summary>
        /// CheckedChanged is raised only when the button was not already checked.
        /// </summary>
        private void Choose(string part)
        {
            Find<RadioButton>(part).Checked = true;
        }

        /// <summary>
        /// SelectedIndexChanged is raised only on a change; an index outside the list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void Pick(string name, int index)
        {
            Find<ComboBox>(name).SelectedIndex = index;
        }

        /// <summary>Shows the button's tab, as a user must before clicking it, and clicks it.</summary>
        private void Click(string name)
        {
            // PerformClick raises Click only when the button can be selected, which needs it and
            // its parents visible and enabled; a button on a hidden tab would be ignored, hence
            // ShowTabOf first.
            Button button = Find<Button>(name);
            ShowTabOf(button);
            button.PerformClick();
        }

        private void Menu(string name)
        {
            // Only the first level of drop-down items under each top-level menu of MainMenuStrip
            // is searched; deeper submenus are not, and Single fails on a missing or repeated
            // name.
            form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().SelectMany(menu => menu.DropDownItems.Cast<ToolStripItem>()).Single(item => item.Name == name).PerformClick();
        }

        private void ShowTabOf(Control control)
        {
            // Walks up to the root, so with nested tab controls every enclosing page is selected,
            // inner page first; a TabPage's parent is taken to be a TabControl.
            for (Control parent = control.Parent; parent != null; parent = parent.Parent)
            {
                if (parent is TabPage) ((TabControl)parent.Parent).SelectedTab = (TabPage)parent;
            }
        }

        private void Connect(string selector)
        {
            Find<RadioButton>(selector).Checked = true;
            Click("ConnectDeviceButton");
        }

        /// <summary>
        /// Keeps SPI write lines in the order printed; Trim removes the carriage return left by
        /// splitting WriteLine's newline on '\n'.
        /// </summary>
        private string[] Written()
        {
            return board.ToString().Split('\n').Where(line => line.StartsWith("SPI write")).Select(line => line.Trim()).ToArray();
        }

        /// <summary>
        /// Reads R0Box up to R(count-1)Box in ascending order; tests reverse it to match
        /// highest-first writes.
        /// </summary>
        private string[] Registers(int count)
        {
            return Enumerable.Range(0, count).Select(i => Text("R" + i + "Box")).ToArray();
        }

        private void Invoke(string method, params object[] arguments)
        {
            // Only non-public instance methods are found; a wrong name makes GetMethod return
            // null, and exceptions thrown inside arrive wrapped in TargetInvocationException.
            typeof(Main_Form).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, arguments);
        }

        [Fact]
        public void ChoosingAPartAppliesItsSettings()
        {
            Choose("ADF4157");
            Assert.Equal("ADF4157", Text("PartInUseLabel2"));
            Assert.True(Find<TextBox>("ChannelSpacingBox").ReadOnly);

            Choose("ADF41513");
            // On a tab that is not selected the group's Visible would read false whatever its own
            // state, so its tab is shown first.
            ShowTabOf(Find<GroupBox>("ReadbackGroup"));
            Assert.Equal(new[] { "12000", "100", "200" }, new[] { Text("RFOutFreqBox"), Text("RefFreqBox"), Text("ChannelSpacingBox") });
            Assert.True(Find<GroupBox>("ReadbackGroup").Visible);

            Choose("ADF4153");
            Assert.Equal("ADF4153", Text("PartInUseLabel2"));
            Assert.Equal(new[] { "1750", "25" }, new[] { Text("RFOutFreqBox"), Text("RefFreqBox") });
            Assert.False(Find<GroupBox>("ReadbackGroup").Visible);
            Assert.False(Find<TextBox>("ChannelSpacingBox").ReadOnly);
            Assert.Contains("Load Resync Delay", Find<ComboBox>("LoadControlBox").Items.Cast<object>());
            Assert.Equal(8, Find<ComboBox>("MuxoutBox").Items.Count);
        }

        [Fact]
        public void RegistersFollowTheLayoutsOfA24BitAndA32BitPart()
        {
            Choose("ADF4156");
            Assert.Equal(new[] { "580", "0", "50" }, new[] { Text("INTBox"), Text("FRACBox"), Text("MODBox") });
            // Register boxes hold hex words: eight digits for the five 32-bit registers here, six
            // digits for the 24-bit part below.
            Assert.Equal(new[] { "01220000", "00000009", "00408192", "00000043", "00000004" }, Registers(5));

            Choose("ADF4153");
            Assert.Equal(new[] { "70", "125" }, new[] { Text("INTBox"), Text("MODBox") });
            Assert.Equal(new[] { "118000", "0041F5", "0003C2", "000003" }, Registers(4));
        }

        [Fact]
        public void FixedModulusSplitsFracBetweenR0AndR1()
        {
            Choose("ADF4157");
            Type("RFOutFreqBox", "5800.1");
            // 335544 over 33554432 is about 0.01, the fraction left over after INT 580.
            Assert.Equal(new[] { "580", "335544", "33554432" }, new[] { Text("INTBox"), Text("FRACBox"), Text("MODBox") });
            Assert.Equal(new[] { "01220140", "0F5C0001" }, Registers(2));

            Choose("ADF41513");
            Pick("FixedModBox", 1);
            Assert.Equal("33554432", Text("MODBox"));
            Assert.Equal("78008002", Text("R2Box"));

            // In manual mode too the output follows the fixed modulus, not the MOD box.
            Pick("FixedModBox", 0);
            Pick("AutomaticINTFRACMODBox", 1);
            // Moving the index to 0 and back to 1 makes SelectedIndexChanged fire again once
            // manual mode is on, since re-picking the same index raises nothing.
            Pick("FixedModBox", 1);
            Type("FRACBox", "16777216");
            Assert.Equal("12050", Text("RFoutBox"));
        }

        [Fact]
        public void GcdReducesFracAndMod()
        {
            Choose("ADF4156");
            Type("RFOutFreqBox", "5800.2");
            Assert.Equal(new[] { "1", "50" }, new[] { Text("FRACBox"), Text("MODBox") });
            Type("RFOutFreqBox", "5800.4");
            Menu("enableFRACMODGCDToolStripMenuItem");
            Assert.Equal(new[] { "1", "25" }, new[] { Text("FRACBox"), Text("MODBox") });
        }

        [Fact]
        public void ChannelStepsUpAndDownBySpacingAndAutowrites()
        {
            Choose("ADF4156");
            NumericUpDown channel = Find<NumericUpDown>("ChannelUpDownButton");
            // Each assignment raises ValueChanged, and the step from 0 to 1 moves the output up by
            // one spacing.
            channel.Value = 1;
            Assert.Equal("5800.2", Text("RFOutFreqBox"));
            Assert.Equal("01220008", Text("R0Box"));
            channel.Value = 0;
            Assert.Equal("5800", Text("RFOutFreqBox"));
            Assert.Equal("01220000", Text("R0Box"));

            Connect("SDPSelector");
            Menu("autowriteAllRegistersAfterChannelUpdownToolStripMenuItem");
            channel.Value = -1;
            Assert.Equal("5799.8", Text("RFOutFreqBox"));
            // Only this step writes: the earlier steps came before connecting and before autowrite
            // was turned on, so exactly five words are expected, R4 first.
            Assert.Equal(Registers(5).Reverse().Select(word => "SPI write 32 bits: 0x" + word), Written());
        }

        [Fact]
        public void ManualModeTakesIntFracModAndStepsFrac()
        {
            Choose("ADF41513");
            Pick("AutomaticINTFRACMODBox", 1);
            Type("INTBox", "100");
            Type("FRACBox", "3");
            Type("MODBox", "10");
            Assert.Equal("10030", Text("RFoutBox"));
            Assert.Equal("00032000", Text("R0Box"));
            Assert.Equal("00018009", Text("R1Box"));

            // One step up raises FRAC from 3 to 4 with INT and MOD unchanged, which R1 reflects.
            Find<NumericUpDown>("ChannelUpDownButton").Value = 1;
            Assert.Equal("4", Text("FRACBox"));
            Assert.Equal("00020009", Text("R1Box"));

            // At FRAC 0 a step down borrows from INT, and at MOD - 1 a step up carries into it.
            Type("FRACBox", "0");
            Find<NumericUpDown>("ChannelUpDownButton").Value = 0;
            Assert.Equal(new[] { "99", "9" }, new[] { Text("INTBox"), Text("FRACBox") });
            Find<NumericUpDown>("ChannelUpDownButton").Value = 1;
            Assert.Equal(new[] { "100", "0" }, new[] { Text("INTBox"), Text("FRACBox") });
        }

        [Fact]
        public void WarningsNameWhatIsWrongAndKeepTheRegisters()
        {
            Choose("ADF4156");
            // The panel's tab is shown so its Visible tracks its own state as warnings come and
            // go.
            ShowTabOf(Find<Panel>("WarningsPanel"));
            Type("RFOutFreqBox", "7000");
            Assert.True(Find<Panel>("WarningsPanel").Visible);
            Assert.Contains("outside 500 to 6200", Text("WarningsLabel"));

            Type("RFOutFreqBox", "5800");
            Assert.False(Find<Panel>("WarningsPanel").Visible);
            Type("RFOutFreqBox", "");
            Assert.Contains("RF output (MHz) is empty", Text("WarningsLabel"));
            // The empty entry leaves R0 as computed for 5800.
            Assert.Equal("01220000", Text("R0Box"));

            Type("RFOutFreqBox", "600");
            Assert.True(Find<PictureBox>("PrescalerWarningIcon").Visible);
        }

        [Fact]
        public void WriteAllOverSdpSendsTheRegistersHighestFirst()
        {
            Connect("SDPSelector");
            // The status bar's first item is a ToolStripItem, not a control, so it is read through
            // Items rather than through Find.
            Assert.Equal("SDP board connected", ((StatusStrip)form.Controls.Find("MainFormStatusBar", true)[0]).Items[0].Text);
            Choose("ADF4156");
            Click("WriteAllButton");
            Assert.Equal(Registers(5).Reverse().Select(word => "SPI write 32 bits: 0x" + word), Written());

            Choose("ADF4153");
            Click("WriteAllButton");
            // Skip(5) drops the five 32-bit words of the first Write All; the 24-bit part's words
            // print with six hex digits.
            Assert.Equal(Registers(4).Reverse().Select(word => "SPI write 24 bits: 0x" + word), Written().Skip(5));

            Click("FlashSDPLEDButton");
            Assert.Contains("SDP board: flash LED 1", board.ToString());
        }

        [Fact]
        public void WriteAllOverTheUsbAdapterSendsWordBytesAndBitCount()
        {
            Connect("USBselector");
            Assert.Contains("USB adapter connected", Text("EventLog"));
            Choose("ADF4156");
            Click("WriteAllButton");
            string[] transfers = board.ToString().Split('\n').Where(line => line.StartsWith("USB adapter: request")).ToArray();
            Assert.Equal(5, transfers.Length);
            // Transfers run highest register first: R4's word 00000004 is sent as four bytes, most
            // significant first, followed by 0x20, that is 32 bits.
            Assert.EndsWith("5 bytes: 00 00 00 04 20", transfers[0].Trim());
            Assert.EndsWith("5 bytes: 01 22 00 00 20", transfers[4].Trim());
        }

        [Fact]
        public void DirectWriteSendsTheTypedWord()
        {
            Choose("ADF4156");
            Connect("SDPSelector");
            Type("DirectWriteBox", "123456");
            Click("DirectWriteButton");
            // The typed 123456 is sent padded to eight hex digits.
            Assert.Equal(new[] { "SPI write 32 bits: 0x00123456" }, Written());
        }

        [Fact]
        public void WritingWhileNotConnectedIsLogged()
        {
            Choose("ADF4156");
            Click("WriteR0Button");
            // Unconnected, the word is only logged, and nothing reaches the SPI output.
            Assert.Contains("Not connected: 0x01220000 was not written.", Text("EventLog"));
            Assert.Empty(Written());
        }

        [Fact]
        public void ReadbackAlignsTheWordsHandedBack()
        {
            Choose("ADF41513");
            Connect("SDPSelector");
            Click("WriteAllButton");
            Click("ReadbackRunButton");
            // The SDP read hands back the last words written, which after Write All end with R1
            // then R0; the readback is R1 shifted left one bit with R0's top bit appended, for
            // example R1 of 5 and R0 of 0x80000000 give B.
            uint r1 = Convert.ToUInt32(Text("R1Box"), 16), r0 = Convert.ToUInt32(Text("R0Box"), 16);
            Assert.Equal(string.Format("{0:X}", (r1 << 1) + (r0 >> 31)), Text("ReadbackValueBox"));
        }

        [Fact]
        public void R1AutowriteWritesR1WhenTheReservedValueChanges()
        {
            Choose("ADF4157");
            Connect("SDPSelector");
            Find<CheckBox>("ADF4157R1ReservedAutowriteBox").Checked = true;
            Find<NumericUpDown>("R1ReservedBox").Value = 5;
            // Changing the value with the box checked writes R1 alone, exactly once.
            Assert.Equal(new[] { "SPI write 32 bits: 0x" + Text("R1Box") }, Written());
            Assert.EndsWith("29", Text("R1Box"));
        }

        [Fact]
        public void SweepEndsByItselfAtTheStopFrequency()
        {
            Choose("ADF4156");
            Connect("SDPSelector");
            Type("SweepStartBox", "5800");
            Type("SweepStopBox", "5801");
            Type("SweepSpacingBox", "200");
            Type("SweepDelayBox", "10");
            // The click returns only when the sweep is over, so the assertions see its end state.
            Click("SweepStartButton");
            Assert.Equal("5801", Text("RFOutFreqBox"));
            Assert.Equal(100, Find<ProgressBar>("SweepProgress").Value);
            // 5800 to 5801 in steps of 0.2 gives six frequencies, and each is a Write All of five
            // words, 30 in all.
            Assert.Equal(30, Written().Length);
            // Index 9 is the fifth word of the second write, R0 for 5800.2, the same word a
            // channel step to 5800.2 gives.
            Assert.Equal("SPI write 32 bits: 0x01220008", Written()[9]);
        }

        [Fact]
        public void SweepWithAnEmptyBoxDoesNotStart()
        {
            Choose("ADF4156");
            Type("SweepStartBox", "5800");
            Type("SweepSpacingBox", "200");
            Click("SweepStartButton");
            Assert.Contains("SweepStopBox is empty or not a number", Text("EventLog"));
            Assert.Equal("5800", Text("RFOutFreqBox"));
            // An empty current-frequency box shows that no sweep step ran.
            Assert.Equal("", Text("SweepCurrent"));
        }

        [Fact]
        public void HopAlternatesUntilStopped()
        {
            Choose("ADF4156");
            Connect("SDPSelector");
            Type("HopFABox", "5800");
            Type("HopFBBox", "5900");
            Type("HopDelayBox", "20");
            // This Forms timer ticks on the UI thread, so it can fire only while HopStartButton's
            // handler keeps messages flowing; its tick stops the hop after about 200 ms.
            Timer stop = new Timer { Interval = 200 };
            stop.Tick += (sender, e) => { stop.Stop(); Click("HopStopButton"); };
            stop.Start();
            Click("HopStartButton");
            // Each hop writes five words, so every fifth line from index 4 is the R0 of one hop,
            // alternating between 5800 and 5900.
            string[] r0 = Written().Where((line, i) => i % 5 == 4).ToArray();
            Assert.True(r0.Length >= 3);
            Assert.Equal("SPI write 32 bits: 0x01220000", r0[0]);
            Assert.Equal("SPI write 32 bits: 0x01270000", r0[1]);
            Assert.Equal(r0[0], r0[2]);
        }

        [Fact]
        public void SavedConfigurationLoadsBack()
        {
            string file = Path.GetTempFileName();
            Choose("ADF4156");
            Type("RFOutFreqBox", "5850");
            // Index 7 of this list is shown as "2.50", checked after loading back.
            Pick("ChargePumpSettingBox", 7);
            string[] saved = Registers(5);
            Invoke("SaveConfiguration", file);
            Choose("ADF4153");
            Invoke("LoadConfiguration", file);
            File.Delete(file);
            Assert.True(Find<RadioButton>("ADF4156").Checked);
            Assert.Equal(new[] { "5850", "2.50" }, new[] { Text("RFOutFreqBox"), Text("ChargePumpSettingBox") });
            Assert.Equal(saved, Registers(5));
        }

        [Fact]
        public void ImportedADIsimPLLFileSetsPartAndFrequencies()
        {
            string file = Path.GetTempFileName();
            // Values in the file are in Hz and come back in MHz, with channel spacing in kHz:
            // 5900000000 gives 5900 and 100000 gives 100.
            File.WriteAllText(file, "[ChipSettings]\nChip=ADF4156\nRefDivider=2\n[Specifications]\nDesignFrequency=5900000000\nChSpc=100000\n[Reference]\nFrequency=20000000\n");
            Choose("ADF4153");
            Invoke("importADIsimPLL", file);
            File.Delete(file);
            Assert.Equal("ADF4156", Text("PartInUseLabel2"));
            Assert.Equal(new[] { "5900", "100", "20", "2" }, new[] { Text("RFOutFreqBox"), Text("ChannelSpacingBox"), Text("RefFreqBox"), Text("RcounterBox") });
            Assert.Equal(new[] { "01270000", "00410322" }, new[] { Text("R0Box"), Text("R2Box") });

            // A file that does not parse is reported and changes nothing.
            File.WriteAllText(file, "[ChipSettings\nChip=ADF4153\n");
            int messages = 0;
            Timer answer = new Timer { Interval = 100 };
            // Each tick closes and counts every open form other than the main one, so exactly one
            // is expected while the bad file is imported.
            answer.Tick += (sender, e) => { foreach (Form shown in Application.OpenForms.Cast<Form>().Where(shown => shown != form).ToArray()) { messages++; shown.Close(); } };
            answer.Start();
            Invoke("importADIsimPLL", file);
            answer.Stop();
            File.Delete(file);
            Assert.Equal(1, messages);
            // The values from the first import remain after the failed one.
            Assert.Equal(new[] { "ADF4156", "5900", "01270000" }, new[] { Text("PartInUseLabel2"), Text("RFOutFreqBox"), Text("R0Box") });
        }

        [Fact]
        public void ResetBringsBackThePartsStartingValues()
        {
            Choose("ADF4156");
            Type("RFOutFreqBox", "5900");
            Pick("MuxoutBox", 6);
            // Reset restores both the frequency and the MUXOUT choice, and R0 returns to its 5800
            // word.
            Menu("resetToDefaultValuesToolStripMenuItem");
            Assert.Equal("5800", Text("RFOutFreqBox"));
            Assert.Equal(0, Find<ComboBox>("MuxoutBox").SelectedIndex);
            Assert.Equal("01220000", Text("R0Box"));
        }
    }
}
