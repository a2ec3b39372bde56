/*
 * Shows the objects of two collectors, the Zyqad objects and the cost tool objects, in list boxes
 * while they are unmapped and in a list view once a MappedObjectCollector pairs them, and keeps
 * all three in step when mappings are rebuilt, refreshed or renamed. Each mapped list view item
 * has the text "left --> right" and a Name key "leftKey|rightKey". CostMapper.g_nTransferDirection
 * decides the order: the Zyqad side comes first on export and the tool side first on import.
 * ValidateMappedObjectSet rebuilds the mapping collector from the checked list view items.
 * RenameObject renames through the workgroup and through AbstractTool, then rewrites or drops the
 * item. The fields m_strDbName, m_strCostName and m_bNewFlag are filled by Utilities.MappedString
 * in those two public methods and read afterwards by ValidateMappedObject and the rename helpers,
 * so those helpers rely on being called after that parse.
 */
using ABECostMapper;
using AZClientTools;
using AZCMappingSvcs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ABECostMapper
{
    class Controls
    {
        #region frmMapZyqad.frm
        //==========================================================================
        // Declarations Section 
        //==========================================================================

        [DllImport("User32.dll", CharSet = CharSet.Ansi, EntryPoint = "SendMessageA")]
        private static extern int SendMessageByNum(int hWnd, int wMsg, int wParam, int lParam);

        /// <summary>
        /// Cost-side name from the last parsed list view item text; the rename helpers show it in
        /// their failure messages and use it as the display text when a cost object goes back into
        /// a list box.
        /// </summary>
        private string m_strCostName;
        /// <summary>
        /// Zyqad-side name from the last parsed item, whichever direction is set; RenameObject
        /// pre-fills its dialog with it and treats an unchanged entry as no rename.
        /// </summary>
        private string m_strDbName;
        /// <summary>
        /// Flag from the last parsed item marking a create-only entry; it is passed to
        /// MappedObjectCollector.Create and picks which side RenameObject renames.
        /// </summary>
        private bool m_bNewFlag;
        private ZyqadWorkGroup g_objZyqadWorkgroup = new ZyqadWorkGroup();

        #region"cmd buttons"
        //*********************** cmd buttons *********************************
        //*********************************************************************
        #endregion


        #region"Controls methods"

        //*********************** Controls methods *********************************
        //**************************************************************************
        private const int LB_SETHORIZONTALEXTENT = 404;

        // Clears the source listbox and then resets it.
        public static void ClearListBoxHoriScroll(ref ListBox lstBox)
        //*******************************************************
        {
            // Only the items are removed; the ref parameter itself is never reassigned.
            lstBox.Items.Clear();
        }
        //Loads the source listbox
        public void LoadSourceTargetListboxTool(ToolObjectCollector colObjects, ListBox lstBox)
        //*******************************************************
        {
            //Source or Target objects are whatever is not mapped.
            if (colObjects.Count > 0)
            {
                // Walks positions 1 through Count, passing each to the collector's indexer; an
                // empty collector adds nothing.
                for (short i = 1; i <= colObjects.Count; i++)
                {
                    ToolObject t = colObjects[i];
                    // Objects that already have a mapping stay out of the list box and appear only
                    // in the mapped list view.
                    if (t.MappedObject == null)
                    {
                        // The object's Key must parse as an integer; that number is the item's
                        // value, which RemoveFromObjectSet later reads back as a collector key.
                        Utilities.AddListBoxItem(lstBox, t.DisplayName, Convert.ToInt32(t.Key));
                    }
                }
            }
        }


        //**************************************************
        //Refreshes a listbox to non-mapped objects
        //**************************************************

        //Loads the source listbox
        public void LoadSourceTargetListboxZyqad(ZyqadObjectCollector colObjects, ListBox lstBox)
        //*******************************************************
        {
            //Source or Target objects are whatever is not mapped.
            if (colObjects.Count > 0)
            {
                for (short i = 1; i <= colObjects.Count; i++)
                {
                    ZyqadObject t = colObjects[i];
                    // Same rule as the tool list: only objects with no MappedObject are listed.
                    if (t.MappedObject == null)
                    {
                        Utilities.AddListBoxItem(lstBox, t.DisplayName, Convert.ToInt32(t.Key));
                    }
                }
            }
        }

        //**************************************************
        //Refreshes listviews with mapped objects
        //**************************************************

        //Adds all Equipment mapped objects to the listview lvwBoxMapped

        public void AddToMappedListBox(MappedObjectCollector objMappedObjects, ListView lvwBoxMapped, ZyqadObjectCollector g_objZyqadObjects, ToolObjectCollector g_objToolObjects)
        //*******************************************************
        {
            string mappedObjectName = "";
            short nAction;
            string strMapName;
            string strDbName;
            string strZyqadColKey;
            string strToolCollKey;
            string sEquipKey = "";

            // An empty mapping collector leaves the list view untouched.
            if (objMappedObjects.Count > 0)
            {

                foreach (KeyValuePair<string,MappedObject> kvp in objMappedObjects)
                {
                    MappedObject m = kvp.Value;
                    // The action decides both the text and the key; actions other than the three
                    // handled below add no item.
                    nAction = m.Action;
                    strZyqadColKey = m.ZyqadCollectionKey;
                    strToolCollKey = m.ToolCollectionKey;
                    // A key must parse as an integer and exist in its collector; the empty partner
                    // key of a create-only action gives an empty name.
                    strMapName = strZyqadColKey == "" ? "" : g_objZyqadObjects[Convert.ToInt32(strZyqadColKey)].DisplayName;
                    strDbName = strToolCollKey == "" ? "" : g_objToolObjects[Convert.ToInt32(strToolCollKey)].DisplayName;
                    // A mapped pair shows both names in transfer order. On export, Zyqad key "3"
                    // named "P-101" and tool key "8" named "PUMP1" give the text "P-101 --> PUMP1"
                    // and the key "3|8"; on import the same pair gives "PUMP1 --> P-101" and
                    // "8|3".
                    if (nAction == MappedObject.ACTION_MAPPED_EXISTING)
                    {
                        if (CostMapper.g_nTransferDirection == CostMapper.enumXferDirection.ExportFromZyqad)
                        {
                            mappedObjectName = strMapName + " --> " + strDbName;

                            sEquipKey = strZyqadColKey + "|" + strToolCollKey;

                        }
                        else if (CostMapper.g_nTransferDirection == CostMapper.enumXferDirection.ImportToZyqad)
                        {
                            mappedObjectName = strDbName + " --> " + strMapName;

                            sEquipKey = strToolCollKey + "|" + strZyqadColKey;
                        }
                        // ListView.Items.Add(key, text, imageKey) stores the key as the item's
                        // Name, which GetColKeysFromMappedListView and RefreshMappedEquipmentList
                        // read back.
                        lvwBoxMapped.Items.Add(sEquipKey, mappedObjectName, "");
                    }
                    else if (nAction == MappedObject.ACTION_CREATE_ICARUS_OBJECT_NOT_MAPPING)
                    {
                        // A create-only tool object shows its own name on both sides with " (New)"
                        // and a key ending in the bar, for example "8|", so its second key part is
                        // empty.
                        mappedObjectName = strDbName + " --> " + strDbName + " (New)";
                        sEquipKey = strToolCollKey + "|";
                        lvwBoxMapped.Items.Add(sEquipKey, mappedObjectName, "");

                    }
                    else if (nAction == MappedObject.ACTION_CREATE_ZYQAD_OBJECT_NOT_MAPPING)
                    {
                        // A create-only Zyqad object follows the same pattern, for example "P-101
                        // --> P-101 (New)" with the key "3|".
                        mappedObjectName = strMapName + " --> " + strMapName + " (New)";
                        sEquipKey = strZyqadColKey + "|";
                        lvwBoxMapped.Items.Add(sEquipKey, mappedObjectName, "");

                    }
                }

            }

        }

        //Refreshes the Equipment MappedEquipmentList listview. Mainly renames objects
        public void RefreshMappedEquipmentList(MappedObjectCollector colMappedObjects, ListView lvwMappedEquipment, ZyqadObjectCollector g_objZyqadObjects, ToolObjectCollector g_objToolObjects)
        //*******************************************************
        {
            // Dimensions
            string MappedText;
            string sLeftName = "";
            string sRightName = "";
            string sMapItem = "";
            bool bNewDBName = false;
            MappedObject m_oMappedObj;
            ZyqadObject oZyqad;
            ToolObject oTool;
            string strZyqadKey, strToolKey, strKey;
            string sEquipKey = "";

            //Find the objects that were just renamed and reset the text to reflect the new name.
            //Unlike the others this one changes two names associated with an object.
            foreach (ListViewItem lstItem in lvwMappedEquipment.Items)
            {
                // Only checked items are considered; unchecked ones keep their text and key.
                if (lstItem.Checked)
                {
                    MappedText = lstItem.Text;
                    strKey = lstItem.Name;
                    // Fills the left name, the right name and the new flag from the item's current
                    // text.
                    Utilities.MappedString(MappedText, ref sLeftName, ref sRightName, ref bNewDBName);

                    // Rename object only if new DB name (red in display)
                    if (bNewDBName)
                    {
                        m_oMappedObj = null;
                        try
                        {
                            // The item's Name is the collector key; an unknown key is swallowed
                            // here and leaves the mapping null, so the item is skipped.
                            m_oMappedObj = colMappedObjects[strKey];
                        }
                        catch (Exception)
                        {
                            // no error handling here
                        }

                        // Only pairs with ACTION_MAPPED_EXISTING are rewritten; create-only
                        // entries keep their " (New)" text.
                        if ((m_oMappedObj != null) && (m_oMappedObj.Action == MappedObject.ACTION_MAPPED_EXISTING))
                        {
                            // Rebuilds the text from the parsed names, dropping any " (New)"
                            // suffix.
                            sMapItem = sLeftName + " --> " + sRightName;
                            lstItem.Text = sMapItem;

                            //Reset the collection item
                            strZyqadKey = m_oMappedObj.ZyqadCollectionKey;
                            strToolKey = m_oMappedObj.ToolCollectionKey;
                            // The new key is ordered by direction exactly as AddToMappedListBox
                            // orders it, so both methods produce matching keys.
                            if (CostMapper.g_nTransferDirection == CostMapper.enumXferDirection.ExportFromZyqad)
                            {
                                sEquipKey = strZyqadKey + "|" + strToolKey;
                            }
                            else if (CostMapper.g_nTransferDirection == CostMapper.enumXferDirection.ImportToZyqad)
                            {
                                sEquipKey = strToolKey + "|" + strZyqadKey;
                            }

                            // They should not be the same and they should not lose their association!
                            colMappedObjects.Replace(strKey, sEquipKey);
                            // The item's Name must change along with the collector key, or the
                            // next lookup by Name would miss the mapping.
                            lstItem.Name = sEquipKey;

                            //Now reset the corresponding objects in the collection so 
                            //the next time the name is checked it will be correct.
                            oZyqad = g_objZyqadObjects[Convert.ToInt32(strZyqadKey)];
                            // Either partner may be absent from its collector; only the ones found
                            // are pointed back at the mapping.
                            if (oZyqad != null)
                            {
                                oZyqad.MappedObject = m_oMappedObj;
                            }

                            oTool = g_objToolObjects[Convert.ToInt32(strToolKey)];
                            if (oTool != null)
                            {
                                oTool.MappedObject = m_oMappedObj;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        // ======================================================
        // Adds the item at the end, or inserts it at the given index.
        public void AddToListboxHoriScroll(ListBox lstBox, string strListItem, int nIndex = 0)
        //*******************************************************

        {
            // An index of 0 means append, so this method cannot insert at the top of the list.
            if (nIndex == 0)
            {
                lstBox.Items.Add(strListItem);
            }
            else
            {
                lstBox.Items.Insert(nIndex, strListItem);
            }
        }

        //*******************************************************
        // Validates that the object will exist if mapping occurs
        //*******************************************************
        private void ValidateMappedObject(ZyqadObject objZyqadObject, ToolObject objToolObject, string strCostName,
                                      string strDbName, short nLoad, ZyqadObjectCollector g_objZyqadObjects,
                                      ToolObjectCollector g_objToolObjects, MappedObjectCollector g_objMappedObjects)
        {
            MappedObject objMapped;
            bool bCreateNew = false;

            // Only the Zyqad object's current mapping is used.
            objMapped = objZyqadObject.MappedObject;

            // An existing mapping is kept only if both names still match it; a change on either
            // side removes it and a new one is created below.
            if (objMapped != null) //items have existing mappings 
            {

                if (strDbName != objMapped.ItemName)
                {
                    g_objMappedObjects.RemoveItem(objMapped.Key, g_objZyqadObjects, g_objToolObjects);

                    bCreateNew = true;
                }

                else if (strCostName != objMapped.MapName)
                {
                    g_objMappedObjects.RemoveItem(objMapped.Key, g_objZyqadObjects, g_objToolObjects);

                    bCreateNew = true;
                }

                // A still-valid mapping is reused as-is, just checked and switched to ACTION_XFER.
                if (!bCreateNew) //previous mapping still valid  
                {
                    objMapped.Checked = true;
                    objMapped.Action = MappedObject.ACTION_XFER;

                }

            }
            else  //items do not have existing mappings 
            {
                bCreateNew = true;
            }

            if (bCreateNew) //create new mapped object 
            {
                // The new mapping takes nLoad as its action and m_bNewFlag from the last parsed
                // item; the tool object is used only for its key.
                objMapped = g_objMappedObjects.Create(objZyqadObject.Key, strDbName, objToolObject.Key,
                                strCostName, m_bNewFlag, nLoad, g_objZyqadObjects, g_objToolObjects);
                objMapped.Checked = true;
            }
        }

        // remove an item
        public void RemoveFromListBoxHoriScroll(System.Windows.Forms.ListBox lstBox, int nIndex)
        //*******************************************************

        {
            // Remove the item by index number.
            lstBox.Items.RemoveAt(nIndex);
        }
        //*******************************************************
        //Used to obtain the zyqad and cost collection keys from the mapped listview
        public void GetColKeysFromMappedListView(ListViewItem lstItem,
                    ref string strSourceColKey, ref string strTargetColKey)
        {
            // Splits the Name at the first bar: "12|7" gives "12" and "7", and "12|" gives "12"
            // and an empty second key. A Name without a bar makes Substring throw.
            string name = lstItem.Name;
            strSourceColKey = name.Substring(0, (name.IndexOf("|") + 1) - 1);
            strTargetColKey = name.Substring(name.Length - (name.Length - (name.IndexOf("|") + 1)));
        }
        /// <summary>
        /// Writes a null data set under the tool's results interface name for the object's
        /// workspace id in the given case.
        /// </summary>
        private void RemoveCostReference(ref ZyqadObject objZyqad, AbstractTool g_objAbstractTool, string nCaseID, ZyqadWorkGroup g_objZyqadWorkgroup)
        //*******************************************************
        {

            // Objects with no mapped name are left alone.
            if ((objZyqad.MappedName == "") || (objZyqad.MappedName == null))
                return;
            // Frame holds the workspace object id as text; a non-numeric value makes Parse throw.
            int OID = System.Int32.Parse(objZyqad.Frame);


            //Clear the results since the objects are being removed from Mapped
            Dictionary<string, DataObject> Data = null;

            string sResults = g_objAbstractTool.ResultName;
            //Clear results for all cases
            g_objZyqadWorkgroup.WriteWorkspaceObject(OID, Data, "", "", "", sResults,
                                            Convert.ToInt32(nCaseID));
        }

        //Both forms use this subroutine
        //strCollKeys the array of keys to remove..the reference to the mapped objects is a key and value
        // of the collection item.
        public void RemoveFromObjectSet(ZyqadObjectCollector g_objZyqadObjects, ToolObjectCollector g_objToolObjects,
                                        ListBox lstBox, MappedObjectCollector g_objMappedObjects,
                                        AbstractTool g_objAbstractTool, string ncaseid, bool bUpdate = false)
        //*******************************************************
        {
            int ub, i_cnt;
            string keys;
            ZyqadObject objZyqad = null;
            ToolObject objTool = null;
            MappedObject objMapped = null;
            // The count is read once; the loop only reads items, so the list box does not change
            // size while it runs.
            ub = lstBox.Items.Count;
            for (i_cnt = 0; i_cnt < ub; i_cnt++)
            {
                // Each item must be a KeyValuePair<int, string>, as written by the loading
                // methods, or the cast throws; its integer Key is the collector key.
                keys = Convert.ToString(((KeyValuePair<int, string>)lstBox.Items[i_cnt]).Key);

                // bUpdate selects which collector the keys refer to: Zyqad objects when true, tool
                // objects otherwise. Either way the object's mapping is removed from the mapping
                // collector.
                if (bUpdate)
                {
                    //  Zyqad objects are in the update in list
                    //  Store Zyqad objects and remove occurrences from the mapped collection
                    objZyqad = g_objZyqadObjects[Convert.ToInt32(keys)];
                    if (objZyqad.MappedObject != null)
                    {
                        objMapped = objZyqad.MappedObject;
                        g_objMappedObjects.RemoveItem(objMapped.Key, g_objZyqadObjects, g_objToolObjects);

                    }
                }
                else
                {
                    objTool = g_objToolObjects[Convert.ToInt32(keys)];
                    if (objTool.MappedObject != null)
                    {
                        objMapped = objTool.MappedObject;
                        g_objMappedObjects.RemoveItem(objMapped.Key, g_objZyqadObjects, g_objToolObjects);


                    }
                }
            }
        }
        // *******************************************************
        // Make sure that the objects in the mapped listview will exist in the correct alias 
        public void ValidateMappedObjectSet(ListView lvwMapped, MappedObjectCollector g_objMappedObjects,
                                            ZyqadObjectCollector g_objZyqadObjects, ToolObjectCollector g_objToolObjects)
        //*******************************************************
        {
            short nLoad;
            ZyqadObject objZyqad;
            ToolObject objTool;
            string sListItemText;
            string sZyqadColKey = "";
            string sToolColKey = "";

            // Keys are gathered first and removed in a second pass, so the collector is not
            // changed while it is being enumerated.
            List<string> invalidKeys = new List<string>();
            // Remove invalid mappings before validating the new mappings.
            foreach (KeyValuePair<string, MappedObject> m_oMappedObj in g_objMappedObjects)
            {
                // Create-only mappings are always dropped; any that are still wanted come back
                // from the checked list items below.
                if (m_oMappedObj.Value.Action == MappedObject.ACTION_CREATE_ICARUS_OBJECT_NOT_MAPPING || m_oMappedObj.Value.Action == MappedObject.ACTION_CREATE_ZYQAD_OBJECT_NOT_MAPPING)
                {
                    invalidKeys.Add(m_oMappedObj.Key);
                }
            }
            foreach (string key in invalidKeys)
            {
                g_objMappedObjects.RemoveItem(key, g_objZyqadObjects, g_objToolObjects);
                
            }
            foreach (ListViewItem lstItem in lvwMapped.Items)
            {
                // Only checked items produce mappings; unchecked ones stay removed.
                if (lstItem.Checked)
                {
                    sListItemText = lstItem.Text;
                    // The create action defaults to a tool-side object and becomes a Zyqad-side
                    // object on export.
                    nLoad = MappedObject.ACTION_CREATE_ICARUS_OBJECT_NOT_MAPPING;

                    if (CostMapper.g_nTransferDirection == CostMapper.enumXferDirection.ExportFromZyqad)
                    {
                        nLoad = MappedObject.ACTION_CREATE_ZYQAD_OBJECT_NOT_MAPPING;
                        // On export the text reads "Zyqad name --> cost name" and the key
                        // "zyqadKey|toolKey".
                        Utilities.MappedString(sListItemText, ref m_strDbName,
                                              ref m_strCostName, ref m_bNewFlag);
                        GetColKeysFromMappedListView(lstItem, ref sZyqadColKey, ref sToolColKey);

                    }
                    else if (CostMapper.g_nTransferDirection == CostMapper.enumXferDirection.ImportToZyqad)
                    {
                        // On import both the text and the key are reversed, so the same fields
                        // still receive the Zyqad and cost values.
                        Utilities.MappedString(sListItemText, ref m_strCostName,
                                              ref m_strDbName, ref m_bNewFlag);
                        GetColKeysFromMappedListView(lstItem, ref sToolColKey, ref sZyqadColKey);

                    }

                    //************************
                    // Stuff Icarus Objects 
                    //************************
                    if (m_bNewFlag)
                    {
                        // A new entry is created without checks; its missing partner key is the
                        // empty part after the bar.
                        MappedObject oMappedObject;
                        // New object -- do not validate
                        oMappedObject = g_objMappedObjects.Create(sZyqadColKey, m_strDbName, sToolColKey,
                                            m_strCostName, m_bNewFlag, nLoad, g_objZyqadObjects, g_objToolObjects);
                        oMappedObject.Checked = true;
                    }
                    else
                    {
                        //validate mapped objects
                        objTool = g_objToolObjects[Convert.ToInt32(sToolColKey)];
                        // Both keys must parse as integers here, since a non-new item always has
                        // both parts.
                        objZyqad = g_objZyqadObjects[Convert.ToInt32(sZyqadColKey)];
                        // If either partner has left its collector, no mapping is rebuilt for this
                        // item.
                        if ((objTool != null) && (objZyqad != null))
                        {
                            // A mapping rebuilt here carries the plain mapped action.
                            ValidateMappedObject(objZyqad, objTool, m_strCostName, m_strDbName, MappedObject.ACTION_MAPPED_EXISTING, g_objZyqadObjects, g_objToolObjects, g_objMappedObjects);
                        }
                    }
                }
            }
        }

        //*******************************************************
        //Renames the materials, equipment, flowsheets, streams 
        //*******************************************************
        public void RenameObject(ListView lvwEquipmentMapped, ZyqadObjectCollector g_objZyqadObjects, ToolObjectCollector g_objToolObjects, ZyqadWorkGroup g_objZyqadWorkgroup, AbstractTool g_objAbstractTool, int nCaseID, ListBox lstEquipmentSourceObjects, ListBox lstEquipmentTargetObjects)
        {
            string tag;
            string sZyqadColKey = "";
            string sToolColKey = "";
            string sMapped;
            ListViewItem lstItem;
            bool bRenameOK = false;
            string sNewName = "";


            // Acts on the focused item only, and does nothing when no item has focus.
            lstItem = lvwEquipmentMapped.FocusedItem;

            if (lstItem == null)
                return;

            tag = lstItem.Text;
            // Parses names and keys the same way as ValidateMappedObjectSet, so m_strDbName is
            // always the Zyqad-side name.
            if (CostMapper.g_nTransferDirection == CostMapper.enumXferDirection.ExportFromZyqad)
            {
                Utilities.MappedString(tag, ref m_strDbName, ref m_strCostName, ref m_bNewFlag);
                GetColKeysFromMappedListView(lstItem, ref sZyqadColKey, ref sToolColKey);

            }
            else if (CostMapper.g_nTransferDirection == CostMapper.enumXferDirection.ImportToZyqad)
            {
                Utilities.MappedString(tag, ref m_strCostName, ref m_strDbName, ref m_bNewFlag);
                GetColKeysFromMappedListView(lstItem, ref sToolColKey, ref sZyqadColKey);

            }

            string strCaption = "Costing Interface";
            string strMessage = "Enter a new name?";

            string defaultValue = m_strDbName;
            FrmInput frmInput = new FrmInput(strCaption, strMessage, defaultValue);
            DialogResult result = frmInput.ShowDialog();
            if (result == DialogResult.OK)
            {
                
                // The trimmed text is read only after OK; a cancelled dialog leaves the name
                // empty.
                sNewName = frmInput.DefaultValue.Trim();
            }
            frmInput.Dispose();

            // An empty entry or the unchanged Zyqad name ends the rename with no calls made.
            if ((sNewName == "") || (sNewName == m_strDbName))
                return;

            // A create-only entry exists on one side only. On export just the Zyqad object is
            // renamed, and on import just the cost object.
            if (m_bNewFlag)
            {
                if (CostMapper.g_nTransferDirection == CostMapper.enumXferDirection.ExportFromZyqad)
                {
                    bRenameOK = RenameZyqadObject(ref sZyqadColKey, ref sNewName, ref lstItem, g_objZyqadObjects, g_objZyqadWorkgroup, "Icarus", nCaseID, lstEquipmentSourceObjects, lstEquipmentTargetObjects);

                }
                else if (CostMapper.g_nTransferDirection == CostMapper.enumXferDirection.ImportToZyqad)
                {
                    bRenameOK = RenameCostObject(ref sToolColKey, ref sNewName, ref lstItem, g_objAbstractTool, g_objToolObjects, lstEquipmentSourceObjects, lstEquipmentTargetObjects);

                }
            }
            else
            {
                // A mapped pair is renamed on the Zyqad side first, and the cost object is renamed
                // only if that succeeds.
                bRenameOK = RenameZyqadObject(ref sZyqadColKey, ref sNewName, ref lstItem, g_objZyqadObjects, g_objZyqadWorkgroup, "Icarus", nCaseID, lstEquipmentSourceObjects, lstEquipmentTargetObjects);

                if (bRenameOK)
                {
                    bRenameOK = RenameCostObject(ref sToolColKey, ref sNewName, ref lstItem, g_objAbstractTool, g_objToolObjects, lstEquipmentSourceObjects, lstEquipmentTargetObjects);

                }
            }

            if (bRenameOK)
            {
                if (m_bNewFlag)
                {
                    sMapped = " (New)";
                }
                else
                {
                    sMapped = "";
                }

                // Both sides now share the new name. The key is unchanged, since renaming does not
                // alter collector keys.
                tag = sNewName + " --> " + sNewName + sMapped;

                lstItem.Text = tag;
            }
            else
            {
                // On failure the item leaves the list view; the rename helpers have already put
                // the surviving partner back into a list box.
                lvwEquipmentMapped.Items.RemoveAt(lstItem.Index);
            }
        }

        //*******************************************************
        private bool RenameZyqadObject(ref string strZyqadColKey, ref string strNewName, ref ListViewItem lstItem, ZyqadObjectCollector g_objZyqadObjects, ZyqadWorkGroup g_objZyqadWorkgroup, string sapplication, int nCaseID, ListBox lstEquipmentSourceObjects, ListBox lstEquipmentTargetObjects)
        //*******************************************************
        {
            ZyqadObject oZyqadObj;
            string equipOid;
            int nOID;
            string strCostColKey = "";
            string strZyqadColKey2 = "";

            bool RenameZyqadObjectRet = false;

            //Rename the objects, if successful rename the corresponding object from the collection
            oZyqadObj = g_objZyqadObjects[Convert.ToInt32(strZyqadColKey)];

            // Frame must hold the workspace id; an empty Frame leaves -1 and throws
            // ArgumentException. Both this exception and a Parse failure come before the try, so
            // they reach the caller.
            equipOid = oZyqadObj.Frame;
            nOID = -1;
            if (equipOid != "")
            {
                nOID = Int32.Parse(equipOid);
            }
            if (nOID == -1)
            {
                throw new ArgumentException("cannot proceed with OID");
            }

            try
            {
                // Callers pass "Icarus" as the application. True means the workspace object was
                // renamed, so the collector copy takes the new name for lookups and display.
                if (g_objZyqadWorkgroup.RenameObject(sapplication, "", nOID, nCaseID, strNewName))
                {
                    oZyqadObj.Name = strNewName;
                    oZyqadObj.DisplayName = strNewName;

                    RenameZyqadObjectRet = true;


                }
                else//Object no long exists
                {
                    //Put the name back to it's original one in both listboxes
                    MessageBox.Show(m_strDbName + " no longer exists in the database", "Rename ABE Object", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    g_objZyqadObjects.Remove(strZyqadColKey);

                    // The first key part is the Zyqad key on export and the tool key on import.
                    GetColKeysFromMappedListView(lstItem, ref strZyqadColKey2, ref strCostColKey);

                    // On export the cost partner, if the key names one, goes back into the target
                    // list box as unmapped.
                    if (CostMapper.g_nTransferDirection == CostMapper.enumXferDirection.ExportFromZyqad && strCostColKey != "")
                    {
                        Utilities.AddListBoxItem(lstEquipmentTargetObjects, m_strCostName, System.Convert.ToInt32(strCostColKey));
                    }
                    else if (CostMapper.g_nTransferDirection == CostMapper.enumXferDirection.ImportToZyqad)
                    {
                        // On import the first key part is the tool key, so the cost object goes
                        // back into the source list box.
                        Utilities.AddListBoxItem(lstEquipmentSourceObjects, m_strCostName, System.Convert.ToInt32(strZyqadColKey2));
                    }

                    RenameZyqadObjectRet = false;

                }
            }
            catch (Exception)
            {
                RenameZyqadObjectRet = false;

                MessageBox.Show("Error Renaming ABE Object", "RenameZyqadObject, Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            return RenameZyqadObjectRet;
        }

        private bool RenameCostObject(ref string strCostColKey, ref string strNewName, ref ListViewItem lstItem, AbstractTool g_objAbstractTool, ToolObjectCollector g_objToolObjects, ListBox lstEquipmentSourceObjects, ListBox lstEquipmentTargetObjects)
        //*******************************************************
        {
            ToolObject oToolObj;
            string strZyqadColKey = "";
            string strCostColKey2 = "";
            bool RenameCostObjectRet = false;
            string strUniqueID = "";

            oToolObj = g_objToolObjects[Convert.ToInt32(strCostColKey)];
            // The cost tool renames by unique id, not by collector key; AbstractTool.RenameObject
            // passes the id to its reader.
            strUniqueID = oToolObj.UniqueID;

            if (g_objAbstractTool.RenameObject(ref strUniqueID, ref strNewName))
            {
                oToolObj.Name = strNewName;
                oToolObj.DisplayName = strNewName;
                RenameCostObjectRet = true;
            }
            else//cost object no long exists
            {
                //Put the name back to it's original one in both listboxes
                g_objToolObjects.Remove(strCostColKey);

                // m_strCostName still holds the old cost name here.
                MessageBox.Show(m_strCostName + " no longer exists in costing database", "Rename Cost Object", MessageBoxButtons.OK, MessageBoxIcon.Error);

                GetColKeysFromMappedListView(lstItem, ref strZyqadColKey, ref strCostColKey2);

                // On export the first key part is the Zyqad key, so the Zyqad object returns to
                // the source list box under its Zyqad name.
                if (CostMapper.g_nTransferDirection == CostMapper.enumXferDirection.ExportFromZyqad)
                {
                    Utilities.AddListBoxItem(lstEquipmentSourceObjects, m_strDbName, System.Convert.ToInt32(strZyqadColKey));

                }
                else if (CostMapper.g_nTransferDirection == CostMapper.enumXferDirection.ImportToZyqad && strCostColKey2 != "")
                {
                    Utilities.AddListBoxItem(lstEquipmentTargetObjects, m_strDbName, System.Convert.ToInt32(strCostColKey2));
                }
                RenameCostObjectRet = false;
            }
            return RenameCostObjectRet;
        }
        #endregion

        //====================================================
        //**************************************************
        // Tools - Common Button Based Interface
        //**************************************************
        //====================================================
        public void UpdateReferences(ZyqadObject objZyqad, ToolObject objTool, int nCaseID, ZyqadWorkGroup g_objZyqadWorkgroup)
        {
            //Place the results 
            string strName = objZyqad.DisplayName;

            // write zyyqad to cost
            Dictionary<string, DataObject> colOPMData = new Dictionary<string, DataObject>();
            // Passes SetResults a new, empty dictionary, the tool object by reference, the case,
            // the workgroup and the Zyqad display name.
            objZyqad.SetResults(colOPMData, ref objTool, nCaseID, g_objZyqadWorkgroup, strName);


        }
        //**************************************************
    }
}
