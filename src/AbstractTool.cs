using ABEITSServer;
using AZClientTools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ABECostMapper
{
    /// <summary>
    /// Wraps one cost reader and the set of registered cost tools. Construction reads the
    /// registered tools from settings, so the settings key must be loaded before an instance is
    /// created.
    /// </summary>
    public class AbstractTool
    {
        private IAZCostReader m_objReader;
        private ToolData m_objSelectedTool;
        private bool m_bIsOpen;
        private string m_SelectedTool;
        public AbstractTool()
        {
            Class_Initialize();
        }
        private void Class_Initialize()
        {
            // Rebuilt here so that the constructor always starts from an empty tool set.
            m_colTools = new Dictionary<string, ToolData>();
            m_objReader = new ITSReader();
            m_objSelectedTool = null;
            m_bIsOpen = false;
            // This must run after the dictionary is created, because it adds entries to it.
            GetRegisteredTools();
        }



        #region ABECostMapper.cls

        //  Property Get ToolCount
        public int ToolCount
        {
            get
            {
                return m_colTools.Count();
            }
        }
        //  Property Get ToolName      (returns current selected tool's name)
        public string ToolName
        {
            get
            {
                string ToolName;
                if (m_objSelectedTool == null)
                {
                    ToolName = "";
                }
                else
                {
                    ToolName = m_objSelectedTool.Name;
                }
                return ToolName;
            }
        }
        //  Property Let SelectedTool  (selects tool to evaluate: <tool name>.<scheme/server>)
        public string SelectedTool(string strSelectedTool)
        {
            // The indexer throws KeyNotFoundException for an unregistered name and leaves the
            // previous selection in place.
            m_objSelectedTool = m_colTools[strSelectedTool];
            m_SelectedTool = m_objSelectedTool.Name;
            return m_SelectedTool;
        }
        //  Property Get GetSelectedTool
        public string GetSelectedTool
        {
            get { return m_SelectedTool; }
        }
        //  Property Get InputName     
        public string InputName
        {
            get
            {
                // Throws NullReferenceException if no tool has been selected yet; ToolName is the
                // only getter that guards against this.
                return m_objSelectedTool.InputInterface;
            }
        }
        //  Property Get ResultsName   
        public string ResultName
        {
            get
            {
                return m_objSelectedTool.ResultsInterface;
            }
        }
        //  Property Get Connected
        public bool Connected
        {
            get
            {
                return m_bIsOpen;
            }
        }
        //  Property Get Count         (number of eligible objects)
        public int Count
        {
            get
            {
                int Count = 0;
                try
                {
                    // Any reader failure is shown to the user and reported as zero objects, so
                    // callers cannot tell "none" from "failed".
                    Count = m_objReader.Count();
                }
                catch (Exception ex)
                {
                    string strErrMessage = "Failed cost automation objects,Please check your costing installation";
                    Utilities.DisplayAppError(ex, "", strErrMessage);
                    Count = 0;
                }
                return Count;
            }
        }

        //  Property Get HasResults   
        public bool HasResults
        {
            get
            {
                return m_objReader.HasResults();
            }
        }

        //  Property Get RunAttatched 
        public bool RunAttached
        {
            get
            {
                // Always true; no reader state is consulted.
                return true;
            }
        }

        //  Function   ItemTool(vTool As Variant)   (returns the registered tool iaw vTool(which is the Tool reg string))
        public object ItemTool(string vTool)
        {
            // An unknown key returns null instead of throwing, unlike SelectedTool.
            ToolData ItemTool = null;
            try
            {
                ItemTool = m_colTools[vTool];
            }
            catch (Exception)
            {
            }
            return ItemTool;
        }

        //  Function   Init(byref ProjName as String, byref ScenName as String) (step saves a project and scenario for faster access)
        public int Init(ref string ProjName, ref string ScenName)
        {
            int InitReaderRtn = 0;
            Dictionary<string, string> colObjectDescriptions = new Dictionary<string, string>();

            // -2 marks "InitReader never returned". The catch relies on it to tell a failure
            // inside InitReader from a later failure.
            InitReaderRtn = -2;
            try
            {
                InitReaderRtn = m_objReader.InitReader(ProjName, ScenName);
                int count = m_objReader.Count();
                // This throws if no tool was selected; the catch then reports it and resets the
                // reader.
                string strName = m_objSelectedTool.Server;
                if (InitReaderRtn == 1)
                {

                    colObjectDescriptions = m_objReader.PopulateObjectDescriptions();
                    // The global descriptions are replaced only when the reader returns a
                    // non-empty set; otherwise the previous set stays.
                    if ((colObjectDescriptions != null) && colObjectDescriptions.Count() > 0)
                    {
                        CostMapper.g_colObjectDescriptions = colObjectDescriptions;
                    }
                    // Connected becomes true only when the reader returns 1. Any other code is
                    // passed back unchanged with the tool still closed.
                    m_bIsOpen = true;
                }
            }
            catch (Exception ex)
            {
                // A failure before InitReader returned, or after it returned -1 or 1, discards
                // the reader, so Init does not report an open tool that failed to load.
                if ((InitReaderRtn == -2) || (InitReaderRtn == -1) || (InitReaderRtn == 1))
                {

                    string sTmp = "Failed cost automation objects,Please check your costing installation";
                    Utilities.DisplayAppError(ex, "", sTmp);
                    m_objReader = null;
                    m_bIsOpen = false;
                    return -1;
                }

            }
            return InitReaderRtn;
        }
        //  Function   DisconnectTool()
        public void DisconnectTool()
        {
            // Throws if the reader was already discarded by a failed Init or an earlier
            // disconnect.
            m_objReader.Terminate();
            m_bIsOpen = false;
            m_objReader = null;
            m_SelectedTool = "";
        }
        //  Function   Item( iIndex As Long) As String
        public string Item(int i)
        {
            string ItemRet = "";
            if (m_objReader != null)
            {
                ItemRet = m_objReader.Item(i);
            }
            return ItemRet;
        }
        //  Function   UniqueID( iIndex As Long) As String   
        public string UniqueID(int i)
        {
            string UniqueIDRet = "";
            if (m_objReader != null)
            {
                UniqueIDRet = m_objReader.UniqueIdentifier(i);
            }
            else
            {
                UniqueIDRet = "";
            }
            return UniqueIDRet;
        }
        //  Function   TagNumber( iIndex As Long) As String
        public string TagNumber(int i)
        {
            string TagNumberRet = "";
            if (m_objReader != null)
            {
                TagNumberRet = m_objReader.TagNumber(i);
            }
            else
            {
                TagNumberRet = "";
            }
            return TagNumberRet;
        }
        //  Function   ItemDescrip( iIndex As Long) As String
        public string ItemDescrip(int i)
        {
            string ItemDescripRet = "";
            if (m_objReader != null)
            {
                ItemDescripRet = m_objReader.ItemDescrip(i);
            }
            else
            {
                ItemDescripRet = "";
            }
            return ItemDescripRet;
        }
        //  Function   ClassName( iIndex As Long) As String
        public string ClassName(int i)
        {
            string ClassNameRet = "";
            if (m_objReader != null)
            {
                ClassNameRet = m_objReader.ClassName(i);
            }
            else
            {
                ClassNameRet = "";
            }
            return ClassNameRet;
        }
        //  Function   Remove(byref Name As String ) As Boolean
        public bool RemoveObject(ref string strUniqueID)
        {
            return m_objReader.Remove(strUniqueID);
        }
        //  Function   Rename(Name As String, newName As String) As Boolean
        public bool RenameObject(ref string strUniqueID, ref string strNewName)
        {
            return m_objReader.Rename(strUniqueID, strNewName);
        }
        //  Function   Run(byref pColObjects As Variant) As Integer
        public int Run(ref Array colObjects)
        {
            return m_objReader.RunEvaluation(colObjects);
        }
        //  Function   Data ( strUniqueID as string, strName As String, strClass as String, bIsNew As Boolean,  pcolData() As String) As Boolean
        public bool Data(ref string strUniqueID, string strName, string strClass, bool bIsNew, ref string[] colData, List<string> attributeErrors)
        {
            bool Data = false;
            try
            {
                // A thrown error reads as false, the same result as the reader declining the
                // write.
                Data = m_objReader.Data(ref strUniqueID, strName, strClass, bIsNew, colData, attributeErrors);
            }
            catch (Exception ex)
            {
                Utilities.DisplayAppError(ex, "", "Unable to write cost results for " + strName);
            }
            return Data;
        }
        public Dictionary<string, DataVal> Results(string strUniqueID, string strName)
        {
            try
            {
                // The enum value (1 to 3) is passed as the reader's overwrite flag. For example,
                // OverWriteNull goes through as 2.
                short bOverWriteNulls = Convert.ToInt16(CostMapper.g_nCostInputValuesOption);
                return m_objReader.Results(strUniqueID, bOverWriteNulls);
            }
            catch (Exception ex)
            {
                Utilities.DisplayAppError(ex, "", "Unable to write cost results for " + strName);
                // Callers must handle null; it means the error was already shown.
                return null;
            }
        }
        #region private

        // Collections
        private Dictionary<string, ToolData> m_colTools = new Dictionary<string, ToolData>();

        /// <summary>
        /// Fills m_colTools. An "Icarus" entry is always added first; then one entry is added per
        /// cost program that has a non-empty Server setting.
        /// </summary>
        private void GetRegisteredTools()
        {
            // Purpose:  fills ToolData collection with registered tools

            string strSubKey;

            // Define local Variables
            string strName;
            string strToolData;

            ToolData objToolData;
            objToolData = new ToolData();


            //Specify the ART Tool 
            strSubKey = "Icaurs";
            objToolData.ResultsInterface = "Icaurs";
            // A second call would throw here on the duplicate "Icarus" key, so this runs once per
            // instance.
            m_colTools.Add("Icarus", objToolData);

            // Get the data for each tool
            foreach (object oRegisteredTools in CostMapper.g_objCostPrograms)
            {
                objToolData = new ToolData();

                // Get server name: each program reads its own subkey, the last part of its
                // ShortPath. Name and Server both come from its "Server" value.
                strSubKey = oRegisteredTools.ToString().Split('\\').Last();

                strName = CostMapper.g_objSettings.SubKey[strSubKey].Value["Server"];
                objToolData.Name = strName;
                strName = CostMapper.g_objSettings.SubKey[strSubKey].Value["Server"];
                objToolData.Server = strName;

                if (objToolData.Server != "")
                {
                    // Get the input interface
                    strToolData = CostMapper.g_objSettings.SubKey[strSubKey].Value["InputInterface"];

                    // An empty interface setting falls back to the tool name; the results
                    // interface below does the same.
                    if (strToolData == "")
                    { strToolData = objToolData.Name; }
                    objToolData.InputInterface = strToolData;

                    // Get the results interface
                    strToolData = CostMapper.g_objSettings.SubKey[strSubKey].Value["ResultsInterface"];

                    if (strToolData == "")
                    { strToolData = objToolData.Name; }
                    objToolData.ResultsInterface = strToolData;


                    objToolData.CanExpand = false;

                    // Adding under Name throws on a duplicate. More than one cost program with the
                    // same Server value would raise ArgumentException during construction.
                    m_colTools.Add(objToolData.Name, objToolData);

                }
            }
        }
        #endregion

        ~AbstractTool()
        {
            try
            {
                m_colTools = null;
                // Terminate is called only for an open reader. If it throws, the catch clears the
                // remaining references.
                if (m_bIsOpen && (m_objReader != null))
                {
                    m_objReader.Terminate();
                }
            }
    catch (Exception)
            {

                m_objReader = null;
                m_objSelectedTool = null;
                m_colTools = null;
                m_bIsOpen = false;

            }
        }

        #endregion
    }
}
