using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AZClientTools;
using System.Runtime.InteropServices;

namespace ABECostMapper
{
    public static class Utilities
    {
        public static string g_Proyect;
        public static string g_ScenName;
        public static string g_VerIcapi;
        private const int SPI_SETKEYBOARDCUES = 0x100B;
        private const int SPIF_SENDWININICHANGE = 0x2;

        [DllImport("user32.dll", EntryPoint = "SystemParametersInfo")]
        static extern int SystemParametersInfo(int uAction, int uParam, int lpvParam, int fuWinIni);

        [STAThread]
        public static void Main(string[] args)
        {
            if (args.Length > 1)
            {
                // Both the project and the scenario are required; with fewer the defaults below
                // are used.
                g_Proyect = args[0];
                g_ScenName = args[1];
            }
            else
            {
                g_Proyect = "Sample Projects";
                g_ScenName = "Gas Plant";
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // This turns keyboard cues on so access-key underlines show; the last argument of 0
            // means the change is neither saved nor broadcast.
            SystemParametersInfo(SPI_SETKEYBOARDCUES, 0, 1, 0);
            Application.Run(new FrmInterface());
        }

        /// <summary>
        /// Initialise the settings - the settings are default if not set
        /// </summary>
        public static Key InitialiseSettings()
        {
            Key oKey1;
            Key oKey2;
            Globals oGlobal = new GlobalsClass();
            List<object> vShortPath = new List<object>();

            oKey1 = (new KeyClass()).SubKey[oGlobal.Version].SubKey["CostPrograms"];
            oKey2 = oKey1;

            //If the key does not exist in the active hive, then assume that it has not been migrated
            //over, so set the hive to be the near level.
            if (oKey1.SubKeys.Count == 0)
            {
                oKey1.Hive = Hive.HiveNear;
            }

            if (oKey1.SubKeys.Count == 0)
            {
                MessageBox.Show("Configuration of Import Options is missing", "Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // A null return tells the caller that no import options were found.
                oKey2 = null;
            }
            else
            {
                //Store out the configuration of mappings in memory - this need only be done once
                //The details are stored in memory - and retrieved by referencing them by their
                //ShortPath as the key.
                foreach (Key Mode in oKey2.SubKeys)
                {
                    vShortPath.Add(Mode.ShortPath);
                }
                CostMapper.g_objCostPrograms = vShortPath;
            }

            // The hive is reset to HiveAll on both paths so later lookups through this key are not
            // left on the near level.
            oKey1.Hive = Hive.HiveAll;

            return oKey2;
        }//InitialiseSettings ends

        /// <summary>
        /// Escapes XML special characters found inside double-quoted sections.
        /// Returns the processed string.
        /// </summary>
        public static string ValidateXML(ref string strXML)
        {
            string outstring = "";
            int i;
            char ch;
            bool IsDoubleQuote = false;

            // The index runs from 1 to Length and reads i - 1, so every character is visited once.
            for (i = 1; i <= strXML.Length; i++)
            {
               
                ch = strXML[i - 1];

                // Each quote flips the state, so text between a pair of quotes counts as inside;
                // the quote characters themselves are copied unchanged.
                if (ch == '"') IsDoubleQuote = !IsDoubleQuote;

                // Only characters inside quotes are escaped; for example, a="x<y" becomes
                // a="x&lt;y" while the markup outside is left as it is.
                if ((ch != '"') & (IsDoubleQuote))
                {
                    outstring += XMLEscapeString(ch.ToString());
                }
                else
                {
                    outstring += ch.ToString();
                }
            }
            return outstring;

        } //ValidateXML ends

        /// <summary>
        /// Escape XML chars. Carriage returns are dropped.
        /// </summary>
        private static string XMLEscapeString(string ch)
        {
            string outstring = "";

            switch (ch)
            {
                case "<":
                    outstring = "&lt;";
                    break;
                case ">":
                    outstring = "&gt;";
                    break;
                case "&":
                    outstring = "&amp;";
                    break;
                case "\'":
                    outstring = "&apos;";
                    break;
                // Only single characters are ever passed in, so this two-character case and the
                // "\r\n" case never match.
                case "\"\"":
                    outstring = "&quot;";
                    break;
                // A carriage return maps to an empty string and is dropped, because outstring
                // stays empty.
                case "\r":
                    break;
                case "\r\n":
                    break;
                default:
                    outstring = ch;
                    break;

            }
            return outstring;

        } //XMLEscapeString ends

        //For application errors (ie. 1 to n exception)
        public static void DisplayAppError(Exception e, string mess, string sFunction)
        {
            Globals oGlob = new GlobalsClass();
            string sErrorDescription = e.Message;

            oGlob.ShowErrorDialog(sErrorDescription, sFunction, "AZ Costing Interface V12");

        }//DisplayAppError ends

        //General purpose list boxes
        public static void AddListBoxItem(ListBox lstBox, string strName, int nData, int nindex = -1)
        {
            if (nindex == -1)
            {
                lstBox.DisplayMember = "Value";
                lstBox.Items.Add(new KeyValuePair<int, string>(nData, strName));
            }
            else
            {
                lstBox.DisplayMember = "Value";
                lstBox.Items.Insert(nindex, new KeyValuePair<int, string>(nData, strName));
            }
        } //AddListBoxItem ends

        //Gets the Bits out of the String
        public static void MappedString(string sInString, ref string strLeft, ref string strRight, ref bool bNewFlag)
        {
            int ch;
            int StringLength;
            string sString;

            bNewFlag = false;
            sString = sInString.Trim();
            StringLength = sString.Length;
            // ch is one-based: IndexOf plus 1, so 0 means the arrow was not found. In that case
            // Substring(0, -1) throws.
            ch = sString.IndexOf(" -->", 0) + 1;
            strLeft = sString.Substring(0, (ch - 1));
            // This keeps the text after the arrow's position, starting with the arrow itself, and
            // the Trim and the next space cut then remove the "-->" token.
            sString = sString.Substring(sString.Length - (StringLength - ch));
            sString = sString.Trim();
            StringLength = sString.Length;
            // The word cut here is the "-->" kept by the cut above, so the right part begins
            // after the arrow.
            ch = sString.IndexOf(" ", 0) + 1;     // strip out simulator
            sString = sString.Substring(sString.Length - (StringLength - ch));
            StringLength = sString.Length;
            // For example, "A --> B (New)" gives Left "A", Right "B" and NewFlag true.
            ch = sString.IndexOf(" (New)", 0) + 1;
            if (ch > 0)
            {
                strRight = sString.Substring(0, (ch - 1));  // Get Right bit
                sString = sString.Substring(sString.Length - (StringLength - ch));
                if (sString == "(New)")
                {
                    bNewFlag = true;
                }
            }
            else
            {
                strRight = sString;                             // Get Right bit
            }

        } //MappedString ends

        /// <summary>
        /// Finds the DataObject assigned to the object by name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static DataObject FindObject(string name, Dictionary<string, DataObject> colObj)
        {
            DataObject refDataObject = new DataObject();

            try
            {
                // When the name is absent, TryGetValue sets refDataObject to null, so the new
                // object made above is discarded and null is returned.
                colObj.TryGetValue(name, out refDataObject);
            }
            catch (Exception)
            {
                //this means that the object in empty more than likely.
            }

            return refDataObject;
        }

        public static DataObject FindObjectIter(string name, Dictionary<string, DataObject> colObj)
        {
            DataObject refDataObject = null;

            try
            {
                foreach (var item in colObj)
                {
                    // The comparison ignores case, unlike FindObject. A null Name is caught below
                    // and ends the search with null.
                    if (item.Value.Name.ToUpper() == name.ToUpper())
                    {
                        refDataObject = item.Value;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                //this means that the object in empty more than likely.
            }

            return refDataObject;
        }

        //General purpose list boxes
        public static void AddListBoxItemSTR(ListBox lstBox, string strName, string nData, int nindex = -1)
        {
            if (nindex == -1)
            {
                lstBox.DisplayMember = "Value";
                lstBox.Items.Add(new KeyValuePair<string, string>(nData, strName));
            }
            else
            {
                lstBox.DisplayMember = "Value";
                lstBox.Items.Insert(nindex, new KeyValuePair<string, string>(nData, strName));
            }
        } //AddListBoxItem ends

    }//class
}//namespace
