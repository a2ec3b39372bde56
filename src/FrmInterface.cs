/*
 * Runs the whole mapping session from button handlers that share the form's collectors and
 * m_nCaseID. Connect runs first and fills the case lists. Load rebuilds the three collectors from
 * scratch, pairs workspace objects with cost items whose UniqueID equals the stored MappedName,
 * and fills the source and target lists according to the direction. Map, New and Remove edit the
 * list view rows and the two lists, using collector keys. Transfer validates those rows into the
 * mapped collector, writes the checked pairs and reloads. Closing the form disconnects the
 * database, and the tool too when it is connected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ABECostMapper
{
    /// <summary>
    /// The main window: connects the workspace, chooses the case and direction, loads and pairs
    /// the objects of both sides and transfers the checked pairs.
    /// </summary>
    public class FrmInterface : Form
    {
        /// <summary>
        /// Load casts the selected item of either case list to KeyValuePair&lt;int, string&gt; and
        /// uses its Key as the case ID, so whatever fills these lists must add items of that type.
        /// </summary>
        internal ListBox lstCases = new ListBox();
        internal ListBox lstMappingCases = new ListBox();
        /// <summary>
        /// The two radio buttons share the form as parent, so checking one clears the other. They
        /// choose both the direction and which case list Load reads. Export starts checked.
        /// </summary>
        internal RadioButton rdoExport = new RadioButton();
        internal RadioButton rdoImport = new RadioButton();
        /// <summary>
        /// Items are KeyValuePair&lt;int, string&gt; keyed by collector key. In Export the
        /// workspace objects fill the source list and the cost items the target list; in Import it
        /// is the reverse.
        /// </summary>
        internal ListBox lstEquipmentSourceObjects = new ListBox();
        internal ListBox lstEquipmentTargetObjects = new ListBox();
        /// <summary>
        /// Each row's Name is "sourceKey|targetKey", with an empty target for a new object, and its
        /// Text is "source --&gt; target". Remove parses both back, so these formats must stay in
        /// step with Map and New.
        /// </summary>
        internal ListView lvwEquipmentMapped = new ListView();
        private Label lblWorkspace = new Label();

        internal ZyqadWorkGroup g_objZyqadWorkgroup = new ZyqadWorkGroup();
        internal AbstractTool g_objAbstractTool;
        private ABECostMapper.Controls g_objControls = new ABECostMapper.Controls();
        /// <summary>
        /// Load replaces all three collectors with new instances, so a key shown in the lists or
        /// rows is valid only until the next Load.
        /// </summary>
        internal ZyqadObjectCollector g_objZyqadObjects = new ZyqadObjectCollector();
        internal ToolObjectCollector g_objToolObjects = new ToolObjectCollector();
        internal MappedObjectCollector g_objMappedObjects = new MappedObjectCollector();
        /// <summary>
        /// Set only by Load. Remove, Rename and Transfer use it, so they act on the case that was
        /// last loaded, not on the case currently selected.
        /// </summary>
        internal int m_nCaseID;

        public FrmInterface()
        {
            Text = "Costing Interface";
            ClientSize = new System.Drawing.Size(780, 470);

            AddButton("Connect", 10, 10, cmdConnect_Click);
            lblWorkspace.SetBounds(100, 15, 400, 20);
            rdoExport.Text = "Export";
            rdoExport.SetBounds(10, 45, 80, 20);
            rdoExport.Checked = true;
            lstCases.SetBounds(100, 45, 250, 60);
            rdoImport.Text = "Import";
            rdoImport.SetBounds(370, 45, 80, 20);
            lstMappingCases.SetBounds(460, 45, 250, 60);
            AddButton("New Case", 10, 115, cmdNewCase_Click);
            AddButton("Load", 100, 115, cmdLoad_Click);

            lstEquipmentSourceObjects.SetBounds(10, 150, 180, 270);
            lstEquipmentTargetObjects.SetBounds(200, 150, 180, 270);
            lvwEquipmentMapped.View = View.Details;
            lvwEquipmentMapped.HeaderStyle = ColumnHeaderStyle.None;
            lvwEquipmentMapped.Columns.Add("Mapped", 355);
            lvwEquipmentMapped.CheckBoxes = true;
            lvwEquipmentMapped.SetBounds(390, 150, 380, 270);

            AddButton("Map", 10, 430, cmdMap_Click);
            AddButton("New", 95, 430, cmdNew_Click);
            AddButton("Remove", 180, 430, cmdRemove_Click);
            AddButton("Rename", 265, 430, cmdRename_Click);
            AddButton("Transfer", 350, 430, cmdTransfer_Click);
            AddButton("Help", 610, 430, cmdHelp_Click);
            AddButton("Training", 695, 430, cmdTraining_Click);
            Controls.AddRange(new Control[] { lblWorkspace, rdoExport, lstCases, rdoImport, lstMappingCases,
                lstEquipmentSourceObjects, lstEquipmentTargetObjects, lvwEquipmentMapped });
            FormClosed += new FormClosedEventHandler(FrmInterface_FormClosed);

            // Settings and options are loaded before the tool object is built. The tool is only
            // created here; Load opens it the first time it runs.
            CostMapper.g_objSettings = Utilities.InitialiseSettings();
            CostMapper.LoadOptions();
            CostMapper.CostInputValuesOptions();
            g_objAbstractTool = new AbstractTool();
            g_objAbstractTool.SelectedTool("Icarus");
        }

        private void AddButton(string strText, int x, int y, EventHandler click)
        {
            Button cmd = new Button();
            cmd.Text = strText;
            cmd.SetBounds(x, y, 75, 25);
            cmd.Click += click;
            Controls.Add(cmd);
        }

        // Disabled while the logon runs.
        public void deactivate()
        {
            Enabled = false;
        }

        /// <summary>
        /// Counterpart of deactivate. A disabled form takes no input in any of its child controls
        /// until this runs.
        /// </summary>
        public void activate()
        {
            Enabled = true;
        }

        internal void cmdConnect_Click(object sender, EventArgs e)
        {
            string strName = "";
            // ConnectDb fills strName by reference. The case lists are refilled only when
            // ConnectDb succeeds, so a failed connect leaves any earlier lists in place.
            if (g_objZyqadWorkgroup.ConnectDb("", ref strName, (int)Handle.ToInt64(), this))
            {
                lblWorkspace.Text = "Workspace: " + strName;
                g_objZyqadWorkgroup.GetDbCases(lstCases, lstMappingCases);
            }
        }

        private void cmdNewCase_Click(object sender, EventArgs e)
        {
            FrmInput frmInput = new FrmInput(Text, "Enter the name of the new case", "");
            if (frmInput.ShowDialog(this) == DialogResult.OK)
            {
                string strCaseName = frmInput.DefaultValue.Trim();
                // A blank or whitespace-only name is ignored. After a case is created both case
                // lists are refilled so that it appears.
                if (strCaseName != "")
                {
                    g_objZyqadWorkgroup.CreateDbCase(ref strCaseName);
                    g_objZyqadWorkgroup.GetDbCases(lstCases, lstMappingCases);
                }
            }
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here
            // after DefaultValue has been read.
            frmInput.Dispose();
        }

        // Loads the chosen case for the chosen direction: cost items, workspace objects and the
        // stored pairs.
        internal void cmdLoad_Click(object sender, EventArgs e)
        {
            // The direction decides which list supplies the case: Export reads lstCases and Import
            // reads lstMappingCases.
            ListBox lstCase = rdoExport.Checked ? lstCases : lstMappingCases;
            if (lstCase.SelectedItem == null)
            {
                MessageBox.Show("Choose a case beside the direction first.", Text);
                return;
            }
            m_nCaseID = ((KeyValuePair<int, string>)lstCase.SelectedItem).Key;
            // Stored globally. TransferMapped reads the direction from here, not from the radio
            // buttons, so the direction used is the one from the last Load.
            CostMapper.g_nTransferDirection = rdoExport.Checked ? CostMapper.enumXferDirection.ExportFromZyqad : CostMapper.enumXferDirection.ImportToZyqad;

            // The tool is opened only on the first Load, and Init must return 1. The case ID and
            // direction are already updated when this check fails, while the collectors still hold
            // the previous load.
            if (!g_objAbstractTool.Connected && (g_objAbstractTool.Init(ref Utilities.g_Proyect, ref Utilities.g_ScenName) != 1))
            {
                MessageBox.Show("Cannot open " + Utilities.g_Proyect + " / " + Utilities.g_ScenName, Text);
                return;
            }

            // Fresh collectors and cleared lists ensure that nothing from an earlier case or
            // direction survives into this load.
            g_objZyqadObjects = new ZyqadObjectCollector();
            g_objToolObjects = new ToolObjectCollector();
            g_objMappedObjects = new MappedObjectCollector();
            lstEquipmentSourceObjects.Items.Clear();
            lstEquipmentTargetObjects.Items.Clear();
            lvwEquipmentMapped.Items.Clear();

            int nCount = g_objAbstractTool.Count;
            // The tool's items are indexed from 1 to Count inclusive.
            for (int i = 1; i <= nCount; i++)
            {
                g_objToolObjects.Create(g_objAbstractTool.Item(i), g_objAbstractTool.UniqueID(i), g_objAbstractTool.TagNumber(i),
                                        g_objAbstractTool.ClassName(i), g_objAbstractTool.ItemDescrip(i));
            }
            string strApplication = "Icarus";
            g_objZyqadWorkgroup.GetZyqadObjects(ref strApplication, m_nCaseID, g_objZyqadObjects);

            // Pairs come from the stored link. Each workspace object whose MappedName matches a
            // cost item's UniqueID gets a mapped entry with ACTION_MAPPED_EXISTING. Objects with
            // no match stay unpaired.
            for (int i = 1; i <= g_objZyqadObjects.Count; i++)
            {
                ZyqadObject objZyqad = g_objZyqadObjects[i];
                ToolObject objTool = g_objToolObjects.GetObjectByUniqueID(objZyqad.MappedName);
                if (objTool != null)
                {
                    g_objMappedObjects.Create(objZyqad.Key, objZyqad.DisplayName, objTool.Key, objTool.DisplayName, false,
                                              MappedObject.ACTION_MAPPED_EXISTING, g_objZyqadObjects, g_objToolObjects);
                }
            }
            g_objControls.AddToMappedListBox(g_objMappedObjects, lvwEquipmentMapped, g_objZyqadObjects, g_objToolObjects);

            // The mapped rows are filled the same way in both directions; only the lists that
            // receive the source and target objects swap.
            if (rdoExport.Checked)
            {
                g_objControls.LoadSourceTargetListboxZyqad(g_objZyqadObjects, lstEquipmentSourceObjects);
                g_objControls.LoadSourceTargetListboxTool(g_objToolObjects, lstEquipmentTargetObjects);
            }
            else
            {
                g_objControls.LoadSourceTargetListboxTool(g_objToolObjects, lstEquipmentSourceObjects);
                g_objControls.LoadSourceTargetListboxZyqad(g_objZyqadObjects, lstEquipmentTargetObjects);
            }
        }

        // Adds a checked row "source --> target" keyed "sourceKey|targetKey".
        internal void cmdMap_Click(object sender, EventArgs e)
        {
            // Does nothing unless one item is selected in each list.
            if ((lstEquipmentSourceObjects.SelectedItem == null) || (lstEquipmentTargetObjects.SelectedItem == null))
                return;

            KeyValuePair<int, string> source = (KeyValuePair<int, string>)lstEquipmentSourceObjects.SelectedItem;
            KeyValuePair<int, string> target = (KeyValuePair<int, string>)lstEquipmentTargetObjects.SelectedItem;
            // ListView's Add(key, text, imageKey) stores the key as the row's Name. For example,
            // source 3 "Pump A" and target 7 "P-100" give Name "3|7" and Text "Pump A --> P-100".
            lvwEquipmentMapped.Items.Add(source.Key + "|" + target.Key, source.Value + " --> " + target.Value, "").Checked = true;
            // Both objects leave their lists so that neither can be paired twice. The rows are
            // removed by SelectedIndex after the row has been added.
            g_objControls.RemoveFromListBoxHoriScroll(lstEquipmentSourceObjects, lstEquipmentSourceObjects.SelectedIndex);
            g_objControls.RemoveFromListBoxHoriScroll(lstEquipmentTargetObjects, lstEquipmentTargetObjects.SelectedIndex);
        }

        // Adds a checked row "source --> source (New)" keyed "sourceKey|": the target is created by
        // the transfer.
        internal void cmdNew_Click(object sender, EventArgs e)
        {
            if (lstEquipmentSourceObjects.SelectedItem == null)
                return;

            KeyValuePair<int, string> source = (KeyValuePair<int, string>)lstEquipmentSourceObjects.SelectedItem;
            // In Import the source is a cost item and its Key indexes g_objToolObjects. A new
            // workspace object is allowed only if HasZyqadClassView finds a class view for that
            // item's class. Export makes no such check here.
            if (rdoImport.Checked && !g_objZyqadWorkgroup.HasZyqadClassView("Icarus", g_objToolObjects[source.Key].ClassName, "W"))
            {
                MessageBox.Show("No workspace class is mapped to " + g_objToolObjects[source.Key].ClassName, Text);
                return;
            }
            // For source 3 "Pump A" this gives Name "3|" and Text "Pump A --> Pump A (New)".
            lvwEquipmentMapped.Items.Add(source.Key + "|", source.Value + " --> " + source.Value + " (New)", "").Checked = true;
            g_objControls.RemoveFromListBoxHoriScroll(lstEquipmentSourceObjects, lstEquipmentSourceObjects.SelectedIndex);
        }

        // Puts the focused row's objects back in their lists, drops their pair and clears the
        // stored link.
        internal void cmdRemove_Click(object sender, EventArgs e)
        {
            // Acts on the focused row, which need not be the checked or selected one.
            ListViewItem lstItem = lvwEquipmentMapped.FocusedItem;
            if (lstItem == null)
                return;

            string strSource = "", strTarget = "", strSourceKey = "", strTargetKey = "";
            bool bNewFlag = false;
            Utilities.MappedString(lstItem.Text, ref strSource, ref strTarget, ref bNewFlag);
            g_objControls.GetColKeysFromMappedListView(lstItem, ref strSourceKey, ref strTargetKey);
            lvwEquipmentMapped.Items.Remove(lstItem);
            Utilities.AddListBoxItem(lstEquipmentSourceObjects, strSource, Convert.ToInt32(strSourceKey));
            // A "(New)" row has an empty target key, and Convert.ToInt32 of an empty string would
            // throw, so only its source is returned to the list.
            if (!bNewFlag)
            {
                Utilities.AddListBoxItem(lstEquipmentTargetObjects, strTarget, Convert.ToInt32(strTargetKey));
            }
            g_objControls.RemoveFromObjectSet(g_objZyqadObjects, g_objToolObjects, lstEquipmentSourceObjects, g_objMappedObjects,
                                              g_objAbstractTool, m_nCaseID.ToString(), rdoExport.Checked);

            // The workspace object is the source in Export and the target in Import. An Import
            // "(New)" row therefore has an empty key here, and the stored-link cleanup is skipped.
            string strZyqadKey = rdoExport.Checked ? strSourceKey : strTargetKey;
            if (strZyqadKey != "")
            {
                ZyqadObject objZyqad = g_objZyqadObjects[Convert.ToInt32(strZyqadKey)];
                if (!string.IsNullOrEmpty(objZyqad.MappedName))
                {
                    // MapObject is called with an empty name and MappedName is emptied, so a later
                    // Load, which pairs by MappedName, no longer pairs this object.
                    g_objZyqadWorkgroup.MapObject("Icarus", objZyqad.ClassName, Int32.Parse(objZyqad.Frame), m_nCaseID, "");
                    objZyqad.MappedName = "";
                }
            }
        }

        private void cmdRename_Click(object sender, EventArgs e)
        {
            g_objControls.RenameObject(lvwEquipmentMapped, g_objZyqadObjects, g_objToolObjects, g_objZyqadWorkgroup, g_objAbstractTool,
                                       m_nCaseID, lstEquipmentSourceObjects, lstEquipmentTargetObjects);
        }

        private void cmdTransfer_Click(object sender, EventArgs e)
        {
            // Order matters: transfer, collect errors, show the report only when it has errors,
            // then reload. The reload reads the case and direction from the current selection and
            // radio buttons, so a changed selection loads a different case.
            TransferMapped();
            CostMapper.RunErrors();
            if (CostMapper.frmReportOBJ.HasErrors)
            {
                CostMapper.frmReportOBJ.ShowDialog(this);
            }
            cmdLoad_Click(sender, e);
        }

        // Transfers every checked pair in the chosen direction; a "(New)" row first gets its
        // target object.
        internal void TransferMapped()
        {
            // Collects the UniqueIDs of cost items whose data was written, so that Export can
            // evaluate them all in one Run call at the end.
            List<string> colUniqueIDs = new List<string>();
            bool bExport = CostMapper.g_nTransferDirection == CostMapper.enumXferDirection.ExportFromZyqad;

            // The report is cleared first so that it holds only this transfer's errors.
            CostMapper.frmReportOBJ.Clear();
            // This runs before the loop because the loop reads only g_objMappedObjects and its
            // Checked flags, never the list view rows.
            g_objControls.ValidateMappedObjectSet(lvwEquipmentMapped, g_objMappedObjects, g_objZyqadObjects, g_objToolObjects);

            foreach (KeyValuePair<string, MappedObject> kvp in g_objMappedObjects)
            {
                MappedObject objMapped = kvp.Value;
                if (!objMapped.Checked)
                    continue;

                ZyqadObject objZyqad;
                ToolObject objTool;
                if (bExport)
                {
                    objZyqad = g_objZyqadObjects[Convert.ToInt32(objMapped.ZyqadCollectionKey)];
                    // A new cost item takes the workspace object's DisplayName as its name and the
                    // first entry of its ApplicationClasses as its class.
                    if (objMapped.Action == MappedObject.ACTION_CREATE_ZYQAD_OBJECT_NOT_MAPPING)
                        objTool = g_objToolObjects.Create(objZyqad.DisplayName, "", objZyqad.DisplayName, objZyqad.ApplicationClasses[0], "", true);
                    else
                        objTool = g_objToolObjects[Convert.ToInt32(objMapped.ToolCollectionKey)];

                    List<string> colErrors = new List<string>();
                    // The UniqueID is queued only when SetData returns true, and links are updated
                    // only then. Errors are reported in either case, so a write that succeeds can
                    // still list rejected values.
                    if (objTool.SetData(objZyqad.ResultsFromDB(g_objZyqadWorkgroup, m_nCaseID), ref colErrors, g_objAbstractTool))
                    {
                        g_objControls.UpdateReferences(objZyqad, objTool, m_nCaseID, g_objZyqadWorkgroup);
                        colUniqueIDs.Add(objTool.UniqueID);
                    }
                    if (colErrors.Count > 0)
                    {
                        CostMapper.frmReportOBJ.FormatXMLError("", string.Join("; ", colErrors), "Icarus", objTool.UniqueID, objTool.Name, "Failed to transfer object data");
                    }
                }
                else
                {
                    objTool = g_objToolObjects[Convert.ToInt32(objMapped.ToolCollectionKey)];
                    if (objMapped.Action == MappedObject.ACTION_CREATE_ICARUS_OBJECT_NOT_MAPPING)
                        objZyqad = g_objZyqadObjects.Create(objTool.DisplayName, "", "");
                    else
                        objZyqad = g_objZyqadObjects[Convert.ToInt32(objMapped.ZyqadCollectionKey)];

                    Dictionary<string, ABEITSServer.DataVal> colToolResults = objTool.GetResults(g_objAbstractTool);
                    // A pair whose results are null is skipped with no report entry.
                    if (colToolResults == null)
                        continue;
                    Dictionary<string, DataObject> colResults = new Dictionary<string, DataObject>();
                    g_objZyqadWorkgroup.ConvertCollecton(colToolResults, colResults);
                    // The tool object is passed by reference, so SetResults may replace it.
                    objZyqad.SetResults(colResults, ref objTool, m_nCaseID, g_objZyqadWorkgroup, objZyqad.DisplayName);
                }
            }

            // Run is called once even when no write succeeded, in which case the array is empty.
            // Import never calls Run.
            if (bExport)
            {
                Array arrUniqueIDs = colUniqueIDs.ToArray();
                g_objAbstractTool.Run(ref arrUniqueIDs);
            }
        }

        private void cmdHelp_Click(object sender, EventArgs e)
        {
            modHelpPath.ZyqadHtmlHelp((int)Handle.ToInt64(), modHelpPath.GetHelpFilePath("ABECostMapper.chm"), modHelpPath.HH_DISPLAY_TOC, 0);
        }

        private void cmdTraining_Click(object sender, EventArgs e)
        {
            CostMapper.AESTrainingDoc(BelneLia.ABEVersionInfo.ProductName, BelneLia.ABEVersionInfo.DisplayVersionName);
        }

        private void FrmInterface_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The database is always disconnected, but the tool is disconnected only if Load
            // connected it.
            g_objZyqadWorkgroup.DisconnectDb();
            if (g_objAbstractTool.Connected)
            {
                g_objAbstractTool.DisconnectTool();
            }
        }
    }
}
