using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace ABECostMapper.Tests
{
    /// <summary>
    /// Gives each test fresh copies of the sample data beside the stand-ins, a TEMP folder of its
    /// own and a main window made as the program makes it.
    /// </summary>
    public abstract class SampleData
    {
        protected readonly string DataFolder = Path.GetDirectoryName(typeof(AZClientTools.KeyClass).Assembly.Location);
        protected readonly string LogFile;
        internal readonly FrmInterface Window;

        protected SampleData()
        {
            string top = DataFolder;
            while (!File.Exists(Path.Combine(top, "stubs", "Stubs.csproj")))
            {
                top = Path.GetDirectoryName(top);
            }
            foreach (string name in new[] { "Settings.xml", "Workspace.xml", "CostProjects.xml" })
            {
                File.Copy(Path.Combine(top, "stubs", name), Path.Combine(DataFolder, name), true);
            }
            string temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(temp);
            Environment.SetEnvironmentVariable("TEMP", temp);
            LogFile = temp + "\\cost-az.log";
            Utilities.g_Proyect = "Sample Projects";
            Utilities.g_ScenName = "Gas Plant";
            CostMapper.frmReportOBJ.Clear();
            Window = new FrmInterface();
        }

        // Connects, chooses the direction and the case and loads it, as the user does.
        protected void Load(bool bExport)
        {
            Window.cmdConnect_Click(null, null);
            (bExport ? Window.rdoExport : Window.rdoImport).Checked = true;
            (bExport ? Window.lstCases : Window.lstMappingCases).SelectedIndex = 0;
            Window.cmdLoad_Click(null, null);
        }

        protected static string[] Names(ListBox lstBox)
        {
            return lstBox.Items.Cast<KeyValuePair<int, string>>().Select(i => i.Value).ToArray();
        }

        protected static string[] Texts(System.Collections.IEnumerable nodes)
        {
            return nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }

        // The sample data's element of that kind and name, as saved by the stand-ins.
        protected XElement Saved(string file, string element, string name)
        {
            return XDocument.Load(Path.Combine(DataFolder, file)).Descendants(element).Single(e => (string)e.Attribute("Name") == name);
        }

        // The text of the child element of that name (in case 1 for a workspace value), or null.
        protected static string ValueOf(XElement owner, string element, string name)
        {
            return owner.Elements(element).Where(e => (string)e.Attribute("Name") == name && (string)e.Attribute("Case") != "2")
                        .Select(e => e.Value).SingleOrDefault();
        }
    }
}
