using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ABECostMapper
{
    internal class ZyqadObjectCollector
    {
        private Dictionary<int, ZyqadObject> zyqadObjects;

        public ZyqadObjectCollector()
        {
            zyqadObjects = new Dictionary<int, ZyqadObject>();
        }


        public int Count
        {
            // property to get the number of objects
            get
            {
                return zyqadObjects.Count();
            }
        }


        public ZyqadObject this[int index]
        {
            // property to get objects by index
            get
            {
                try
                {
                    // A missing key is reported in a message box and yields null.
                    return zyqadObjects[index];
                }
                catch (Exception e)
                {
                    MessageBox.Show("Error to get element by Item from ZyqadObjectCollector" + e, "ZyqadObjectCollector exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }
            }
        }

        public ZyqadObject GetObjectByDisplayName(string strDisplayName)
        {
            // If not found, return null
            ZyqadObject ZyqObj = null;

            // This returns the first match only; duplicate names are not detected.
            foreach(KeyValuePair<int, ZyqadObject> item in zyqadObjects)
            {
                if(item.Value.DisplayName == strDisplayName)
                {
                    ZyqObj = item.Value;
                    break;
                }
            }

            return ZyqObj;
        }


        public void Remove(string index)
        {
            zyqadObjects.Remove(Convert.ToInt32(index));
        }


        public ZyqadObject Create(string strName, string strClassName, string strOID)
        {
            // Creates, sets and returns a new object.

            ZyqadObject q = new ZyqadObject();
            // Keys follow the highest key in use, so after a Remove a new key does not collide
            // with a remaining one.
            string strKey = (zyqadObjects.Keys.DefaultIfEmpty().Max() + 1).ToString();
            // Frame holds the database object id as a string; an empty value marks the object as
            // new when writing.
            q.Frame = strOID;
            q.Name = strName;
            q.ClassName = strClassName;
            q.DisplayName = strName;
            q.Key = strKey;

            zyqadObjects.Add(Convert.ToInt32(strKey), q);
            return q;
        }



    } //class ends

}//namespace
