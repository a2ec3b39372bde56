using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ABECostMapper
{
    internal class ToolObjectCollector
    {
        private Dictionary<int, ToolObject> toolObjects;

        public ToolObjectCollector()
        {
            toolObjects = new Dictionary<int, ToolObject>();
        }


        public int Count
        {
            // property to get the number of objects
            get
            {
                return toolObjects.Count();
            }
        }


        public ToolObject this[int index]
        {
            // property to get objects by index
            get
            {
                try
                {
                    // A missing key is caught below, shown to the user and turned into null, so
                    // callers must check for null.
                    return toolObjects[index];
                }
                catch (Exception e)
                {
                    MessageBox.Show("Error to get element by Item from ToolObjectCollector " + e, "ToolObjectCollector exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }
            }
        }

        public ToolObject GetObjectByDisplayName(string strDisplayName)
        {
            // If not found, return null
            ToolObject ToolObj = null;

            // This is a linear scan that returns the first match in dictionary order; duplicate
            // display names are not detected.
            foreach(KeyValuePair<int, ToolObject> item in toolObjects)
            {
                if(item.Value.DisplayName == strDisplayName)
                {
                    ToolObj = item.Value;
                    break;
                }
            }
            return ToolObj;
        }


        public ToolObject GetObjectByUniqueID(string strUniqueID)
        {
            // If not found, return null
            ToolObject ToolObj = null;

            foreach (KeyValuePair<int, ToolObject> item in toolObjects)
            {
                if (item.Value.UniqueID == strUniqueID)
                {
                    ToolObj = item.Value;
                    break;
                }
            }
            return ToolObj;
        }

        public void Remove(string index)
        {
            // The string must parse as an integer or Convert throws; an unknown key is ignored by
            // Dictionary.Remove.
            toolObjects.Remove(Convert.ToInt32(index));
        }

        public ToolObject Create(string strDisplayName, string strUniqueID, string strTagNumber, string strClassName, string sItemDescrip, bool vNewFlag = false)
        {
            // Creates, sets and returns a new object.
            ToolObject p = new ToolObject();
            // Keys run from 1 and follow the highest key in use, so a new key never collides with
            // one still in use; with keys 1,2,3 and 2 removed, the next key is "4".
            string strKey = (toolObjects.Keys.DefaultIfEmpty().Max() + 1).ToString();

            p.Name = strTagNumber;
            p.ClassName = strClassName;
            p.DisplayName = strDisplayName;
            p.ItemDescrip = sItemDescrip;
            p.UniqueID = strUniqueID;
            p.Key = strKey;
            // IsNew is only set when the flag is true, so a false argument leaves the object's
            // default in place.
            if (vNewFlag)
            {
                p.IsNew = vNewFlag;
            }
            toolObjects.Add(Convert.ToInt32(strKey), p);

            return p;
        }

    }
}
