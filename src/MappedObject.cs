using System;
using ABECostMapper;

//**************************************************************************
// Class: MappedObject
//  used to store data on pairs of Zyqad and Database objects
//  can hold data on Zyqad object, Tool object, both objects
//**************************************************************************
namespace ABECostMapper
{
  /// <summary>
  /// Action starts at -1, which marks a pair whose action is not yet chosen. Each collection key
  /// can be set only once while it is still empty.
  /// </summary>
  internal class MappedObject
  {
        public const short ACTION_MAPPED_EXISTING = 0;
        public const short ACTION_CREATE_ICARUS_OBJECT_NOT_MAPPING = 1;
        public const short ACTION_CREATE_ZYQAD_OBJECT_NOT_MAPPING = 2;
        public const short ACTION_XFER = 3;

        private string m_strZyqadName; 	//  Name of Zyqad Object
        private string m_strCostName; 	   //  Name of Cost Element
        private string m_strMapKey; 	      //  Hash Key for the MapCollection Object
        private string m_strDisplay; 	      //  Name of display in listview
        private short m_nActionFlag; 	      //  Type of Action: Create,Replace, Delete, Map
        private bool m_bCheckMark; 	      //  If on - CANNOT ADD, else - NOT ADDED
        private string m_strZyqadCollectionKey;	//  Hashkey of object within ZyqadCollection
        private string m_strToolCollectionKey;	//  Hashkey of object within ToolCollection
    
      public MappedObject()
    {
        m_nActionFlag = -1;
        m_bCheckMark = false;
        m_strZyqadName = "";
        m_strCostName = "";
        m_strMapKey = "";
        DisplayName = "";
    }
    

      // Get/set item name property
      public string ItemName
      {
        get { return m_strZyqadName; }
        set { m_strZyqadName = value; }
      }

      // Get/set zyqad collection key
      public string ZyqadCollectionKey
      {
        get { return m_strZyqadCollectionKey; }
        set
          {
            // A null or empty key may be replaced. Any other value is fixed, so the pair cannot be
            // moved to a different item.
            if (m_strZyqadCollectionKey == "" || m_strZyqadCollectionKey == null)
              {
                m_strZyqadCollectionKey = value;
              }
            else
              {
                // ArgumentException is thrown when a non-empty key is reassigned.
                throw new System.ArgumentException("MappedObject:ZyqadCollectionKey already set!");
              }
          }
      }  

      // Get/set tool(cost) collection key
      public string ToolCollectionKey
      {
        get { return m_strToolCollectionKey;  }
        // Assignment only happens while the key is null or empty. A second assignment to an
        // already set key is silently ignored, because the throw sits inside the check that has
        // already passed.
        set
          {
            if (m_strToolCollectionKey == "" || m_strToolCollectionKey == null)
            {
              if (m_strToolCollectionKey == "" || m_strToolCollectionKey == null)
              {
                m_strToolCollectionKey = value;
              }
            else
              {
                throw new System.ArgumentException("MappedObject:ToolCollectionKey already set!, UniqueID ");
              }
            }
        }
      }

      // Get/Set bChecked property
      public bool Checked
      {
        get {  return m_bCheckMark; }
        set { m_bCheckMark = value; }
      }

      // Get/Set Cost name
      public string MapName
      {
        get { return m_strCostName; }
        set { m_strCostName = value; }
      }

      // Get/Set display name
      public string DisplayName
      {
        get { return m_strDisplay; }
        set { m_strDisplay = value; }
      }

      // Get/Set Key of mapped object key
      public string Key
      {
        get { return m_strMapKey; }
        set { m_strMapKey = value; }
      }

      // Get/set Action of mapped object
      public short Action
      {
        get { return m_nActionFlag; }
        set { m_nActionFlag = value; }
      }

      // Map Zyqad and ToolObject.
      // ByRef is specified both in VB6 and here to emphasize the parameters are reference
      public void Map (ref ZyqadObject objZyqad, ref ToolObject objTool)
      {
        // Both items point back to this pair, which lets RemoveItem clear the links later.
        objZyqad.MappedObject = this;
        objTool.MappedObject = this;
      }

  }
}
