/*
 * Wraps one workspace connection and the mapping and generic service objects that act on it. The
 * connection is made by ConnectDb, which builds fresh workspace and mapping objects and logs on.
 * After that, the other methods pass the shared objWorkSpace into each service call to list cases,
 * create cases, collect mappable objects with their application classes and mapped names, read and
 * write object views, rename or map objects and run rules. Many methods check Connected first or
 * trap service exceptions and report them through Utilities.DisplayAppError or
 * frmReportOBJ.FormatXMLError. DisconnectDb, or the finalizer, closes the workspace and drops the
 * references.
 */
using System;
using System.Collections.Generic;
using AZClientTools;
using AZCMappingSvcs;
using AZCGenericSvcs;
using ABEITSServer;
using System.Linq;
using static ABECostMapper.CostMapper;

namespace ABECostMapper
{
    /// <summary>
    /// Holds one workspace session; the service objects only produce results once objWorkSpace
    /// reports AZCONNECTED.
    /// </summary>
    class ZyqadWorkGroup
    {
        /* Generic Service Declarations */
        private Globals objGlobals = new Globals();
        /// <summary>
        /// Shared by every service call; ConnectDb replaces it, while DisconnectDb and failed
        /// connects set it to null, after which Connected reports false.
        /// </summary>
        private AZWorkspace objWorkSpace = new AZWorkspace();
        private AZCMappingSvcs.Main objMappingService = new AZCMappingSvcs.Main();
        private AZCGenericSvcs.Main objGenericService = new AZCGenericSvcs.Main();

        /// <summary>
        /// GetZyqadObjects takes its own collector parameter with the same name, which hides this
        /// field inside that method.
        /// </summary>
        private ZyqadObjectCollector g_objZyqadObjects = new ZyqadObjectCollector();

        public string[] GetApplicationClasses(string strApplication, string strZyqadClass)
        {
            // Gets the application class name that can be used to map to MDL classes

            string strMode, vErrors;

            System.Array objAppClasses = null;
            vErrors = "";
            strMode = "R";

            int upperBound = 0;
            int mappedObjectLRows = 0;
            string[] tempGetApplicationClasses = new string[] { };

            try
            {
                try
                {
                    // A failure here is reported but not rethrown, which leaves objAppClasses null
                    // for the next block to handle.
                    objAppClasses = objMappingService.ApplicationClasses(objWorkSpace, strApplication, "Costing", strMode, strZyqadClass, vErrors);
                }
                catch (Exception e)
                {
                    Utilities.DisplayAppError(e, e.Message, "GetApplicationClasse_obtein");
                }

                upperBound = 0;
                try
                {
                    // A null result throws here; the exception is swallowed and upperBound stays
                    // 0, so the method returns an empty array.
                    upperBound = objAppClasses.GetUpperBound(0);
                }
                catch (Exception e)
                {
                    //when no array was returned.
                }
                // For a one-based array from the service, the upper bound equals the element
                // count. For example, bounds 1..3 give upperBound 3 and a three-slot result.
                tempGetApplicationClasses = new string[upperBound];

                if (upperBound > 0)
                {
                    for (mappedObjectLRows = objAppClasses.GetLowerBound(0); mappedObjectLRows <= objAppClasses.GetUpperBound(0); mappedObjectLRows++)
                    {
                        // Shifts the one-based source index down by one: source element 1 lands in
                        // slot 0 and element 3 in slot 2.
                        tempGetApplicationClasses[mappedObjectLRows - 1] = objAppClasses.GetValue(mappedObjectLRows).ToString();
                    }
                }

            }
            catch (Exception e)
            {
                string strError = "ZyqadWorkGroup.GetApplicationClasses -Unable to retrieve ApplicationClasses";
                Utilities.DisplayAppError(e, strError, "GetApplicationClasse");
            }

            return tempGetApplicationClasses;
        }

        /// <summary>
        /// Runs on the garbage collector's finalizer thread and closes the workspace if it is still
        /// connected before dropping the service references.
        /// </summary>
        ~ZyqadWorkGroup()
        {
            if (Connected)
            {
                DisconnectDb();
            }

            objWorkSpace = null;
            objMappingService = null;
            objGenericService = null;
        }

