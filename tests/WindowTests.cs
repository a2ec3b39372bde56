/*
 * Tests the main window and its helpers on the sample data: start-up registration and options,
 * cases, stored pairs loaded for export and import, and map, new, remove and rename. It also
 * covers collector keys and the splitting of row texts. A pair is keyed "source|target" by the
 * collectors' keys, with an empty target part for a new object. Its row text is "source -->
 * target", with " (New)" added for a new one. Tests that edit Settings.xml in DataFolder call
 * Utilities.InitialiseSettings again, since the options and the tool list come from
 * CostMapper.g_objSettings.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace ABECostMapper.Tests
{
    public class WindowTests : SampleData
    {
        [Fact]
        public void StartRegistersTheCostProgramAndReadsTheOptions()
        {
            // The cost-program path is kept as spelled. The sample settings, LoadOption 1 and
            // CostInputValuesOption 2, give option 1 and OverWriteNull.
            Assert.Equal(new object[] { @"V12\CostPrograms\Icaurs" }, CostMapper.g_objCostPrograms);
            Assert.Equal(2, Window.g_objAbstractTool.ToolCount);
            Assert.Equal(1, CostMapper.g_nLoadOption);
            Assert.Equal(CostMapper.enumCostInputValues.OverWriteNull, CostMapper.g_nCostInputValuesOption);
        }

        [Fact]
        public void EachCostProgramIsRegisteredFromItsOwnKey()
        {
            string strSettings = Path.Combine(DataFolder, "Settings.xml");
            XDocument objSettings = XDocument.Load(strSettings);
            // A new key under CostPrograms with a Server value adds one tool, taking the count
            // from 2 to 3, and ItemTool finds that tool by its server name.
            objSettings.Descendants("Key").Single(k => (string)k.Attribute("Name") == "CostPrograms")
                       .Add(new XElement("Key", new XAttribute("Name", "Other"), new XElement("Value", new XAttribute("Name", "Server"), "Other.Reader")));
            objSettings.Save(strSettings);

            CostMapper.g_objSettings = Utilities.InitialiseSettings();
            AbstractTool objAbstractTool = new AbstractTool();

            Assert.Equal(3, objAbstractTool.ToolCount);
            Assert.Equal("Other.Reader", ((ToolData)objAbstractTool.ItemTool("Other.Reader")).Server);
        }

        /// <summary>
        /// LoadOption 4 and CostInputValuesOption 3 are kept, as 4 and OverWriteAll. LoadOption 5
        /// or x falls back to 1, and 0 or an empty value falls back to OverWriteNull.
        /// </summary>
        [Theory]
        [InlineData("4", "3", 4, CostMapper.enumCostInputValues.OverWriteAll)]
        [InlineData("5", "0", 1, CostMapper.enumCostInputValues.OverWriteNull)]
        [InlineData("x", "", 1, CostMapper.enumCostInputValues.OverWriteNull)]
        public void OptionsOutsideTheirRangeFallBack(string strLoad, string strCostInput, int nLoad, CostMapper.enumCostInputValues nCostInput)
        {
            string strSettings = Path.Combine(DataFolder, "Settings.xml");
            // The replaces match the exact markup, so a reformatted Settings.xml would leave both
            // values unchanged.
            File.WriteAllText(strSettings, File.ReadAllText(strSettings)
                .Replace("\"LoadOption\">1<", "\"LoadOption\">" + strLoad + "<")
                .Replace("\"CostInputValuesOption\">2<", "\"CostInputValuesOption\">" + strCostInput + "<"));

            CostMapper.g_objSettings = Utilities.InitialiseSettings();
            CostMapper.LoadOptions();
            CostMapper.CostInputValuesOptions();

            Assert.Equal(nLoad, CostMapper.g_nLoadOption);
            Assert.Equal(nCostInput, CostMapper.g_nCostInputValuesOption);
        }

        [Fact]
        public void ConnectListsTheCasesANewCaseJoinsThemAndClosingDisconnects()
        {
            Window.cmdConnect_Click(null, null);
            Assert.Equal(new[] { "Base Case", "Revamp Case" }, Names(Window.lstCases));

            string strCaseName = "Third Case";
            // CreateDbCase returns 3, the number after the two sample cases, and takes the name by
            // ref. GetDbCases then refills both lists with the new case last.
            Assert.Equal(3, Window.g_objZyqadWorkgroup.CreateDbCase(ref strCaseName));
            Window.g_objZyqadWorkgroup.GetDbCases(Window.lstCases, Window.lstMappingCases);
            Assert.Equal("Third Case", Names(Window.lstMappingCases).Last());

            // Show creates the window handle, so Close goes through the form's closing events,
            // where both connections are dropped. Closing a form that was never shown skips those
            // events.
            Window.Show();
            Window.Close();
            Assert.False(Window.g_objZyqadWorkgroup.Connected);
            Assert.False(Window.g_objAbstractTool.Connected);
        }

        [Fact]
        public void ExportLoadRestoresTheStoredPairAndListsTheRest()
        {
            Load(true);

            // P-101 is absent from both lists because the restored pair holds it. In the key 2|1,
            // the workspace object's key comes first and the cost item's key second.
            Assert.Equal(new[] { "P-102", "E-101" }, Names(Window.lstEquipmentSourceObjects));
            Assert.Equal(new[] { "E-201", "P-201" }, Names(Window.lstEquipmentTargetObjects));
            ListViewItem lstItem = Assert.Single(Window.lvwEquipmentMapped.Items.Cast<ListViewItem>());
            Assert.Equal("P-101 --> P-101", lstItem.Text);
            Assert.Equal("2|1", lstItem.Name);
        }

        [Fact]
        public void ImportLoadSwapsTheSidesAndTheKeys()
        {
            Load(false);

            // On import the cost items are the sources, so the same pair is keyed 1|2 in both the
            // row and g_objMappedObjects.
            Assert.Equal(new[] { "E-201", "P-201" }, Names(Window.lstEquipmentSourceObjects));
            Assert.Equal(new[] { "P-102", "E-101" }, Names(Window.lstEquipmentTargetObjects));
            Assert.Equal("1|2", Window.lvwEquipmentMapped.Items[0].Name);
            Assert.NotNull(Window.g_objMappedObjects["1|2"]);
        }

        [Fact]
        public void MapMakesAPairOnlyOfTheCheckedRows()
        {
            Load(true);
            Window.lstEquipmentSourceObjects.SelectedIndex = 0;
            Window.lstEquipmentTargetObjects.SelectedIndex = 1;
            Window.cmdMap_Click(null, null);

            // The new pair becomes row 1, after the restored one. It is keyed by P-102's workspace
            // key 1 and P-201's cost key 3, and both objects leave their lists.
            ListViewItem lstItem = Window.lvwEquipmentMapped.Items[1];
            Assert.Equal("P-102 --> P-201", lstItem.Text);
            Assert.Equal("1|3", lstItem.Name);
            Assert.Equal(new[] { "E-101" }, Names(Window.lstEquipmentSourceObjects));
            Assert.Equal(new[] { "E-201" }, Names(Window.lstEquipmentTargetObjects));

            // After validation the new pair counts as checked and mapped to an existing object,
            // while the restored pair, never ticked, does not.
            new Controls().ValidateMappedObjectSet(Window.lvwEquipmentMapped, Window.g_objMappedObjects, Window.g_objZyqadObjects, Window.g_objToolObjects);
            MappedObject objMapped = Window.g_objMappedObjects["1|3"];
            Assert.True(objMapped.Checked);
            Assert.Equal(MappedObject.ACTION_MAPPED_EXISTING, objMapped.Action);
            Assert.False(Window.g_objMappedObjects["2|1"].Checked);
        }

        [Fact]
        public void NewOnImportCreatesAWorkspaceObjectOnlyForAMappedCostClass()
        {
            Load(false);
            Assert.False(Window.g_objZyqadWorkgroup.HasZyqadClassView("Icarus", "AIR COOLER", "W"));

            Window.lstEquipmentSourceObjects.SelectedIndex = 1;
            // P-201 has no target, so its key 3| ends empty and validation marks it to create a
            // workspace object.
            Window.cmdNew_Click(null, null);
            Assert.Equal("P-201 --> P-201 (New)", Window.lvwEquipmentMapped.Items[1].Text);

            new Controls().ValidateMappedObjectSet(Window.lvwEquipmentMapped, Window.g_objMappedObjects, Window.g_objZyqadObjects, Window.g_objToolObjects);
            Assert.Equal(MappedObject.ACTION_CREATE_ICARUS_OBJECT_NOT_MAPPING, Window.g_objMappedObjects["3|"].Action);

            ListView lvwMapped = new ListView();
            // AddToMappedListBox rebuilds the same row text from the stored pairs and both
            // collectors, into a list view that starts empty.
            new Controls().AddToMappedListBox(Window.g_objMappedObjects, lvwMapped, Window.g_objZyqadObjects, Window.g_objToolObjects);
            Assert.Contains("P-201 --> P-201 (New)", lvwMapped.Items.Cast<ListViewItem>().Select(i => i.Text));
        }

        [Fact]
        public void ANewObjectAfterARemoveGetsAKeyOfItsOwn()
        {
            ToolObjectCollector colTools = new ToolObjectCollector();
            ZyqadObjectCollector colZyqad = new ZyqadObjectCollector();
            foreach (string strName in new[] { "A", "B", "C" })
            {
                colTools.Create(strName, strName, strName, "CENTRIF PUMP", "");
                colZyqad.Create(strName, "Pump", "1");
            }
            // Keys run 1, 2, 3. After removing 2 the count is 2, so count plus one would repeat
            // C's key 3; the next key is 4 instead.
            colTools.Remove("2");
            colZyqad.Remove("2");

            Assert.Equal("4", colTools.Create("D", "", "D", "CENTRIF PUMP", "", true).Key);
            Assert.Equal("4", colZyqad.Create("D", "Pump", "").Key);
            // The int index looks up a key, not a position: position 3 would now be D.
            Assert.Equal("C", colTools[3].DisplayName);
        }

        [Fact]
        public void RemoveReturnsBothObjectsAndClearsTheStoredLink()
        {
            Load(true);
            // Showing the window lets FocusedItem be set, and Remove acts on the focused row.
            Window.Show();
            Window.lvwEquipmentMapped.FocusedItem = Window.lvwEquipmentMapped.Items[0];
            Window.cmdRemove_Click(null, null);

            Assert.Empty(Window.lvwEquipmentMapped.Items);
            Assert.Contains("P-101", Names(Window.lstEquipmentSourceObjects));
            Assert.Contains("P-101", Names(Window.lstEquipmentTargetObjects));
            Assert.Null(Window.g_objMappedObjects["2|1"]);
            // The Link is gone from Workspace.xml at once, without a transfer.
            Assert.Empty(Saved("Workspace.xml", "Object", "P-101").Elements("Link"));
        }

        [Fact]
        public void RenameReachesTheWorkspaceAndTheCostTool()
        {
            Load(true);
            string strUniqueID = "1001";
            string strNewName = "P-101A";

            // The renamed workspace object keeps its class, and the cost item keeps its UniqueID
            // 1001.
            Assert.True(Window.g_objZyqadWorkgroup.RenameObject("Icarus", "", 101, 1, strNewName));
            Assert.True(Window.g_objAbstractTool.RenameObject(ref strUniqueID, ref strNewName));
            Assert.Equal("Pump", (string)Saved("Workspace.xml", "Object", "P-101A").Attribute("Class"));
            Assert.Equal("1001", (string)Saved("CostProjects.xml", "Item", "P-101A").Attribute("UniqueID"));
        }

        /// <summary>
        /// The split is at " --&gt; ", so spaces inside names stay. A trailing " (New)" is cut off
        /// and sets the flag.
        /// </summary>
        [Theory]
        [InlineData("Feed Pump --> P 101", "Feed Pump", "P 101", false)]
        [InlineData("P-102 --> P-102 (New)", "P-102", "P-102", true)]
        public void MappedStringSplitsARowText(string strText, string strLeft, string strRight, bool bNew)
        {
            string strLeftOut = "", strRightOut = "";
            bool bNewOut = false;
            Utilities.MappedString(strText, ref strLeftOut, ref strRightOut, ref bNewOut);
            Assert.Equal(new object[] { strLeft, strRight, bNew }, new object[] { strLeftOut, strRightOut, bNewOut });
        }
    }
}
