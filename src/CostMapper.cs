using AZClientTools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ABECostMapper
{
    /// <summary>
    /// Process-wide settings and option state shared by the forms and the tool wrapper.
    /// </summary>
    public static class CostMapper
    {

        #region"GLOBAL DECLARATIONS"
        public static AZClientTools.Key g_objSettings = new KeyClass();
        public static List<Object> g_objCostPrograms = new List<Object>();
        public enum enumCostInputValues
        {
            DoNotOverWrite = 1,
            /// <summary>
            /// The values run 1 to 3 and are range-checked against those numbers in
            /// CostInputValuesOptions, so renumbering them breaks the check.
            /// </summary>
            OverWriteNull,
            OverWriteAll
        };
        public static int g_nLoadOption;
        //Load options: subset options (not differentiated)...   
        //1.Load existing and new objects in subset
        //2.Only load new objects in subset
        //3.Load all in subset
        //4.Only load existing object in subset

        public static enumCostInputValues g_nCostInputValuesOption;

        //Controls how the results of a cost evaluation will be stored using cost/ipm for 
        //objects with existing values
        //1. Do not overwrite pipe value
        //2. Overwrite if corresponding cost object value is 0 or null
        //3. Overwrite all results obtained.

        public enum enumXferDirection
        {
            Unset = 0,
            ImportToZyqad = 1,
            ExportFromZyqad = 2
        };
        public static enumXferDirection g_nTransferDirection;
        //Controls the direction of the transfer
        //  XFERUnset
        //  XferImportToZyqad   (Export Cost)
        //  XFERExportFromZyqad (Import Cost)

        public static Dictionary<string, string> g_colObjectDescriptions;
        public static Dictionary<string, string> g_colObjClassDescriptions;


        public static frmReport frmReportOBJ = new frmReport();

        #endregion

        //Global constants
        public const string g_strUsage = "Costing";

        #region "COMMON"
        //==========================================================================
        //  Declarations Section 
        //==========================================================================

        [DllImport("AESTraining.dll", EntryPoint = "BelneLia.AESTraining.AESTrainingDoc")]
        public static extern int AESTrainingDoc(string product, string version);


        //Subroutine to read load options
        public static void LoadOptions()
        //===========================================
        {
            //Read the first tab
            // Dims
            short option = 0;

            //Load options
            try
            {
                // Missing or non-numeric settings and values outside 1 to 4 all fall back to
                // option 1.
                option = short.Parse(g_objSettings.Value["LoadOption"]);
                if (option < 1 || option > 4)
                {
                    g_nLoadOption = 1;
                }
                else
                {
                    g_nLoadOption = option;
                }
            }
            catch
            {
                g_nLoadOption = 1;
            }
        }

        // Subroutine to read cost input control option.
        public static void CostInputValuesOptions()
        {

            //Cost input values options 
            try
            {
                // Values outside 1 to 3 and parse failures fall back to OverWriteNull.
                int option = short.Parse(g_objSettings.Value["CostInputValuesOption"]);

                if (option < 1 || option > 3)
                {
                    g_nCostInputValuesOption = enumCostInputValues.OverWriteNull;
                }
                else
                {
                    g_nCostInputValuesOption = (enumCostInputValues)option;
                }
            }
            catch
            {
                g_nCostInputValuesOption = enumCostInputValues.OverWriteNull;
            }
        }

        // Subroutine runtime errors

        public static void RunErrors()
        //==================================
        {
            // Needed global vars
            string sMess;

            string sLog;
            sMess = "Errors reported, view log file?";
            // The log is looked up under %TEMP%. The prompt appears only if the file exists.
            sLog = Environment.GetEnvironmentVariable("TEMP") + "\\cost-az.log";
            if (File.Exists(sLog))
            {
                if (MessageBox.Show(sMess, "Aspen Zyqad Question", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("notepad.exe", sLog));
                }
            }
        }

        #endregion
    }


}
