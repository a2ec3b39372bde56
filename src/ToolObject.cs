using System;
using System.Collections.Generic;

//*************************************************************************
// Class: ToolObject
// Description:  Store data on Tool objects
//*************************************************************************
namespace ABECostMapper
{
    /// <summary>
    /// One cost tool item, linked back to its pair through MappedObject.
    /// </summary>
    internal class ToolObject
    {
        private string m_strName;
        private string m_strClassName;
        private string m_strDisplayName;
        private MappedObject m_objMappedObject;

        private bool m_bIsNewFlag; //determine if service action is new (create new service)
        private string m_strKey;
        private string m_strUniqueID;
        private string m_ItemDescrip;
        
        public ToolObject()
    {
        m_strName = "";
        m_strClassName = "";
        m_strDisplayName = "";
        m_objMappedObject = null;
        m_bIsNewFlag = false;
        m_strKey = "";
        m_strUniqueID = "";
        m_ItemDescrip = "";
    }

    // Get/ set key property
    public string Key
    {
        get { return m_strKey; }
        set
          {
            // The key can be set only once. A null key also throws here, because null is not equal
            // to "".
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

    // Set flag if the object will be created new or not.  
    public bool IsNew
    {
        // Write-only. Read only by SetData, which clears it after a successful create.
        set { m_bIsNewFlag = value; }
    }

    // Tool UniqueID
    public string UniqueID
    {
        get { return m_strUniqueID; }
        set { m_strUniqueID = value; }
    }
    public string Name
    {
        get { return m_strName; }
        set { m_strName = value; }
    }
    public string DisplayName
    {
        get { return m_strDisplayName; }
        set { m_strDisplayName = value; }
    }
    public string ClassName
    {
        get { return m_strClassName; }
        set { m_strClassName = value; }
    }
    public string ItemDescrip
    {
        get { return m_ItemDescrip; }
        set { m_ItemDescrip = value; }
    }
    public MappedObject MappedObject
    {
        get { return m_objMappedObject; }
        set { m_objMappedObject = value; }
    }

    //Write data to the Tool
    public bool SetData(Dictionary<string, DataObject> colData, ref List<string> attributeErrors, AbstractTool g_objAbstractTool)
    {
      // Values are flattened as name|value|units| for each entry. The trailing "|" makes Split
      // return one extra empty element at the end. A value containing "|" shifts every later
      // field.
      string [] arrToolData;
      string strToolData = "";

      string strInterface, strClassName, strUniqueID;
      bool bIsNewFlag;
      foreach (var col in colData)
      {
          strToolData = strToolData + col.Value.Name  + "|" + col.Value.Value + "|" + col.Value.Units + "|";
      }
     
      strInterface = Name;
      strClassName = ClassName;
      strUniqueID = UniqueID;
      bIsNewFlag = m_bIsNewFlag;

      /*Create an array out of data string...*/
      arrToolData = strToolData.Split('|');

      //Pass the name of the Component we are interested in
      //Pass the name of the PassPrecalcValues class that contains the data
      bool result = g_objAbstractTool.Data(ref strUniqueID, strInterface, strClassName, bIsNewFlag, ref arrToolData, attributeErrors);

      // Only a successful write marks the item as existing and stores the new ID. After a failure
      // the next SetData tries to create again.
      if (result)
      {
          if (bIsNewFlag)
          {
              IsNew = false;

              //Get the new UniqueID...
              UniqueID = strUniqueID;
          }
      }

      return result;
   }

    //Read data from the Tool
    public Dictionary<string, ABEITSServer.DataVal> GetResults(AbstractTool g_objAbstractTool)
    {
      Dictionary<string, ABEITSServer.DataVal> colDataValues = new Dictionary<string, ABEITSServer.DataVal>();

      // Request the data values from the cost service
      colDataValues = g_objAbstractTool.Results(m_strUniqueID, m_strName);

      return colDataValues;
    }
    }
}
