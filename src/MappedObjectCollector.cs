/*
 * Keeps each MappedObject in a dictionary under a composite key made from the Zyqad and Tool
 * collection keys, and links both sides back to it. Create fills in the pair, sets MappedObject on
 * the ZyqadObject and ToolObject found by their numeric keys, builds the key in an order set by
 * action and direction, then stores it. RemoveItem clears those back-links before dropping the
 * entry. Replace moves an entry to a new key. The collections passed in are only used to find
 * objects by their integer keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
//*************************************************************************
// Class: MappedObjectCollection
// Description: used to storemapped object instances
//*************************************************************************
namespace ABECostMapper
{
    internal class MappedObjectCollector
    {
      private Dictionary<string, MappedObject> colMappedObjects;   // collection of objects:

        public MappedObjectCollector()
        {
            colMappedObjects = new Dictionary<string,MappedObject>();

        }

        // Get count from collection
        public int Count
        {
            // Uses the LINQ Count() extension over the dictionary's pairs, which gives the same
            // number as the entry count.
            get { return colMappedObjects.Count(); }
        }

        // Get element using key
        public MappedObject this[string index]
        {
            get
            {
                try
                {
                    // A missing key throws inside the dictionary indexer and is turned into null,
                    // so callers check for null instead of catching.
                    return colMappedObjects[index];
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        // Remove item from collection by key
        // added to clear references so gc can reclaim memory
        public void RemoveItem (string strKey, ZyqadObjectCollector g_objZyqadObjects, ToolObjectCollector g_objToolObjects)
        {
          //*************************************************************
          // Description : Remove object from FES Objects and Server Objects,
          //                 and remove the Mapped Object from Mapped Collection
          //*************************************************************
            try
            {
                // A missing key throws here. The empty catch at the end then swallows it, so
                // nothing is unlinked and nothing is removed.
                MappedObject objMap = colMappedObjects[strKey];
                if (objMap == null)
                {
                    throw new ArgumentException("Mapped object null");
                }

                ZyqadObject objZyqad = null;

                // remove from FES
                if (objMap.ZyqadCollectionKey != "" && objMap.ZyqadCollectionKey != null)
                {
                    // Collection keys are numeric strings. A value that is not a number throws a
                    // FormatException, which is swallowed, and this ends the removal early.
                    objZyqad = g_objZyqadObjects[Convert.ToInt32(objMap.ZyqadCollectionKey)];
                }
                if (objZyqad != null)
                {
                    objZyqad.MappedObject = null;
                }

                // remove from Server
                if (objMap.ToolCollectionKey != "" && objMap.ToolCollectionKey != null)
                {
                    ToolObject objTool = g_objToolObjects[Convert.ToInt32(objMap.ToolCollectionKey)];
                    if (objTool != null)
                    {
                        objTool.MappedObject = null;
                    }
                }

                // The entry is removed only after both back-links are cleared, so neither side
                // keeps pointing at the removed pair.
                colMappedObjects.Remove(strKey);
            } catch(Exception) {} // on error resume next
        }

        // Create a mapped object and add it to the collection
        public MappedObject Create(string strZyqadColKey, string strZyqadName,
                                string strToolColKey, string strToolName, bool bNewFlag,
                                short iAction,
                                ZyqadObjectCollector g_objZyqadObjects, ToolObjectCollector g_objToolObjects)
        {
            // Create local objects
            ZyqadObject objZyqad = new ZyqadObject();
            // These start as new, unattached objects. When a collection key is empty, the
            // back-link is set on this placeholder and not on an object in the collection.
            ToolObject objTool = new ToolObject();
            MappedObject objNewMap = new MappedObject();
            string strKey = "";

            try
            {
                objNewMap.ItemName = strZyqadName;
                objNewMap.MapName = strToolName;
                objNewMap.Action = iAction;
                // Both key setters accept a value only while the field is empty. That always holds
                // on a new MappedObject, so these calls do not throw here.
                objNewMap.ToolCollectionKey = strToolColKey;
                objNewMap.ZyqadCollectionKey = strZyqadColKey;

                // map to objects back.
                if (strToolColKey != null && strToolColKey != "")
                {
                    objTool = g_objToolObjects[Convert.ToInt32(strToolColKey)];
                }
                if (objTool != null)
                {
                    objTool.MappedObject = objNewMap;
                }

                if (strZyqadColKey != null && strZyqadColKey != "")
                {
                    objZyqad = g_objZyqadObjects[Convert.ToInt32(strZyqadColKey)];
                }
                if (objZyqad != null)
                {
                    objZyqad.MappedObject = objNewMap;
                }

                // Creat hash key
                if (iAction == MappedObject.ACTION_CREATE_ICARUS_OBJECT_NOT_MAPPING || CostMapper.g_nTransferDirection == CostMapper.enumXferDirection.ImportToZyqad)
                {
                    // For example, with Tool key "7" and Zyqad key "3", this gives "7|3" when the
                    // action is ACTION_CREATE_ICARUS_OBJECT_NOT_MAPPING or the direction is
                    // ImportToZyqad, and "3|7" otherwise.
                    strKey = strToolColKey + "|" + strZyqadColKey;
                }
                else
                {
                    strKey = strZyqadColKey + "|" + strToolColKey;
                }
                // Initialize key
                objNewMap.Key = strKey;
                // Throws on a duplicate key. The catch then keeps the pair that already held
                // that key and links the objects back to it.
                colMappedObjects.Add(strKey, objNewMap);

                return objNewMap;
            }
            catch (Exception ex)
            {
                // Every failure in the block, not only a duplicate key, shows this message and
                // then returns null.
                System.Windows.Forms.MessageBox.Show("Error to get element by Item from ZyqadObjectCollector" + ex, "ZyqadObjectCollector exception", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                // this[strKey] gives null when no entry exists under that key, for example when
                // the failure came before the key was built, so in that case these lines clear the
                // back-links.
                if (objTool != null) { objTool.MappedObject = this[strKey]; }
                if (objZyqad != null) { objZyqad.MappedObject = this[strKey]; }
                return null;
            }
        }
        // Replace object with new Key
        public void Replace(string strOldKey, string strNewKey)
        {
            // If the old key is missing, the indexer returns null and nothing changes.
            MappedObject objOld = this[strOldKey];
            if (objOld != null)
              {
                colMappedObjects.Remove(strOldKey);
                colMappedObjects.Add(strNewKey, objOld);
                objOld.Key = strNewKey;
              }
        }
        /// <summary>
        /// Enumeration yields KeyValuePair&lt;string, MappedObject&gt; items, not MappedObject
        /// values, so callers must read Value.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return colMappedObjects.GetEnumerator();
        }
    }
}
