using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using AZCMappingSvcs;

namespace ABECostMapper
{
    internal class ZyqadObject
    {
        #region Variables declarations and properties

        private string m_strKey = "";

        public string Key
        {
            get
            {
                return m_strKey;
            }
            set
            {
                // The key can be set only once; a second assignment throws. The message names
                // ToolObject although this class is ZyqadObject.
                if (m_strKey == "")
                {
                    m_strKey = value;
                }
                else
                {
                    throw new System.ArgumentException("ToolObject: Key is already set!");
                }
            }
        }

        private string[] m_strApplicationClasses;
        public string[] ApplicationClasses
        {
            get { return m_strApplicationClasses; }
            set { m_strApplicationClasses = value; }
        }

        private string m_strFrame;
        public string Frame
        {
            get { return m_strFrame; }
            set { m_strFrame = value; }
        }

        private string m_strName;
        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        private string m_strDisplayName;
        public string DisplayName
        {
            get { return m_strDisplayName; }
            set { m_strDisplayName = value; }
        }

        private string m_strMappedName;
        public string MappedName
        {
            get { return m_strMappedName; }
            set { m_strMappedName = value; }
        }

        private string m_strClassName;
        public string ClassName
        {
            get { return m_strClassName; }
            set { m_strClassName = value; }
        }

        private MappedObject m_objMappedObject;
        public MappedObject MappedObject
        {
            get { return m_objMappedObject; }
            set { m_objMappedObject = value; }
        }

        #endregion


        #region destructor

        ~ZyqadObject()
        {      
            m_objMappedObject = null;    
        }

        #endregion

        #region ResultsFromDB, SetResults, WriteOptions, SelectResults, ResultsToWrite, IsCostVariable Methods

        /// <summary>
        /// Returns a dictionary with all names and values
        /// </summary>
        /// <param name="g_objZyqadWorkgroup"></param>
        /// <param name="caseID"></param>
        /// <returns></returns>
        public Dictionary<string, DataObject> ResultsFromDB(ZyqadWorkGroup g_objZyqadWorkgroup, int caseID)
        {
            Dictionary<string, DataObject> objColData = new Dictionary<string, DataObject>();
            try
            {
                // This reads the interface rows for this frame. A non-numeric or empty Frame makes
                // Parse throw, and the catch returns an empty dictionary.
                Array arrResults = g_objZyqadWorkgroup.ReadInterface(Int32.Parse(m_strFrame), caseID, "");

                // Dimension 1 indexes the rows; column 1 is the name, column 3 the value and
                // column 4 the units.
                int upperBound = arrResults.GetUpperBound(1);

                if (upperBound > 0)
                {

                    for (int i = arrResults.GetLowerBound(1); i <= upperBound; i++)
                    {
                        string pValue;
                        DataObject refNewDataObject;

                        //Check to see if the field is Null.  A Null field value is returned with a Null Variant type.
                        //Fields without a value are skipped.
                        object objValue = arrResults.GetValue(3,i);
                        pValue = "";
                        if(objValue != null) pValue = objValue.ToString();

                        // Rows whose value is null or empty are skipped, so they count as absent
                        // in the checks that follow.
                        if (pValue != "")
                        {
                            //Get new object being built in collection
                            string pName = (string)arrResults.GetValue(1, i);
                            string pUnits = (string)arrResults.GetValue(4, i);

                            refNewDataObject = new DataObject();
                            refNewDataObject.SetValues(pName, pValue, pUnits);

                            //Add the object to the collection
                            objColData.Add(pName, refNewDataObject);
                            refNewDataObject = null;
                        }

                    }//for

                    return objColData;

                }//if


            }

            catch (Exception)
            {
                //this means that the object in empty more than likely.
            }

            return objColData;
        } //ResultsFromDB ends



