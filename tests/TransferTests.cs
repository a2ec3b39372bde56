/*
 * Checks the transfer of pairs in both directions on the sample data. A load with true exports
 * workspace values into items of CostProjects.xml; a load with false imports cost results into
 * objects of Workspace.xml. Each test sets up the window's lists, calls TransferMapped and then
 * reads the saved files and the report tree. The static options on CostMapper are set just before
 * the call, since TransferMapped and GetResults read them as they run.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace ABECostMapper.Tests
{
    public class TransferTests : SampleData
    {
        /// <summary>
        /// Error tree of the shared report form; transfer problems land here as one node per
        /// object, with the messages below it.
        /// </summary>
        private TreeNodeCollection Report
        {
            get { return CostMapper.frmReportOBJ.tvwErrors.Nodes; }
        }

        // Loads case 1, checks the stored pair and adds the source at that index as new.
        private void LoadStoredPairAndNew(bool bExport, int nNewSource)
        {
            Load(bExport);
            Window.lvwEquipmentMapped.Items[0].Checked = true;
            Window.lstEquipmentSourceObjects.SelectedIndex = nNewSource;
            Window.cmdNew_Click(null, null);
        }

        [Fact]
        public void ExportWritesEveryValueCreatesTheNewItemAndStoresItsLink()
        {
            LoadStoredPairAndNew(true, 0);
            Window.TransferMapped();

            XElement objStored = Saved("CostProjects.xml", "Item", "P-101");
            Assert.Equal(new[] { "120", "45", "SS316" }, new[] { "FlowRate", "Head", "Material" }.Select(n => ValueOf(objStored, "Input", n)));
            XElement objNew = Saved("CostProjects.xml", "Item", "P-102");
            Assert.Equal("30", ValueOf(objNew, "Input", "Head"));
            // The new item is marked evaluated, and its workspace object gets a Link holding the
            // item's UniqueID, which ties the two together for the next load.
            Assert.Equal("true", (string)objNew.Attribute("Evaluated"));
            Assert.Equal((string)objNew.Attribute("UniqueID"), Saved("Workspace.xml", "Object", "P-102").Element("Link").Value);

            // Speed, the last value of P-101, is no input of its cost class.
            Assert.Contains("Speed", Assert.Single(Report.Cast<TreeNode>()).Nodes[0].Text);
            Assert.Contains("Speed", File.ReadAllText(LogFile));
        }

        [Fact]
        public void ImportWritesTheResultsIntoTheStoredPairAndANewObject()
        {
            LoadStoredPairAndNew(false, 1);
            Window.TransferMapped();

            XElement objStored = Saved("Workspace.xml", "Object", "P-101");
            Assert.Equal(new[] { "45000", "72000", "100", "15" }, new[] { "COST_Equipment", "COST_Installed", "FlowRate", "Power" }.Select(n => ValueOf(objStored, "Value", n)));
            XElement objNew = Saved("Workspace.xml", "Object", "P-201");
            Assert.Equal("Pump", (string)objNew.Attribute("Class"));
            Assert.Equal("1003", objNew.Element("Link").Value);
            Assert.Equal("7.5", ValueOf(objNew, "Value", "Power"));
            // This import reports nothing, unlike the export, which reports Speed.
            Assert.Empty(Report);
        }

        [Theory]
        [InlineData(2, "30000", null)]
        [InlineData(3, "30000", "7.5")]
        [InlineData(4, null, "7.5")]
        public void LoadOptionsChooseTheResultsWritten(int nLoadOption, string strCost, string strPower)
        {
            Load(false);
            Window.lstEquipmentSourceObjects.SelectedIndex = 1;
            Window.lstEquipmentTargetObjects.SelectedIndex = 0;
            Window.cmdMap_Click(null, null);
            // Option 2 writes the cost only and leaves Power unset (null). Option 3 writes both.
            // Option 4 writes Power but no cost. FlowRate is 80 under every option.
            CostMapper.g_nLoadOption = nLoadOption;
            Window.TransferMapped();

            XElement objZyqad = Saved("Workspace.xml", "Object", "P-102");
            Assert.Equal(new[] { strCost, strPower, "80" }, new[] { "COST_Equipment", "Power", "FlowRate" }.Select(n => ValueOf(objZyqad, "Value", n)));
        }

        [Fact]
        public void TheCostInputOptionChoosesBetweenInputAndResult()
        {
            Load(false);
            ToolObject objTool = Window.g_objToolObjects[1];

            CostMapper.g_nCostInputValuesOption = CostMapper.enumCostInputValues.DoNotOverWrite;
            // GetResults reads the option on each call. For the stored cost item, FlowRate comes
            // out 100 under DoNotOverWrite and 110 under OverWriteAll.
            Assert.Equal("100", objTool.GetResults(Window.g_objAbstractTool)["FlowRate"].Value);
            CostMapper.g_nCostInputValuesOption = CostMapper.enumCostInputValues.OverWriteAll;
            Assert.Equal("110", objTool.GetResults(Window.g_objAbstractTool)["FlowRate"].Value);
        }

        [Fact]
        public void AWriteToAMissingObjectIsReported()
        {
            // Only a connection is needed. OID 999 is not in Workspace.xml, so the write returns 0
            // and the message sits two levels under one report node.
            Window.cmdConnect_Click(null, null);
            int nOID = Window.g_objZyqadWorkgroup.WriteWorkspaceObject(999, new Dictionary<string, DataObject>(), "1001", "X-1", "CENTRIF PUMP", "Icarus", 1);

            Assert.Equal(0, nOID);
            TreeNode objNode = Assert.Single(Report.Cast<TreeNode>());
            Assert.Equal("Unknown object OID 999", objNode.Nodes[0].Nodes[0].Text);
        }

        [Fact]
        public void TheReportShowsEachWarningAndErrorOnceAndSkipsACleanCheck()
        {
            frmReport objReport = new frmReport();
            objReport.FormatXMLError("<Check><Graphic OID=\"5\" Name=\"P-1\" /></Check>", "", "Icarus", "5", "P-1", "Failed");
            Assert.False(objReport.HasErrors);

            // The first child is the where text, followed by each Graphic by name, with its
            // warnings and errors below it. The Diagram adds no child and the repeated error shows
            // once. The raw < inside Desc, which strict XML parsing rejects, still comes out as
            // text.
            objReport.FormatXMLError("<Check><Diagram Name=\"D-1\" /><Graphic OID=\"5\" Name=\"P-1\"><AZWarning Desc=\"a < b\" />" +
                                     "<AZError Desc=\"bad\" /><AZError Desc=\"bad\" /></Graphic></Check>", "lost", "Icarus", "5", "P-1", "Failed");
            TreeNode objNode = Assert.Single(objReport.tvwErrors.Nodes.Cast<TreeNode>());
            Assert.Equal(new[] { "lost", "P-1" }, Texts(objNode.Nodes));
            Assert.Equal(new[] { "a < b", "bad" }, Texts(objNode.Nodes[1].Nodes));
        }
    }
}