        /// <summary>
        /// Returns without touching either list when not connected.
        /// </summary>
        public void GetDbCases(System.Windows.Forms.ListBox objCaseList, System.Windows.Forms.ListBox objMappingList)
        {
            //Gets the Cases in the current datatbase

            string strName;
            int nCaseID;

            int nExt = 0;
            if (Connected == false) return;
            // The result is two-dimensional: row 1 holds the case ID and row 2 the name, with one
            // column per case along dimension 1.
            Array dbCases = objMappingService.get_Cases(objWorkSpace);

            // Both lists are cleared and then filled with the same name/ID pairs, so they always
            // hold identical case entries.
            objCaseList.Items.Clear();
            objMappingList.Items.Clear();

            for (nExt = dbCases.GetLowerBound(1); nExt <= dbCases.GetUpperBound(1); nExt++)
            {
                nCaseID = (int)dbCases.GetValue(1, nExt);
                strName = (string)dbCases.GetValue(2, nExt);
                Utilities.AddListBoxItem(objCaseList, strName, nCaseID);
                Utilities.AddListBoxItem(objMappingList, strName, nCaseID);
            }
        }

        /// <summary>
        /// Returns 0 without calling the service when not connected; otherwise it returns whatever
        /// CreateCase returns as the new case ID.
        /// </summary>
        public int CreateDbCase(ref string strCaseName)
        {
            //Creates a DB Case and returns the new CaseID from the DB

            if (Connected == false)
                return 0;

            return objMappingService.CreateCase(objWorkSpace, strCaseName);
        }