        /// <summary>
        /// Handles writing of the results. Calls other functions to write the results.
        /// </summary>
        /// <param name="colResults"></param>
        /// <param name="ToolObj"></param>
        /// <param name="nCaseID"></param>
        /// <param name="g_objZyqadWorkgroup"></param>
        /// <param name="DisplayName"></param>
        /// <returns></returns>
        public bool SetResults(Dictionary<string, DataObject> colResults, ref ToolObject ToolObj, int nCaseID, ZyqadWorkGroup g_objZyqadWorkgroup, string DisplayName)
        {
            int nOid;
            int nFrame;
            Dictionary<string, DataObject> colObjects = new Dictionary<string, DataObject>();
            bool l_bProceed = false;

            try
            {
                #region Call WriteOptions() To Handle Options.==========================================================================================
                //The m_strFrame is the ID of the Icarus Frame that the object will be mapped to.
                //If the ID is empty this means that it is a new object.

                colObjects = WriteOptions(ref colResults, ref ToolObj, g_objZyqadWorkgroup, nCaseID);

                // WriteOptions returns null only when the user cancels the prompt. l_bProceed is
                // true when writing should go ahead, and it is what this method returns.
                if (colObjects == null)
                {
                    l_bProceed = false;
                }
                else
                {
                    l_bProceed = true;
                }

                if (l_bProceed) //if not cancelled
                {
                    #region frm == -1 then set frm = fun WriteWorkspaceObject
                    //Convert the ID accordingly.
                    if (m_strFrame == "")
                    {
                        // A frame of -1 tells WriteWorkspaceObject to create a new object.
                        nFrame = -1;
                    }
                    else
                    {
                        nFrame = Int32.Parse(m_strFrame);
                    }

                    //This method handles the writing of the data to the Database.
                    nOid = g_objZyqadWorkgroup.WriteWorkspaceObject(nFrame, colObjects, ToolObj.UniqueID, DisplayName, ToolObj.ClassName, "Icarus", nCaseID);

                    // When a new object has been created, its returned id becomes this object's
                    // Frame, so later writes update it instead of creating another.
                    if ((nFrame == -1) && (nOid != 0))
                    {
                        m_strFrame = Convert.ToString(nOid);
                        ClassName = g_objZyqadWorkgroup.GetClassName(nOid);
                    }

                    #endregion
                }

                #endregion

            }

            catch (Exception)
            {
                //Logging error messages are managed by Import and Updated Icarus.
                l_bProceed = false;
            }

            colObjects = null;
            return l_bProceed;

        } //SetResults ends

        /// <summary>
        /// Chooses the results to write according to the load option.
        /// </summary>
        /// <param name="colToolResults"></param>
        /// <returns></returns>
        private Dictionary<string, DataObject> WriteOptions(ref Dictionary<string, DataObject> colToolResults, ref ToolObject ToolObj, ZyqadWorkGroup g_objZyqadWorkgroup, int caseID)
        {
            Dictionary<string, DataObject> colObjects = new Dictionary<string, DataObject>();

            //First find out if this is a new block, then just return all as true.
            if (m_strFrame == "" || CostMapper.g_nLoadOption <= 1)
            {
                colObjects = colToolResults;
            }
            //Load only Cost Variables
            else if (CostMapper.g_nLoadOption == 2)
            {
                colObjects = ResultsToWrite(ref colToolResults, g_objZyqadWorkgroup, caseID);
            }
            else if (CostMapper.g_nLoadOption == 3 || CostMapper.g_nLoadOption == 4)
            {
                // Options other than 1 to 4 fall through and return an empty dictionary, so
                // nothing is written while the write still goes ahead.
                colObjects = SelectResults(colToolResults, g_objZyqadWorkgroup, caseID);
            }

            return colObjects;

        } //WriteOptions ends

        /// <summary>
        /// Gets the user to select which values to overwrite/not overwrite or new values to enter
        /// </summary>
        /// <param name="colToolResults"></param>
        /// <param name="g_objZyqadWorkgroup"></param>
        /// <param name="caseID"></param>
        /// <returns></returns>
        private Dictionary<string, DataObject> SelectResults(Dictionary<string, DataObject> colToolResults, ZyqadWorkGroup g_objZyqadWorkgroup, int caseID)
        {
            Dictionary<string, DataObject> colObjects = new Dictionary<string, DataObject>();//used to send values for writing to DB
            List<PromptValues> colPrompt = new List<PromptValues>(); //just used to decide who to collect new values for.
            DataObject moveElement;

            colObjects = ResultsToWrite(ref colToolResults, g_objZyqadWorkgroup, caseID, colPrompt);

            if (colPrompt.Count > 0)
            {
                frmPromptValues frmPromptVal = new frmPromptValues();
                frmPromptVal.ContextTitle(ref m_strDisplayName);
                frmPromptVal.DisplayResults(ref colPrompt);

                frmPromptVal.ShowDialog();
                frmPromptVal.Dispose();

                // The user has to confirm and have something selected. Otherwise the whole write
                // is cancelled, including the values already queued in colObjects.
                if ((frmPromptVal.ReturnCode() == 1) && frmPromptVal.IsElementSelectedFlex)
                {
                    //Refresh colObjects to only contain the allowed variables
                    foreach (var i in colPrompt)
                    {
                        if (i.Checked)
                        {
                            // Checked names come from database rows; the lookup ignores case,
                            // as the one that found the database row did.
                            moveElement = Utilities.FindObjectIter(i.Name, colToolResults);
                            colObjects.Add(i.Name, moveElement);                           
                            moveElement = null;
                        }
                    }
                }
                else
                {
                    return null; //this is to stop the options being entered if the user has cancelled in the promptresults window.
                }

                frmPromptVal = null;

            } //if

            colPrompt = null;
            return colObjects;
        } //SelectResults ends

        /// <summary>
        /// Makes a list with the variables to Allow and Ignore
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, DataObject> ResultsToWrite(ref Dictionary<string, DataObject> colToolResults, ZyqadWorkGroup g_objZyqadWorkgroup, int caseID, List<PromptValues> colPrompt = null)
        {
            //collection of all the results from the DB so that we can choose if we over write existing values or insert new when setting
            Dictionary<string, DataObject> colDbResults = new Dictionary<string, DataObject>();
            Dictionary<string, DataObject> colObjects = new Dictionary<string, DataObject>();
            DataObject refDbResult ;

            colDbResults = ResultsFromDB(g_objZyqadWorkgroup, caseID);

            foreach (var i in colToolResults)
            {
                // The lookup ignores case, so a tool value matches an existing database value even
                // when the casing of the names differs.
                refDbResult = Utilities.FindObjectIter(i.Key, colDbResults);

                switch (CostMapper.g_nLoadOption)
                {
                    //cost variables only
                    case 2:
                        //if it is a cost_* variable overwrite
                        if (IsCostVariable(i.Key))
                        {
                            colObjects.Add(i.Key, i.Value);
                        }
                        //else it is CAPEX or OPEX and do nothing, ignore.                                            
                        break;

                    //This is for overwriting previous values and inserting new values.These are being returned as part of sub colPrompt and not colObjects.
                    case 3:
                        // For option 3, colPrompt must not be null. Values with no database entry
                        // are written directly, and existing ones go to the user prompt.
                        if (refDbResult == null)
                        {
                            colObjects.Add(i.Value.Name, i.Value);
                        }
                        else
                        {
                            colPrompt.Add(AddPromptValue(ref refDbResult, i.Value));
                        }
                        break;

                    //This is "replace but where no current value exist, insert new value"                       
                    case 4:
                        //For those that are not in the db write to colObjects
                        if ((refDbResult == null) && !IsCostVariable(i.Value.Name))
                        {
                            colObjects.Add(i.Value.Name, i.Value);
                        }
                        //else if they are in the db write to colPrompt as instructed above in case 3.
                        else if(!IsCostVariable(i.Value.Name))
                        {
                            colPrompt.Add(AddPromptValue(ref refDbResult, i.Value));
                        }
                        break;
                }
                refDbResult = null;
            }

            colDbResults = null; //clear object momery usage

            return colObjects;
        
        } //ResultsToWrite ends

        /// <summary>
        /// Check if the variable is COST_ or not
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        private bool IsCostVariable(string strName)
        {
            bool bCostVar = false;
            strName = strName.ToUpper();
            // Any name that contains COST anywhere counts, not only a COST_ prefix; for example,
            // "UNIT_COST" returns true.
            if (strName.IndexOf("COST", 0, StringComparison.OrdinalIgnoreCase) + 1 > 0)
            {
                bCostVar = true;
            }

            return bCostVar;

        } //IsCostVariable ends

        private PromptValues AddPromptValue(ref DataObject DObj, DataObject TObj)
        {
            PromptValues refValueToPrompt = new PromptValues();

            // The name comes from the database entry, which the selection step later uses as the
            // key into the tool results.
            refValueToPrompt.Name = DObj.Name;
            refValueToPrompt.DataBaseValue = DObj.Value;
            refValueToPrompt.DataBaseUnit = DObj.Units;
            refValueToPrompt.ToolValue = TObj.Value;
            refValueToPrompt.ToolUnit = TObj.Units;

            return refValueToPrompt;
        } //AddPromptValue ends

        #endregion
    } //Class ZyqadObject ends
}