        //Obtain objects from Workgroup using search results
        public int GetZyqadObjects(ref string strApplication,
                                   int nCaseID,
                                   ZyqadObjectCollector g_objZyqadObjects)
        {

            ZyqadObject objMappedObject;
            int mappedObjectLRows;
            int iZyqadCount;
            int oid;
            string bsName;
            string azBisClass;

            // Returns 0 on success and 1 if the search or the object loop throws; objects already
            // added to the collector before the failure stay there.
            int retGetZyqadObjects = 0;
            try
            {
                // Each column of the result describes one object: row 1 is the oid, row 2 the
                // class, row 3 the name and row 4 an array of stored names.
                System.Array searchResults = objMappingService.MappableObjects(objWorkSpace,
                                                                                        strApplication,
                                                                                        "Costing",
                                                                                        "R",
                                                                                        nCaseID,
                                                                                        "", System.Type.Missing);

                // An upper bound of -1 on dimension 1 means no objects were found, so nothing is
                // added and 0 is returned.
                if (searchResults.GetUpperBound(1) > -1)
                {
                    {
                        for (iZyqadCount = searchResults.GetLowerBound(1); iZyqadCount <= searchResults.GetUpperBound(1); iZyqadCount++)
                        {
                            oid = (int)searchResults.GetValue(1, iZyqadCount);
                            bsName = (string)searchResults.GetValue(3, iZyqadCount);
                            azBisClass = (string)searchResults.GetValue(2, iZyqadCount);

                            // The oid is stored as a string key. Each object then triggers one
                            // more GetApplicationClasses service call for its class.
                            objMappedObject = g_objZyqadObjects.Create(bsName, azBisClass, oid.ToString());

                            // Pull in array of application classes
                            objMappedObject.ApplicationClasses = GetApplicationClasses(
                                                                                    strApplication,
                                                                                    azBisClass
                                                                                );
                            // Pull in Object Stored oid
                            try
                            {
                                // Any failure while reading the stored names is swallowed, so the
                                // object stays in the collector without a MappedName.
                                Array storedOIDs = (Array)searchResults.GetValue(4, iZyqadCount);
                                if (storedOIDs.GetUpperBound(0) > -1)
                                {
                                    for (mappedObjectLRows = storedOIDs.GetLowerBound(0); mappedObjectLRows <= storedOIDs.GetUpperBound(0); mappedObjectLRows++)
                                    {
                                        // Every non-empty entry overwrites MappedName, so the last
                                        // one wins. For example, entries "", "A", "B" leave
                                        // MappedName as "B".
                                        if (storedOIDs.GetValue(mappedObjectLRows).ToString() != "")
                                        {
                                            // Replacing Sheetname w/ Mapped Object Name
                                            objMappedObject.MappedName = storedOIDs.GetValue(mappedObjectLRows).ToString();
                                        }
                                    }
                                }
                            }
                            catch (Exception e) { }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                retGetZyqadObjects = 1;
            }

            return retGetZyqadObjects;
        }

        public bool HasZyqadClassView(string strApplication, string strSourceClasses, string strMode)
        {
            // Check to see if Application class name is in
            // the Engineering system.
            bool HasZyqadClassView = false;
            // The query always uses the application name "Icarus". The result is true only when
            // the returned array's upper bound is 1 or more.
            if (objMappingService.ZyqadClasses(objWorkSpace, "Icarus", "Costing", strMode, strSourceClasses, "").GetUpperBound(0) >= 1) HasZyqadClassView = true;
            else HasZyqadClassView = false;

            return HasZyqadClassView;
        }

        public Array ReadInterface(int nOID,
                                     int nCaseID,
                                     string strApplicationClass)
        {
            //Reads the interface and returns an array
            //of the results, otherwise it returns a null array

            string strSerializedErrors = "";
            // Stays null if ReadView throws, so callers must check for null.
            Array vResults = null;

            try
            {

                // Reads always go through the "Icarus" application view, whatever class is passed
                // in.
                string strApplication = "Icarus";

                vResults = objMappingService.ReadView(objWorkSpace,
                                                            strApplication,
                                                            "Costing",
                                                            strApplicationClass,
                                                            nOID,
                                                            nCaseID,
                                                            ref strSerializedErrors,
                                                            System.Type.Missing);

            }
            catch (Exception e)
            {
                if (strSerializedErrors != "")
                {
                    // The error is displayed only when the service filled strSerializedErrors; a
                    // failure with no serialized errors returns null silently.
                    Utilities.DisplayAppError(e, strSerializedErrors, "");
                }
            }

            return vResults;

        }

        public string GetClassName(int nOID)
        {
            //Obtain Class for Object
            if (objGenericService == null)
            {
                objGenericService = new AZCGenericSvcs.Main();
                return objGenericService.ObjectClass(objWorkSpace, nOID);
            }

            return objGenericService.ObjectClass(objWorkSpace, nOID);

        }

        public int WriteWorkspaceObject(int nOID,
                                 Dictionary<string, DataObject> colImportList,
                                 string strAppUniqueID,
                                 string strAppObjectName,
                                 string strAppClass,
                                 string strApplication,
                                 int nCaseID)
        {
            int x = 0;

            DataObject objData;

            string attrTag;
            string attrVal;
            string attrUnits;
            string vErrors = "";

            int ret = 0;

            // A null import list returns 0 without calling the service.
            if (colImportList == null) return 0;

            //Write Results to Object Properties
            //Header Addition

            if (nOID == -1)
            {
                objData = new DataObject();
                objData.Name = "DbName";
                objData.Value = strAppObjectName;
                // Dictionary.Add throws if the key already exists. This line is outside the try,
                // so a duplicate DbName propagates to the caller.
                colImportList.Add(objData.Name, objData);
                objData = null;
            }

            try
            {
                objData = new DataObject();
                objData.Name = "RefName";
                objData.Value = strAppUniqueID;
                // A duplicate RefName throws inside the try, which reports the error and returns 0
                // without writing.
                colImportList.Add(objData.Name, objData);
                objData = null;
                //*****************************************


                string[,] dataParts = new string[colImportList.Count(), 3];

                x = 0;
                foreach (var item in colImportList)
                {

                    attrTag = item.Key;
                    // Values are escaped and trimmed before sending; a null value throws here and
                    // is reported by the outer catch.
                    attrVal = EscapeString(item.Value.Value);
                    attrUnits = item.Value.Units;

                    dataParts[x, 0] = attrTag;
                    dataParts[x, 1] = attrVal;
                    dataParts[x, 2] = attrUnits;

                    x++;
                    // Each row is echoed to the debug output only; nothing is returned from this.
                    ReportDebugResults(attrTag + " -->" + attrVal + "--> " + attrUnits, "");
                }

                try
                {
                    // ret takes the service's return value; it stays 0 when WriteView throws.
                    ret = objMappingService.WriteView(objWorkSpace,
                                                            strApplication,
                                                            "Costing",
                                                            strAppClass,
                                                            nOID,
                                                            nCaseID,
                                                            dataParts,
                                                            ref vErrors);
                    // vErrors goes to the report formatter after every successful call, so errors
                    // reported by the service are surfaced even without an exception.
                    frmReportOBJ.FormatXMLError(vErrors, "", strApplication, nOID.ToString(), strAppObjectName, "Failed to transfer object results");
                }
                catch (Exception ex)
                {
                    frmReportOBJ.FormatXMLError(vErrors, ex.Message, strApplication, nOID.ToString(), strAppObjectName, "Failed to transfer object results");
                }
            }
            catch (Exception ex)
            {
                frmReportOBJ.FormatXMLError(vErrors, ex.Message, strApplication, nOID.ToString(), strAppObjectName, "Failed to transfer object results");
            }

            return ret;
        }

        public bool RenameObject(string strApplication,
                                 string strAppClass,
                                 int nOID,
                                 int nCaseID,
                                 string strDbName)
        {

            string vErrors = "";
            string strMsg = "";
            // A single row sets only the DbName attribute on the object.
            string[,] dataParts = new string[1, 2];
            bool b_objRename = false;

            dataParts[0, 0] = "DbName";
            dataParts[0, 1] = strDbName;

            try
            {
                // Only the local copy of nOID is overwritten; the caller's value is unchanged.
                nOID = objMappingService.WriteView(objWorkSpace,
                                                         strApplication,
                                                         "Costing",
                                                         strAppClass,
                                                         nOID,
                                                         nCaseID,
                                                         dataParts,
                                                         ref vErrors);

                b_objRename = true;
                System.Diagnostics.Debug.Print(vErrors);
                // An empty vErrors is treated as failure: the throw jumps to the catch, which
                // displays an error and returns false.
                if (vErrors == "")
                    throw new System.ArgumentException("IZITSServer.AZITSReader.AddToProject, strArea empty");

                // IndexOf + 1 != 0 is true whenever "AZError" appears anywhere in vErrors. Success
                // therefore needs non-empty errors text without that marker.
                if (vErrors.IndexOf("AZError") + 1 != 0)
                {
                    b_objRename = false;
                }
            }
            catch (Exception e)
            {
                b_objRename = false;
                strMsg = "Error renaming object.";
                Utilities.DisplayAppError(e, strMsg, "ZyqadWorkGroup.RenameObject");
            }

            return b_objRename;
        }
        public bool MapObject(string strApplication,
                                string strAppClass,
                                int nOID,
                                int nCaseID,
                                string strDbName)
        {
            bool b_objMapDBName = false;
            string strMsg = "";
            string vErrors = "";
            // A single row writes an empty RefName to the object's view.
            string[,] dataParts = new string[1, 2];

            dataParts[0, 0] = "RefName";
            dataParts[0, 1] = "";

            try
            {
                nOID = objMappingService.WriteView(objWorkSpace,
                                                         strApplication,
                                                         "Costing",
                                                         strAppClass,
                                                         nOID,
                                                         nCaseID,
                                                         dataParts,
                                                         ref vErrors);

                b_objMapDBName = true;
                System.Diagnostics.Debug.Print(vErrors);
                // As in RenameObject, empty vErrors is routed to the catch, and any "AZError" text
                // makes the result false.
                if (vErrors == "")
                    throw new System.ArgumentException("MapObject, strArea errory");

                if (vErrors.IndexOf("AZError") + 1 != 0)
                {
                    b_objMapDBName = false;
                }
            }
            catch (Exception ex)
            {
                b_objMapDBName = false;
                strMsg = "Error unmapig object.";
                Utilities.DisplayAppError(ex, strMsg, "ZyqadWorkGroup.unmapObject");
            }

            return b_objMapDBName;
        }

        public bool Connected
        {
            get
            {
                // True only when the workspace exists and its Status is AZCONNECTED; any exception
                // while reading Status yields false.
                bool Connected = false;

                try
                {
                    if (objWorkSpace != null)
                    {
                        if (objWorkSpace != null)
                        {
                            if (objWorkSpace.Status == AZClientTools.AZWorkspaceStatus.AZCONNECTED)
                            {
                                Connected = true;
                            }

                        }
                    }
                }
                catch (Exception e)
                {
                    Connected = false;
                }

                return Connected;
            }
        }

        public bool ConnectDb(string strMoniker, ref string dbName, int ihdwn, FrmInterface frmInterface)
        {
            //If we've passed a Moniker, we'll use that information, otherwise we
            //will resolve the current workgroup

            bool retConn = false;
            dbName = "";
            // retConn is always false here, so every call replaces the globals, workspace and
            // mapping objects before connecting. objGenericService is kept.
            if (retConn == false)
            {
                objGlobals = new AZClientTools.GlobalsClass();
                objWorkSpace = new AZClientTools.AZWorkspaceClass();
                objMappingService = new AZCMappingSvcs.MainClass();
            }

            // The form is deactivated while the logon dialog is up and reactivated on each exit
            // path.
            frmInterface.deactivate();

            try
            {
                // A non-empty moniker picks the workspace directly; otherwise only the application
                // name is set before the logon dialog.
                if (strMoniker != "")
                {
                    objGlobals.ConnectWorkspaceUsingMoniker(objWorkSpace, strMoniker);
                }
                else
                {
                    objWorkSpace.Application = "Cost Mapper";
                }

                // Cancelling or failing logon drops the new objects, so Connected becomes false
                // and the method returns false.
                if (objGlobals.ShowLogonDialog(objWorkSpace, 0) == false)
                {
                    objWorkSpace = null;
                    objMappingService = null;
                    frmInterface.activate();
                    return false;
                }

                objWorkSpace.Application = "Cost Mapper";
                objWorkSpace.Connect();
                frmInterface.activate();
                // dbName receives the workspace name only after Connect succeeds; on any failure
                // it stays empty.
                dbName = objWorkSpace.Workspace;
                retConn = true;
            }
            catch (Exception e)
            {
                // On an exception the new objects are dropped, so later calls see Connected as
                // false.
                if (retConn == false)
                {
                    objWorkSpace = null;
                    objMappingService = null;
                }
                Utilities.DisplayAppError(e, "", "ConnectDb");
            }

            frmInterface.activate();

            return retConn;
        }
        ///////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        //Just for test 
        ///////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

        public bool ConnectDb2(string strMoniker, ref string dbName, int ihdwn)
        {
            // Connects with fixed application, protocol, server and moniker settings, with no
            // dialog. dbName returns the moniker rather than a workspace name.
            bool retConn = false;
            dbName = "";

            try
            {
                objWorkSpace = new AZClientTools.AZWorkspaceClass();
                objMappingService = new AZCMappingSvcs.MainClass();

                objWorkSpace.Application = "XLDSE";
                objWorkSpace.AuthProtocol = "NTLM";
                objWorkSpace.BusinessServer = "buildvm01.example";
                objWorkSpace.Moniker = "azmkr://buildvm01.example/TestWorkspace/1";
                objWorkSpace.Connect();
                dbName = objWorkSpace.Moniker;
                retConn = true;
            }
            catch (Exception e)
            {
                if (retConn == false)
                {
                    objWorkSpace = null;
                    objMappingService = null;
                }
                Utilities.DisplayAppError(e, "", "ConnectDb2");
            }

            return retConn;
        }

        public bool DisconnectDb()
        {
            // Always returns true. It closes only a connected workspace and nulls the workspace
            // and mapping objects but leaves objGenericService.
            bool retConn = true;

            if (objWorkSpace != null)
            {
                if (Connected)
                {
                    objWorkSpace.Close();
                }
                objWorkSpace = null;
                objMappingService = null;
            }
            return retConn;
        }

        /// <summary>
        /// Puts a backslash before every double quote or backslash, then trims surrounding
        /// whitespace. For example, ` a"b\ ` becomes `a\"b\\`. A null input throws on Length.
        /// </summary>
        private string EscapeString(string strString)
        {
            int x = 0;

            char EscapeChar = '"';
            char AltEscapeChar = '\\';
            string retVal = "";

            char CurrChar = '\0';
            for (x = 1; x <= strString.Length; x++)
            {
                CurrChar = strString[x - 1];
                if (CurrChar == EscapeChar || CurrChar == AltEscapeChar)
                {
                    retVal += AltEscapeChar.ToString();
                }
                retVal += CurrChar.ToString();
            }

            return retVal.Trim();

        }

        private bool ReportDebugResults(string sCmd, string vResponse)
        {
            System.Diagnostics.Debug.WriteLine(sCmd);
            // WriteWorkspaceObject passes "", so the EMPTY line appears only for a null response.
            if (vResponse == null)
            {
                System.Diagnostics.Debug.WriteLine("Return from Database is EMPTY");
            }
            System.Diagnostics.Debug.WriteLine(" " + vResponse);

            return true;
        }

        public bool RunRule(string strRuleName, int Handle)
        {
            // The rule runs with a null lock object and zero for the two numeric arguments.
            object nLock = null;

            // Recreates the generic service if it was dropped. Exceptions from RunKBRule propagate
            // to the caller, and the method otherwise always returns true.
            if (objGenericService == null)
            {
                objGenericService = new AZCGenericSvcs.Main();
            }

            objGenericService.RunKBRule(strRuleName, objWorkSpace, Handle, 0, 0, nLock);

            return true;
        }
        /// <summary>
        /// Copies each DataVal into a new DataObject under the same key. A key already in colData
        /// makes Add throw, leaving the items copied before it in place.
        /// </summary>
        public void ConvertCollecton(Dictionary<string, DataVal> colData2, Dictionary<string, DataObject> colData)
        {
            DataObject Data;
            foreach (var item in colData2)
            {
                Data = new DataObject();
                Data.SetValues(item.Value.Name, item.Value.Value, item.Value.Units);
                colData.Add(item.Key, Data);
            }
        }


    }
}
